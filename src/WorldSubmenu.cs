/*
 * A rotating icon submenu for choosing a world. It shows medal counts for unlocked worlds and an
 * unlock hint for locked ones, and confirming opens the world menu. _worldOffset shifts the
 * selection before it is mapped, so subclasses can show different ranges of worlds.
 */
using System.Linq;
using UnityEngine;

public abstract class WorldSubmenu : RotatingIconSubmenu
{
    protected int _worldOffset;

    public override void UpdateMenuBoxes()
    {
        base.UpdateMenuBoxes();

        // Maps the shifted selection to a medal set index. The same index is used for the unlock
        // check, the medal slice and the title color.
        int index = StageHelper.MapMedalSetIndex(_indexSelected + _worldOffset);
        if (!GameModeHelper.WorldIsUnlocked(index, out var medal))
        {
            MainMenu._menu._contentMedals.gameObject.SetActive(false);
            MainMenu._menu._title.text = LocalizationController.LocalizeText("<loc>unknown</loc>");
            string content = LocalizationController.LocalizeText("<loc>menus.worldMenu.unlockMessage</loc>");
            // The medal given out by the unlock check is lowercased into a localization key, and
            // its text replaces the <medal> placeholder in the message.
            content = content.Replace("<medal>", LocalizationController.LocalizeText("<loc>menus.worldMenu." + medal.ToString().ToLower() + "</loc>"));
            MainMenu._menu._content.text = content;
        }
        else
        {
            MainMenu._menu._contentMedals.gameObject.SetActive(true);
            MainMenu._menu._platinumIcon.gameObject.SetActive(GameController._controller.GameData._showPlatinumTimes);

            // This takes one world's part of the flat medal list. If STAGES_PER_WORLD were 10,
            // index 2 would cover entries 20 to 29. The query is lazy and runs again for each
            // Count below.
            var medals = GameController._controller.GameData._stageMedals.Skip(index * GameController.STAGES_PER_WORLD).Take(GameController.STAGES_PER_WORLD);
            // Each count uses >=, so a stage counts toward every medal at or below its own in the
            // enum's order.
            MainMenu._menu._platinumCount.text = medals.Count(o => o >= Medal.Platinum).ToString();
            MainMenu._menu._goldCount.text = medals.Count(o => o >= Medal.Gold).ToString();
            MainMenu._menu._silverCount.text = medals.Count(o => o >= Medal.Silver).ToString();
            MainMenu._menu._bronzeCount.text = medals.Count(o => o >= Medal.Bronze).ToString();
        }

        // Colorize the title color
        Color color = StageHelper._helper._medalSets[index]._world._color;
        MainMenu._menu._title.text = "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + MainMenu._menu._title.text + "</color>";
    }

    protected override void ConfirmImplementation()
    {
        int index = StageHelper.MapMedalSetIndex(_indexSelected + _worldOffset);
        if (!GameModeHelper.WorldIsUnlocked(index, out var medal))
        {
            MainMenu._menu._audioSource.clip = MainMenu._menu._menuSfx._sfxDenied;
            MainMenu._menu._audioSource.Play();
            return;
        }

        GameController._controller._medalSet = StageHelper._helper._medalSets[index];

        MainMenu._menu.SetSubmenu(null);

        // Turning the world menu off and then on makes its disable and enable callbacks run again
        // before Setup fills it for the chosen index.
        if (MainMenu._menu._worldMenu.gameObject.activeSelf)
            MainMenu._menu._worldMenu.gameObject.SetActive(false);
        MainMenu._menu._worldMenu.gameObject.SetActive(true);
        MainMenu._menu._worldMenu.Setup(index);
    }

    protected override void CancelImplementation()
    {
        // Going back returns to the side submenu when that bundle is loaded, and to the game mode
        // submenu otherwise.
        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
            MainMenu._menu.SetSubmenu(MainMenu._menu._medalModeSideSubmenu);
        else
            MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
        MainMenu._menu.ShowModeIcon(false);
    }
}
