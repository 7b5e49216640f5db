/*
 * Handles the demo main-menu entries. Option 0 starts the demo stage group, and options 1 to 3
 * open the key, visual and audio settings menus. Cancel is deliberately a no-op, and every other
 * index returns without effect.
 */
using UnityEngine;

public class DemoSubmenu : MainMenuSubmenu
{
	public StageSetGroup _demoGroup;

	protected override void ConfirmImplementation()
	{
		switch (GetOptionIndex())
		{
		default:
			return;
		case 0:
		{
			// The demo group replaces the active stage set, and arcade run slot 0 is reset before
			// the submenu is cleared.
			GameController._controller._stageSetGroup = _demoGroup;
			GameController._controller.GameData._arcadeRunData[0] = new DefaultRunData();
			MainMenu._menu.SetSubmenu(null, false);
			if (GameController._controller.GameSettings._audioVisualSettings._playVoices)
			{
				MainMenu._menu._voiceSource.clip = LocalizationController._currentLocalization._voiceSfx._sfxGameStart;
				MainMenu._menu._voiceSource.Play();
			}
			// The chosen icon is moved to this submenu's parent and loses its RotateMenu, so its
			// StageSetBox can play the open animation outside the menu.
			RectTransform selectedIcon = _icons[_indexSelected];
			selectedIcon.SetParent(base.transform.parent);
			Object.Destroy(selectedIcon.GetComponentInChildren<RotateMenu>());
			selectedIcon.GetComponentInChildren<StageSetBox>().Open();
			// Starting the demo always begins at stage 0, outside encore.
			GameController._controller._inEncore = false;
			GameController._controller._stageIndex = 0;
			break;
		}
		case 1:
			OpenMenu(MainMenu._menu._keyConfigMenu);
			break;
		case 2:
			OpenMenu(MainMenu._menu._visualSettingsMenu);
			break;
		case 3:
			OpenMenu(MainMenu._menu._audioSettingsMenu);
			break;
		}
	}

	protected override void CancelImplementation()
	{
	}

	private void OpenMenu(Menu menu)
	{
		MainMenu._menu.SetSubmenu(null, false);
		// Deactivating an already active menu before activating it forces its enable logic to run
		// again.
		if (menu.gameObject.activeSelf)
		{
			menu.gameObject.SetActive(false);
		}
		menu.gameObject.SetActive(true);
	}
}
