/*
 * Pauses the game for the player who opened it. Enabling freezes time, halves the music and
 * listens for controller reconnects and fades. Closing either resumes play, starts the stage
 * viewer, fades to the main menu or hands over to the give-up menu, depending on the selected row.
 * Only the resume path restores full music volume and the cursor lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : PopUpMenu
{
	public Image _playerIcon;

	public TMPro.TextMeshProUGUI _controllersDisconnected;

	public RectTransform _buttonPrompts;

	[Header("Resources")]
	public Sprite[] _playerIconSprites;

	[Header("Button prompts")]
	public GameObject _jumpPrompt;

	public GameObject _resetTiltPrompt;

	public GameObject _antigravityPrompt;

	protected override void Awake()
	{
		base.Awake();
		if (GameModeHelper.IsRegularMode() || GameController._controller._gameMode == GameMode.Shuffle)
		{
			// In regular and Shuffle modes the first row is cloned and appended as Give Up. The
			// box grows by one row height, and the item count rises so the new row can be
			// selected; the confirm switch opens the give-up menu for index 3.
			Transform giveUpItem = Object.Instantiate(_gridLayoutGroup.transform.GetChild(0), _gridLayoutGroup.transform);
			giveUpItem.name = "Give Up";
			giveUpItem.GetComponent<SetLocalizedText>()._text = "<loc>menus.pauseMenu.giveUp</loc>";
			_box.sizeDelta += Vector2.up * giveUpItem.GetComponent<RectTransform>().sizeDelta.y;
			_menuItemCount++;
		}
		_jumpPrompt.SetActive(GameController._controller._canJump);
		_resetTiltPrompt.SetActive(value: false);
		_antigravityPrompt.SetActive(!GameModeHelper.IsSplitScreenMode() && GameController._controller.GameData._unlockedAntigravity);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		GameController._controller._gameIsPaused = true;
		Time.timeScale = 0f;
		MusicController.SetVolume(0.5f);
		InputController.OnPlayerConnected += OnPlayerConnected;
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		InputController.OnPlayerConnected -= OnPlayerConnected;
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	private void OnFadedOut(FadedArgs args)
	{
		// Unpauses once a fade finishes with no fade container. The menu stays enabled through the
		// main-menu fade, so this handler is still subscribed when that fade ends.
		if (args._fadeContainer == null)
		{
			GameController._controller._gameIsPaused = false;
			Time.timeScale = 1f;
		}
	}

	public override void SetPlayerIndex(PlayerIndex playerIndex)
	{
		base.SetPlayerIndex(playerIndex);
		int playerNumber = PlayerIndexHelper.PlayerIndexToInt(playerIndex);
		_playerIcon.sprite = _playerIconSprites[playerNumber];
		ShowButtonPrompts(show: true);
	}

	public void ShowControllerDisconnect(bool show)
	{
		_controllersDisconnected.gameObject.SetActive(show);
		ShowButtonPrompts(!show);
	}

	private void ShowButtonPrompts(bool show)
	{
		int controllerId = PlayerIndexHelper.PlayerIndexToInt(_playerIndex);
		_buttonPrompts.gameObject.SetActive(show);
		// Every ControllerIcon under the HUD, inactive ones included, is redrawn for this player's
		// controller.
		foreach (ControllerIcon controllerIcon in StageController._controller._hud.GetComponentsInChildren<ControllerIcon>(includeInactive: true))
		{
			controllerIcon.UpdateImage(controllerId);
		}
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		_modifyBackground = true;
		if (confirmed)
		{
			switch (_selectionIndex)
			{
			case 1:
				StageController._controller._stageViewer.StartViewing(_playerIndex);
				Time.timeScale = 1f;
				break;
			case 2:
				FadeController._controller.FadeOut("Main Menu");
				break;
			case 3:
				// Leaves the dimmed background in place for the give-up menu opened next. Every
				// close resets this flag to true first.
				_modifyBackground = false;
				StageController._controller._hud._giveUpMenu.SetPlayerIndex(_playerIndex);
				StageController._controller._hud._giveUpMenu.gameObject.SetActive(value: true);
				break;
			}
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		if (!confirmed || _selectionIndex == 0)
		{
			GameController._controller._gameIsPaused = false;
			Time.timeScale = 1f;
			MusicController.SetVolume(1f);
			if (!GameModeHelper.IsSplitScreenMode())
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
		}
		// Row 2 keeps the object enabled so that OnFadedOut stays subscribed until the fade to the
		// main menu ends.
		if (!confirmed || _selectionIndex != 2)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	private void OnPlayerConnected(int playerId)
	{
		if (playerId == PlayerIndexHelper.PlayerIndexToInt(_playerIndex))
		{
			ShowControllerDisconnect(show: false);
		}
	}
}
