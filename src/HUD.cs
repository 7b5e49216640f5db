/*
 * Builds one PlayerHUD per player from a template, fitting each one to that player's screen
 * viewport. It supports a single player normally and MAX_PLAYER_COUNT in split screen, and in
 * split screen it removes the shared stage card. It also holds the medal, heart and star sprites
 * that the player HUDs read.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
	[Header("Main")]
	public PlayerHUD _playerHUDTemplate;

	[Header("Stage Card")]
	public RectTransform _stageCard;

	public TextMeshProUGUI _stageCardName;

	[Header("Intro")]
	public TextMeshProUGUI _stageNumber;

	public TextMeshProUGUI _stageName;

	public TextAniBase _finalStageText;

	[Header("Misc")]
	public PauseMenu _pauseMenu;

	public GiveUpMenu _giveUpMenu;

	public SkipMenu _skipMenu;

	public GetMedalMenu _getMedalMenu;

	public RectTransform _viewStage;

	public ShuffleCard _shuffleCard;

	[Header("Resources")]
	public Sprite _platinumIcon;

	public Sprite _goldIcon;

	public Sprite _silverIcon;

	public Sprite _bronzeIcon;

	public Sprite _heartIcon;

	public Sprite _starIcon;

	private List<PlayerHUD> _playerHUDs;

	private void Awake()
	{
		int playerCount = 1;
		if (GameModeHelper.IsSplitScreenMode())
		{
			playerCount = GameController.MAX_PLAYER_COUNT;
		}
		if (playerCount > 1)
		{
			// The stage card is only kept for a single player.
			UnityEngine.Object.Destroy(_stageCard.gameObject);
		}
		SetupPlayerViewports(playerCount);
		if (_stageCard != null)
		{
			_stageCard.transform.SetAsLastSibling();
		}
		// The template is destroyed only after the copies are made; the copies stay under the
		// template's parent.
		UnityEngine.Object.Destroy(_playerHUDTemplate.gameObject);
	}

	private void SetupPlayerViewports(int playerCount)
	{
		_playerHUDs = new List<PlayerHUD>();
		Rect[] viewports = ScreenHelper.GetViewports(playerCount);
		for (int i = 0; i < playerCount; i++)
		{
			PlayerHUD playerHUD = UnityEngine.Object.Instantiate(_playerHUDTemplate, _playerHUDTemplate.transform.parent);
			RectTransform hudRect = playerHUD.GetComponent<RectTransform>();
			// Viewports are normalized screen rects, so they can serve as anchors directly. A
			// viewport of (0, 0.5, 1, 0.5) becomes anchors (0, 0.5) to (1, 1), and zero offsets
			// make the HUD fill exactly that area.
			hudRect.anchorMin = new Vector2(viewports[i].x, viewports[i].y);
			hudRect.anchorMax = new Vector2(viewports[i].x + viewports[i].width, viewports[i].y + viewports[i].height);
			hudRect.offsetMin = Vector2.zero;
			hudRect.offsetMax = Vector2.zero;
			_playerHUDs.Add(playerHUD);
		}
	}

	public PlayerHUD GetPlayerHUD(PlayerIndex playerIndex)
	{
		return _playerHUDs[PlayerIndexHelper.PlayerIndexToInt(playerIndex)];
	}

	public PlayerHUD[] GetPlayerHUDs()
	{
		// Returns a new array, so callers cannot change the internal list.
		return _playerHUDs.ToArray();
	}
}
