/// <summary>
/// Speedrun side picker: slot 0 opens the coco world ring and slot 1 the chrissy world ring, chosen
/// by ring position rather than GetOptionIndex. Cancel returns to the game mode ring and hides the
/// mode icon.
/// </summary>
public class MedalModeSideSubmenu : RotatingIconSubmenu
{
    protected override void ConfirmImplementation()
    {
        switch (_indexSelected)
        {
            case 0:
                MainMenu._menu.SetSubmenu(MainMenu._menu._cocoWorldSubmenu);
                break;
            case 1:
                MainMenu._menu.SetSubmenu(MainMenu._menu._chrissyWorldSubmenu);
                break;
        }
    }

    protected override void CancelImplementation()
    {
        MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
        MainMenu._menu.ShowModeIcon(false);
    }
}
