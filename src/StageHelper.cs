/*
 * Holds the stage set groups and medal sets, with static lookups that build stage names and find
 * stage positions. Start appends, in a fixed order, what each of four add-on bundles provides, or
 * nulls for a bundle that is not loaded. Each array therefore ends with the same length, and each
 * add-on at the same positions, whether or not it is present. The name getters index
 * _stageSetGroups by difficulty directly, while GetStageSetsFromIndex skips null groups and
 * selects sets by their own _index.
 */
using System;
using System.Linq;
using UnityEngine;

public class StageHelper: MonoBehaviour {
    public static StageHelper _helper;
    
    public StageSetGroup[] _stageSetGroups;
    public MedalSet[] _medalSets;

    private void Awake() {
        _helper = this;
        DontDestroyOnLoad(this);
    }

    private void Start() {
        var extra1BundleName = "dlc/pack1";
        if (AssetBundleHelper._helper.IsBundleLoaded(extra1BundleName)) {
            StageSetGroup dlcStageSetGroup = AssetBundleHelper._helper.LoadAsset<StageSetGroup>(extra1BundleName, "Assets/_DLC/_Data/Stage Sets/Groups/Extra 1.asset");
            _stageSetGroups = _stageSetGroups.Append(dlcStageSetGroup);
            MedalSet dlcMedalSet = AssetBundleHelper._helper.LoadAsset<MedalSet>(extra1BundleName, "Assets/_DLC/_Data/Medal Sets/W12 Set.asset");
            _medalSets = _medalSets.Append(dlcMedalSet);
        } else {
            // The null entries keep later positions fixed: with pack 1 absent, pack 2's group
            // still lands one slot after pack 1's rather than taking it.
            _stageSetGroups = _stageSetGroups.Append(null);
            _medalSets = _medalSets.Append(null);
        }

        var extra2BundleName = "dlc/pack2";
        if (AssetBundleHelper._helper.IsBundleLoaded(extra2BundleName)) {
            StageSetGroup dlcStageSetGroup = AssetBundleHelper._helper.LoadAsset<StageSetGroup>(extra2BundleName, "Assets/_DLC/_Data/Stage Sets/Groups/Extra 2.asset");
            _stageSetGroups = _stageSetGroups.Append(dlcStageSetGroup);
            MedalSet dlcMedalSet = AssetBundleHelper._helper.LoadAsset<MedalSet>(extra2BundleName, "Assets/_DLC/_Data/Medal Sets/W13 Set.asset");
            _medalSets = _medalSets.Append(dlcMedalSet);
        } else {
            _stageSetGroups = _stageSetGroups.Append(null);
            _medalSets = _medalSets.Append(null);
        }

        var extra3BundleName = "dlc/pack3";
        if (AssetBundleHelper._helper.IsBundleLoaded(extra3BundleName)) {
            StageSetGroup dlcStageSetGroup = AssetBundleHelper._helper.LoadAsset<StageSetGroup>(extra3BundleName, "Assets/_DLC/_Data/Stage Sets/Groups/Extra 3.asset");
            _stageSetGroups = _stageSetGroups.Append(dlcStageSetGroup);
            MedalSet dlcMedalSet = AssetBundleHelper._helper.LoadAsset<MedalSet>(extra3BundleName, "Assets/_DLC/_Data/Medal Sets/W14 Set.asset");
            _medalSets = _medalSets.Append(dlcMedalSet);
        } else {
            _stageSetGroups = _stageSetGroups.Append(null);
            _medalSets = _medalSets.Append(null);
        }

        var sunflowerworldsBundleName = "dlc/sunflower";
        if (AssetBundleHelper._helper.IsBundleLoaded(sunflowerworldsBundleName)) {
            StageSetGroup dlcStageSetGroup = AssetBundleHelper._helper.LoadAsset<StageSetGroup>(sunflowerworldsBundleName, "Assets/_DLC/_Data/Stage Sets/Groups/Extra Sunflower.asset");
            _stageSetGroups = _stageSetGroups.Append(dlcStageSetGroup);
            // This bundle brings four medal sets for one group, so across the four bundles
            // _stageSetGroups grows by 4 and _medalSets by 7, whether loaded or not.
            MedalSet[] dlcMedalSets = new MedalSet[4] {
                AssetBundleHelper._helper.LoadAsset<MedalSet>(sunflowerworldsBundleName, "Assets/_DLC/_Data/Medal Sets/W15 Set.asset"),
                AssetBundleHelper._helper.LoadAsset<MedalSet>(sunflowerworldsBundleName, "Assets/_DLC/_Data/Medal Sets/W16 Set.asset"),
                AssetBundleHelper._helper.LoadAsset<MedalSet>(sunflowerworldsBundleName, "Assets/_DLC/_Data/Medal Sets/W17 Set.asset"),
                AssetBundleHelper._helper.LoadAsset<MedalSet>(sunflowerworldsBundleName, "Assets/_DLC/_Data/Medal Sets/W18 Set.asset")
            };
            _medalSets = _medalSets.AppendArray(dlcMedalSets); 
        } else {
            _stageSetGroups = _stageSetGroups.Append(null);
            _medalSets = _medalSets.Append(null);
            _medalSets = _medalSets.Append(null);
            _medalSets = _medalSets.Append(null);
            _medalSets = _medalSets.Append(null);
        }
    }

