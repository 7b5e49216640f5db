/*
 * Drives the stage set selection submenu. Extra stage set options are added from any loaded asset
 * bundles, locked sets show placeholder text, and confirming either starts the chosen mode or
 * opens another menu. StartMode is public and returns the opened StageSetBox, so other code can
 * start a run with an encore flag and a stage index.
 */
using TMPro;
using UnityEngine;

public class StageSetSubmenu : MainMenuSubmenu
{
    public override void Initialize()
    {
        // Load DLC options
        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/pack1"))
        {
            var option = AssetBundleHelper._helper.LoadAsset<MainMenuOption>("dlc/pack1", "Assets/_DLC/_Data/Main Menu/Stage Sets/Extra 1.asset");
            // Bundle options are added before base.Initialize runs, so the base setup sees the
            // extended option list.
            _options = _options.Append(option);
        }

        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/pack2"))
        {
            var option = AssetBundleHelper._helper.LoadAsset<MainMenuOption>("dlc/pack2", "Assets/_DLC/_Data/Main Menu/Stage Sets/Extra 2.asset");
            _options = _options.Append(option);
        }

        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/pack3"))
        {
            var option = AssetBundleHelper._helper.LoadAsset<MainMenuOption>("dlc/pack3", "Assets/_DLC/_Data/Main Menu/Stage Sets/Extra 3.asset");
            _options = _options.Append(option);
        }

        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
        {
            var option = AssetBundleHelper._helper.LoadAsset<MainMenuOption>("dlc/sunflower", "Assets/_DLC/_Data/Main Menu/Stage Sets/Extra Sunflower.asset");
            _options = _options.Append(option);
        }

        base.Initialize();
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
    }

    public override void UpdateMenuBoxes()
    {
        base.UpdateMenuBoxes();

        // The selected option index is mapped to a stage set group index, and both the unlock
        // flags and the group list use the mapped value.
        int index = StageHelper.MapStageSetGroupIndex(_indexSelected);
        bool unlocked = GameController._controller.GameData._unlockedStageSet[index];

        // For a locked set, the title and description are replaced. The title is then colored
        // below whether the set is locked or not.
        if (!unlocked)
        {
            MainMenu._menu._title.text = LocalizationController.LocalizeText("<loc>unknown</loc>");
            MainMenu._menu._content.text = LocalizationController.LocalizeText("<loc>menus.stageSelectMenu.unlockMessage</loc>");
        }

        // Just colorize the title color
        Color color = StageHelper._helper._stageSetGroups[index]._stageSet._difficulty._color;
        MainMenu._menu._title.text = "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + MainMenu._menu._title.text + "</color>";
    }

    protected override void ConfirmImplementation()
    {
        int index = StageHelper.MapStageSetGroupIndex(_indexSelected);
        bool unlocked = GameController._controller.GameData._unlockedStageSet[index];

        // A locked set only plays the denied sound and does not change the selected group.
        if (!unlocked)
        {
            MainMenu._menu._audioSource.clip = MainMenu._menu._menuSfx._sfxDenied;
            MainMenu._menu._audioSource.Play();
            return;
        }

        // The group is stored before any branch, so both the existing-save menu and StartMode see
        // it.
        GameController._controller._stageSetGroup = StageHelper._helper._stageSetGroups[index];

        switch (GameController._controller._gameMode)
        {
            case GameMode.Arcade:
            {
                // If a save already exists for this set, the submenu is hidden and the
                // existing-save menu opens. Otherwise a fresh run record is stored and the run
                // starts at the first non-encore stage.
                if (GameController._controller.GameData._arcadeRunData[index] != null)
                {
                    MainMenu._menu.SetSubmenu(null);
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                    MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
                }
                else
                {
                    GameController._controller.GameData._arcadeRunData[index] = new DefaultRunData();
                    StartMode(false, 0);
                }
                break;
            }

            case GameMode.Timed:
            {
                if (GameController._controller.GameData._timedRunData[index] != null)
                {
                    MainMenu._menu.SetSubmenu(null);
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                    MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
                }
                else
                {
                    GameController._controller.GameData._timedRunData[index] = new TimedRunData();
                    StartMode(false, 0);
                }
                break;
            }

            case GameMode.Blitz:
            {
                if (GameController._controller.GameData._blitzRunData[index] != null)
                {
                    MainMenu._menu.SetSubmenu(null);
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                    MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
                }
                else
                {
                    GameController._controller.GameData._blitzRunData[index] = new DefaultRunData();
                    StartMode(false, 0);
                }
                break;
            }

            case GameMode.Versus:
            {
                bool exists = true;
                // Versus counts a save as existing only when every player slot for this set is
                // filled.
                for (int i = 0; i < GameController._controller.GameData._versusRunData.GetLength(1); ++i)
                {
                    if (GameController._controller.GameData._versusRunData[index, i] == null)
                    {
                        exists = false;
                        break;
                    }
                }
                if (exists)
                {
                    MainMenu._menu.SetSubmenu(null);
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                    MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
                }
                else
                {
                    // If any slot is empty, every slot is replaced, including ones that already
                    // held data.
                    for (int i = 0; i < GameController._controller.GameData._versusRunData.GetLength(1); ++i)
                    {
                        GameController._controller.GameData._versusRunData[index, i] = new VersusRunData();
                    }
                    StartMode(false, 0);
                }
                break;
            }

            case GameMode.Flip:
            {
                if (GameController._controller.GameData._flipRunData[index] != null)
                {
                    MainMenu._menu.SetSubmenu(null);
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                    MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
                }
                else
                {
                    GameController._controller.GameData._flipRunData[index] = new DefaultRunData();
                    StartMode(false, 0);
                }
                break;
            }

            case GameMode.Practice:
            {
                MainMenu._menu.SetSubmenu(null);

                // Turning the menu off before turning it on means its disable and enable callbacks
                // run again even if it was already open.
                if (MainMenu._menu._stageSelectMenu.gameObject.activeSelf)
                    MainMenu._menu._stageSelectMenu.gameObject.SetActive(false);
                MainMenu._menu._stageSelectMenu.gameObject.SetActive(true);
                MainMenu._menu._stageSelectMenu.CreateEntries(StageHelper._helper._stageSetGroups[index]);
                break;
            }
        }
    }

    protected override void CancelImplementation()
    {
        MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
        // Going back returns to the game mode submenu and hides the mode icon.
        MainMenu._menu.ShowModeIcon(false);
    }

    public StageSetBox StartMode(bool encore, int stageIndex)
    {
        MainMenu._menu.SetSubmenu(null);

        if (GameController._controller.GameSettings._audioVisualSettings._playVoices)
        {
            MainMenu._menu._voiceSource.clip = VoiceController._controller.GetGameStartSound();
            MainMenu._menu._voiceSource.Play();
        }

        var rectTrans = _icons[_indexSelected];
        // The selected icon is moved out of this submenu to the submenu's parent, so it stays
        // visible once the submenu is cleared.
        rectTrans.SetParent(transform.parent);
        // Destroy takes effect at the end of the frame, so RotateMenu is gone before the box
        // starts its opening motion.
        Destroy(rectTrans.GetComponentInChildren<RotateMenu>());

        var box = rectTrans.GetComponentInChildren<StageSetBox>();
        box.Open();

        GameController._controller._inEncore = encore;
        // The encore flag and starting stage are stored for the scene that loads after the fade.
        GameController._controller._stageIndex = stageIndex;

        return box;
    }
}
