/*
 * Pause-menu pop-up asking one player whether to give up. Confirming option 0 fades to the Results
 * scene with FadeReason.GaveUp; anything else reopens the pause menu for the same player.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiveUpMenu : PopUpMenu
{
	public Image _playerIcon;

	[Header("Resources")]
	public Sprite[] _playerIconSprites;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The handler is subscribed only while the pop-up is enabled. On fade-out it unpauses the
		// game and restores timeScale.
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	private void OnFadedOut(FadedArgs args)
	{
		GameController._controller._gameIsPaused = false;
		Time.timeScale = 1f;
	}

	public override void SetPlayerIndex(PlayerIndex playerIndex)
	{
		base.SetPlayerIndex(playerIndex);
		int playerNumber = PlayerIndexHelper.PlayerIndexToInt(playerIndex);
		// The sprite array is indexed by the player number that PlayerIndexToInt returns.
		_playerIcon.sprite = _playerIconSprites[playerNumber];
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		if (confirmed && base._selectionIndex == 0)
		{
			FadeController._controller.FadeOut("Results", FadeReason.GaveUp);
		}
		else
		{
			StageController._controller._hud._pauseMenu.SetPlayerIndex(base._playerIndex);
			StageController._controller._hud._pauseMenu.gameObject.SetActive(true);
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		// After giving up, the pop-up stays active, so its fade-out handler remains subscribed
		// until the fade completes.
		if (!confirmed || base._selectionIndex != 0)
		{
			base.gameObject.SetActive(false);
		}
	}
}