    public static string GetStageName(int difficultyIndex, int index) {
        return _helper._stageSetGroups[difficultyIndex]._stageSet._stages[index]._stage._name;
    }

    public static string GetEncoreName(int difficultyIndex, int index) {
        return _helper._stageSetGroups[difficultyIndex]._encoreSet._stages[index]._stage._name;
    }

    public static string GetFullStageName(int difficultyIndex, int index, int smallSize = 32) {
        Difficulty difficulty = _helper._stageSetGroups[difficultyIndex]._stageSet._difficulty;
        // With index 4 and smallSize 32 the result is "<size=32><color=#RRGGBB>ABBR
        // 05</color></size> Name", where the color and abbreviation come from the set's
        // Difficulty; D2 pads to two digits, so index 0 shows 01.
        return "<size=" + smallSize + "><color=#" + ColorUtility.ToHtmlStringRGB(difficulty._color) + ">" + difficulty._abbreviation + " " + (index + 1).ToString("D2") + "</color></size> " + _helper._stageSetGroups[difficultyIndex]._stageSet._stages[index]._stage._name;
    }

    public static string GetFullEncoreName(int difficultyIndex, int index, int smallSize = 32) {
        Difficulty difficulty = _helper._stageSetGroups[difficultyIndex]._encoreSet._difficulty;
        return "<size=" + smallSize + "><color=#" + ColorUtility.ToHtmlStringRGB(difficulty._color) + ">" + difficulty._abbreviation + " " + (index + 1).ToString("D2") + "</color></size> " + _helper._stageSetGroups[difficultyIndex]._encoreSet._stages[index]._stage._name;
    }

    public static string GetShuffleStageName(int[] stageSetIndices, int indexInSet, int shuffleIndex, int smallSize = 32) {
        // Stages of all matching sets are joined in _stageSetGroups order, each group's stage set
        // before its encore set, so indexInSet counts across sets: with two 10-stage sets, 12
        // picks the third stage of the second set. shuffleIndex only sets the number shown.
        string stageName = GetStageSetsFromIndex(stageSetIndices)
            .SelectMany(o => o._stages)
            .ToArray()[indexInSet]._stage._name;
        
        return "<size=" + smallSize + "><color=#FF0000><loc>difficulties.shuffle.abbreviation</loc> " + (shuffleIndex + 1).ToString("D2") + "</color></size> " + stageName;
    }

    public static string GetWorldNumber(int worldIndex) {
        // Indices 0 to 13 show as 1 to 14; from 14 on, letters follow, so 14 gives A and 15 gives
        // B.
        int currentUpperLimit = 14;
        if (worldIndex < currentUpperLimit) {
            return (worldIndex + 1).ToString();
        } else {
            return ((char)('A' + (worldIndex - currentUpperLimit))).ToString();
        }
    }

    public static bool IsFinalStage() {
        Stage currentStage = StageController._controller.GetCurrentStage();
        StageSet arcadeStageSet = GameController._controller._stageSetGroup._stageSet;
        StageSet encoreStageSet = GameController._controller._stageSetGroup._encoreSet;
        // True when the current stage is the last entry of either the arcade set or the encore set
        // of the group stored on GameController.
        return arcadeStageSet._stages.Last()._stage == currentStage || encoreStageSet._stages.Last()._stage == currentStage;
    }

    public static int GetStageIndex(Stage stage) {
        var stagesArray = GameController._controller._stageSetGroup._stageSet._stages;
        // Searches the arcade set first, then the encore set; a stage in neither gives -1, and the
        // returned position does not say which set matched.
        int setIndex = Array.FindIndex(stagesArray, o => o._stage == stage);
        if (setIndex == -1) {
            var encoreStagesArray = GameController._controller._stageSetGroup._encoreSet._stages;
            setIndex = Array.FindIndex(encoreStagesArray, o => o._stage == stage);
        }

        return setIndex;
    }

    public static int GetAllowedDeaths(StageSetGroup stageSetGroup) {
        return stageSetGroup._allowedDeaths;
    }

    public static int MapStageSetGroupIndex(int index) {
        return _helper._stageSetGroups.GetIndexFromNullIgnoringIndex(index);
    }

    public static int MapMedalSetIndex(int index) {
        return _helper._medalSets.GetIndexFromNullIgnoringIndex(index);
    }

    // Helper
    public static StageSet[] GetStageSetsFromIndex(int[] stageSetIndices) {
        // Null groups are dropped first. Each remaining group yields its stage set, then its
        // encore set, and a set is kept when its _index is in stageSetIndices. The result
        // therefore follows group order rather than the order of the given indices, and a repeated
        // index adds nothing.
        return _helper._stageSetGroups
            .Where(
                o => o != null
            )
            .SelectMany(
                o => new StageSet[] {
                    o._stageSet,
                    o._encoreSet
                }
            )
            .Where(
                o => stageSetIndices.Contains(o._index)
            )
            .ToArray();
    }
}
