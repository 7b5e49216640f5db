/*
 * Pauses the game while the skip popup is shown. Both buttons close it, and the second also clears
 * and saves the flag that shows this popup. Closing unpauses, restores the time scale and music
 * volume, and locks the cursor.
 */
using UnityEngine;

public class SkipMenu : PopUpMenu
{
    protected override void OnEnable()
    {
        base.OnEnable();
        
        GameController._controller._gameIsPaused = true;
        // Freezes scaled time and halves the music until OnAfterDisappeared undoes both.
        Time.timeScale = 0f;
        MusicController.SetVolume(0.5f);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        if(confirmed)
        {
            switch(_selectionIndex)
            {
                // Skip
                case 0:
                    break;
                // Never show this popup again
                case 1:
                    GameController._controller.GameData._showSkipMessage = false;
                    GameController.SaveGameData();
                    break;
            }
        }

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        GameController._controller._gameIsPaused = false;
        Time.timeScale = 1f;
        MusicController.SetVolume(1);
        // Relocks the cursor for play.
        Cursor.lockState = CursorLockMode.Locked;
        gameObject.SetActive(false);
    }
}
