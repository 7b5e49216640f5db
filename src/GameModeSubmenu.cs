/*
 * Turns the confirmed option of the game mode ring into a game mode or an overlay menu.
 * GetOptionIndex maps the visible selection back to the authored option slot, so each case number
 * stays tied to one option even when options are hidden. SelectMode stores the mode on
 * GameController, sets whether jumping is allowed, and picks the next submenu. Slots 9 and 10
 * instead hide the ring and open the leaderboards or achievements menu.
 */
using UnityEngine;

public class GameModeSubmenu : MainMenuSubmenu
{
    public override void OnLoaded()
    {
        base.OnLoaded();
    }

    protected override void ConfirmImplementation()
    {
        // GetOptionIndex counts unavailable options too, so these case numbers follow the full
        // authored list, not the position on the ring.
        switch (GetOptionIndex())
        {
            case 0:
                SelectMode(GameMode.Arcade);
                break;
            case 1:
                SelectMode(GameMode.Timed);
                break;
            case 2:
                SelectMode(GameMode.Speedrun);
                break;
            case 3:
                SelectMode(GameMode.Shuffle);
                break;
            case 4:
                SelectMode(GameMode.Blitz);
                break;
            case 5:
                SelectMode(GameMode.Practice);
                break;
            case 6:
                SelectMode(GameMode.Versus);
                break;
            case 7:
                SelectMode(GameMode.Flip);
                break;
            case 8:
                SelectMode(GameMode.Options);
                break;
            case 9:
                // Passing null slides the ring out and leaves no current submenu, so
                // MainMenu.Update stops handling ring input while the overlay is open.
                MainMenu._menu.SetSubmenu(null);
                // Turning an already active menu off before turning it on makes Unity run its
                // disable and enable callbacks again, so it reopens in a fresh state.
                if (MainMenu._menu._leaderboardsMenu.gameObject.activeSelf)
                    MainMenu._menu._leaderboardsMenu.gameObject.SetActive(false);
                MainMenu._menu._leaderboardsMenu.gameObject.SetActive(true);
                break;
            case 10:
                MainMenu._menu.SetSubmenu(null);
                if (MainMenu._menu._achievementsMenu.gameObject.activeSelf)
                    MainMenu._menu._achievementsMenu.gameObject.SetActive(false);
                MainMenu._menu._achievementsMenu.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Left empty because MainMenu.Update never calls Cancel for the game mode ring. A cancel press
    /// there fades to the title screen instead.
    /// </summary>
    protected override void CancelImplementation()
    {

    }

    private void SelectMode(GameMode gameMode)
    {
        GameController._controller._gameMode = gameMode;
        // Jumping is turned on only for Blitz. Every other mode, Options included, sets it to
        // false.
        GameController._controller._canJump = gameMode == GameMode.Blitz;
        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            // When the sunflower bundle is loaded, Speedrun first shows the medal mode side
            // picker. Otherwise it goes straight to the coco world ring.
            if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
                MainMenu._menu.SetSubmenu(MainMenu._menu._medalModeSideSubmenu);
            else
                MainMenu._menu.SetSubmenu(MainMenu._menu._cocoWorldSubmenu);
        }
        else if (GameController._controller._gameMode == GameMode.Options)
            MainMenu._menu.SetSubmenu(MainMenu._menu._optionsSubmenu);
        else if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            MainMenu._menu.SetSubmenu(null);
            // If a shuffle run is already stored, the file exists prompt opens instead of a new
            // shuffle menu. SetModeAndDifficulty runs only after the prompt has been activated.
            if (GameController._controller.GameData._shuffleRunData != null)
            {
                if (MainMenu._menu._fileExistsMenu.gameObject.activeSelf)
                    MainMenu._menu._fileExistsMenu.gameObject.SetActive(false);
                MainMenu._menu._fileExistsMenu.gameObject.SetActive(true);
                MainMenu._menu._fileExistsMenu.SetModeAndDifficulty();
            }
            else
            {
                if (MainMenu._menu._shuffleMenu.gameObject.activeSelf)
                    MainMenu._menu._shuffleMenu.gameObject.SetActive(false);
                MainMenu._menu._shuffleMenu.gameObject.SetActive(true);
            }
        }
        else
            MainMenu._menu.SetSubmenu(MainMenu._menu._stageSetSubmenu);

        // Shuffle leaves the mode icon hidden. Every other mode slides it in.
        if (GameController._controller._gameMode != GameMode.Shuffle)
            MainMenu._menu.ShowModeIcon(true);
    }
}
