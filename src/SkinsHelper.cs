/*
 * Holds the skin patterns and colors and applies a chosen pair to each of the two player materials
 * on GameController. Start appends the patterns of each loaded add-on bundle to the inspector
 * patterns, then applies the saved choice. UpdateSkins looks ids up in the arrays and sets the
 * pattern texture and color on both materials, taking the ids either from GameSettings or from its
 * arguments.
 */
using System.Linq;
using UnityEngine;

public class SkinsHelper : MonoBehaviour {
    public static SkinsHelper _helper;

    public SkinPattern[] _patterns;
    public SkinColor[] _colors;

    /// <summary>
    /// The static reference is set without a check, so a later instance replaces it.
    /// </summary>
    private void Awake() {
        _helper = this;
        DontDestroyOnLoad(this);
    }

    private void Start() {
        // Extra 1
        var bundle1Name = "dlc/pack1";
        // A missing bundle is skipped, so array positions after the inspector entries depend on
        // which packs are loaded; with pack 1 absent, pack 2's patterns follow the inspector ones
        // directly. Lookups go by _id, not by position.
        if (AssetBundleHelper._helper.IsBundleLoaded(bundle1Name)) {
            SkinsCollection extra1Skins = AssetBundleHelper._helper.LoadAsset<SkinsCollection>(bundle1Name, "Assets/_DLC/_Data/Skins/Collections/Extra 1 Skins.asset");
            _patterns = _patterns.AppendArray(extra1Skins._patterns);
        }

        // Extra 2
        var bundle2Name = "dlc/pack2";
        if (AssetBundleHelper._helper.IsBundleLoaded(bundle2Name)) {
            SkinsCollection extra2Skins = AssetBundleHelper._helper.LoadAsset<SkinsCollection>(bundle2Name, "Assets/_DLC/_Data/Skins/Collections/Extra 2 Skins.asset");
            _patterns = _patterns.AppendArray(extra2Skins._patterns);
        }

        // Extra 3
        var bundle3Name = "dlc/pack3";
        if (AssetBundleHelper._helper.IsBundleLoaded(bundle3Name)) {
            SkinsCollection extra3Skins = AssetBundleHelper._helper.LoadAsset<SkinsCollection>(bundle3Name, "Assets/_DLC/_Data/Skins/Collections/Extra 3 Skins.asset");
            _patterns = _patterns.AppendArray(extra3Skins._patterns);
        }

        // Runs after all add-on patterns are appended, so a saved id that belongs to an add-on can
        // be found rather than falling back.
        UpdateSkins();
    }

    public void UpdateSkins() {
        // A saved pattern id that no entry has (its add-on was removed) falls back to the first
        // pattern; saved color ids must exist in their array.
        GameController._controller._p1Mat.SetTexture(
            "_PatternTex",
            (_patterns.FirstOrDefault(o => o._id == GameController._controller.GameSettings._p1PatternId) ?? _patterns[0])._texture
        );
        GameController._controller._p2Mat.SetTexture(
            "_PatternTex",
            (_patterns.FirstOrDefault(o => o._id == GameController._controller.GameSettings._p2PatternId) ?? _patterns[0])._texture
        );
        
        GameController._controller._p1Mat.SetColor(
            "_Color",
            _colors.FirstOrDefault(o => o._id == GameController._controller.GameSettings._p1ColorId)._color
        );
        GameController._controller._p2Mat.SetColor(
            "_Color",
            _colors.FirstOrDefault(o => o._id == GameController._controller.GameSettings._p2ColorId)._color
        );
    }

    /// <summary>
    /// Same lookups using ids given by the caller; GameSettings is neither read nor written.
    /// </summary>
    public void UpdateSkins(int p1PatternId, int p2PatternId, int p1ColorId, int p2ColorId) {
        GameController._controller._p1Mat.SetTexture(
            "_PatternTex",
            (_patterns.FirstOrDefault(o => o._id == p1PatternId) ?? _patterns[0])._texture
        );
        GameController._controller._p2Mat.SetTexture(
            "_PatternTex",
            (_patterns.FirstOrDefault(o => o._id == p2PatternId) ?? _patterns[0])._texture
        );
        
        GameController._controller._p1Mat.SetColor(
            "_Color",
            _colors.FirstOrDefault(o => o._id == p1ColorId)._color
        );
        GameController._controller._p2Mat.SetColor(
            "_Color",
            _colors.FirstOrDefault(o => o._id == p2ColorId)._color
        );
    }
}
