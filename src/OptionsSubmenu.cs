/*
 * Options ring: each authored slot opens a settings or extra menu in place of the ring. Slot 7
 * instead clears the menu cache and fades to the credits scene. Cancel returns to the game mode
 * ring and hides the mode icon.
 */
using UnityEngine;

public class OptionsSubmenu : MainMenuSubmenu
{
    protected override void ConfirmImplementation()
    {
        // Switches on authored slot numbers, so the cases stay fixed when some options are
        // unavailable.
        switch (GetOptionIndex())
        {
            case 0:
                OpenMenu(MainMenu._menu._keyConfigMenu);
                // Key config and credits return early and skip the ShowModeIcon call below.
                // Credits also clears the cache, so the next menu load shows only the root ring.
                return;
            case 1:
                OpenMenu(MainMenu._menu._languageMenu);
                break;
            case 2:
                OpenMenu(MainMenu._menu._cameraSettingsMenu);
                break;
            case 3:
                OpenMenu(MainMenu._menu._visualSettingsMenu);
                break;
            case 4:
                OpenMenu(MainMenu._menu._audioSettingsMenu);
                break;
            case 5:
                OpenMenu(MainMenu._menu._switchSettingsMenu);
                break;
            case 6:
                OpenMenu(MainMenu._menu._skinsMenu);
                break;
            case 7:
                MainMenu._menu.ClearCache();
                MainMenu._menu.SetSubmenu(null);
                FadeController._controller.FadeOut("Credits");
                return;
            case 8:
                OpenGallery(MainMenu._menu._imageGallery);
                break;
            case 9:
                OpenMenu(MainMenu._menu._deleteFileMenu);
                break;

        }

        // Every other listed slot slides the mode icon in after opening its menu.
        MainMenu._menu.ShowModeIcon(true);
    }

    protected override void CancelImplementation()
    {
        MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
        MainMenu._menu.ShowModeIcon(false);
    }

    /// <summary>
    /// Hides the ring, then turns the menu off and on so its enable logic runs again even if it was
    /// already active.
    /// </summary>
    private void OpenMenu(Menu menu)
    {
        MainMenu._menu.SetSubmenu(null);
        if (menu.gameObject.activeSelf)
            menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
    }

    private void OpenGallery(ImageGallery gallery)
    {
        MainMenu._menu.SetSubmenu(null);
        if (gallery.gameObject.activeSelf)
            gallery.gameObject.SetActive(false);
        gallery.gameObject.SetActive(true);
    }
}
