/*
 * Plays the interlude before an encore run: the HUD is hidden, the player floats while the camera
 * circles the origin, and two masked bars scroll looping texts in opposite directions while two
 * localized messages fade in and out. Start waits a frame, measures the bar width, unlocks the
 * clear achievement for the current stage set group, shows the messages and then starts a fade.
 * When the fade completes, OnFadedOut restores camera and HUD, flags the encore, starts stage 0
 * and destroys this object.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EncoreTransition : MonoBehaviour
{
	[Header("Settings")]
	public float _textScrollSpeed;
	public float _maskScrollSpeed;
	public float _maskOffset;
	public float _textDelay;
	
	public Vector3 _cameraOffset;
	public float _rotationSpeed;

	[Header("UI Elements")]
	public RectTransform[] _baseTopTexts;
	public RectTransform[] _baseBottomTexts;
	public RectTransform _topMask;
	public RectTransform _bottomMask;
	public FloatingText _floatingText;

	[Header("Texts")]
	[TextArea] public string _firstMessage;
	[TextArea] public string _secondMessage;

	float _barSize;

	bool _started;

	CameraController _cameraController;

	/// <summary>
	/// Camera control is turned off so Update can move the camera itself; OnFadedOut turns it back
	/// on.
	/// </summary>
	void Awake()
	{
		_cameraController = Camera.main.GetComponent<CameraController>();
		_cameraController.transform.position = _cameraOffset;
		_cameraController.enabled = false;

		StageController._controller._hud.gameObject.SetActive(false);

		// The player is reset, shown and held still without gravity for the whole interlude.
		var player = Player.GetPlayer(PlayerIndex.Any);
		player.ResetValues();
		player.gameObject.SetActive(true);
		player._rigidbody.useGravity = false;
        player._canMove = false;
		player._riseParticles.gameObject.SetActive(true);

		// Each base text gets one clone as its own child; OnResolutionChanged places that clone
		// one bar width away so the pair tiles seamlessly while scrolling.
		foreach (var topText in _baseTopTexts) {
			Instantiate(topText, topText.transform);
		}

		foreach (var bottomText in _baseBottomTexts) {
			Instantiate(bottomText, bottomText.transform);
		}
	}

	void OnEnable()
	{
		// Paired with OnDisable so a destroyed instance leaves no handlers on the controllers'
		// events.
		ScreenResolutionChangeDetector._detector.OnResolutionChanged += OnResolutionChanged;
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	void OnDisable()
	{
		ScreenResolutionChangeDetector._detector.OnResolutionChanged -= OnResolutionChanged;
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	IEnumerator Start()
	{
		// Deferred so the bar width is read after the first frame's UI layout.
		yield return new WaitForEndOfFrame();

		OnResolutionChanged();

		// Update does nothing until this is set, since its wrapping relies on _barSize.
		_started = true;

		var achievementName = string.Empty;
		// Groups without a case leave the name empty and unlock nothing.
		switch (GameController._controller._stageSetGroup._index) {
			case (int)StageSetGroupId.Novice:
				achievementName = "NOVICE";
				break;
			case (int)StageSetGroupId.Intermediate:
				achievementName = "INTERMEDIATE";
				break;
			case (int)StageSetGroupId.Expert:
				achievementName = "EXPERT";
				break;
			case (int)StageSetGroupId.Champion:
				achievementName = "CHAMPION";
				break;
			case (int)StageSetGroupId.SecretSpy:
				achievementName = "SECRET_SPY";
				break;
        case (int)StageSetGroupId.DeepSea:
            achievementName = "DEEP_SEA";
            break;
        case (int)StageSetGroupId.CherrySky:
            achievementName = "CHERRY_SKY";
            break;
        case (int)StageSetGroupId.SunflowerFields:
            achievementName = "SUNFLOWER_FIELDS";
            break;
		}

		if (!string.IsNullOrEmpty(achievementName)) {
            // The name forms an enum member such as ACH_CLEAR_NOVICE; Enum.Parse throws if no such
            // member exists.
            var parsed = (AchievementId)Enum.Parse(typeof(AchievementId), $"ACH_CLEAR_{achievementName}");
            AchievementController._controller.UnlockAchievement(parsed);
		}

		// Animate bars
		_topMask.offsetMin = new Vector2(_maskOffset, 0);
		// Both masks are inset horizontally by _maskOffset at each end.
		_topMask.offsetMax = new Vector2(-_maskOffset, 0);
		_bottomMask.offsetMin = new Vector2(_maskOffset, 0);
		_bottomMask.offsetMax = new Vector2(-_maskOffset, 0);

		// The bottom mask starts one bar width right while its children move left by the same
		// amount, so its contents stay put on screen.
		var buffer = Vector2.right * _barSize;
		_bottomMask.anchoredPosition += buffer;
		foreach (Transform trans in _bottomMask.transform) {
			trans.GetComponent<RectTransform>().anchoredPosition -= buffer;
		}

		// Fading out starts only after both messages have been shown and hidden.
		yield return StartCoroutine(ApplyMessages());

		FadeController._controller.FadeOut();
	}

	void Update()
	{
		if (!_started) {
			return;
		}

		// Scroll inner backgrounds
		MoveMask(_topMask, Vector2.right * _maskScrollSpeed * Time.deltaTime);
		// The masks slide in opposite directions; MoveMask shifts their children back so only the
		// mask windows move.
		MoveMask(_bottomMask, Vector2.left * _maskScrollSpeed * Time.deltaTime);

		// Scroll top texts
		foreach (var topText in _baseTopTexts) {
			topText.anchoredPosition += Vector2.left * _textScrollSpeed * Time.deltaTime;
			// Wrap uses the on-screen x, the text's own x plus its mask's x when the mask is its
			// parent. Past one bar width left it jumps right by one: with bar 1000, x −1003
			// becomes −3, where its clone was, so the pair looks continuous.
			if (topText.anchoredPosition.x + (topText.transform.parent == _topMask.transform ? _topMask.anchoredPosition.x : 0) < -_barSize) {
				topText.anchoredPosition += Vector2.right * _barSize;
			}
		}

		// Scroll bottom texts
		foreach (var bottomText in _baseBottomTexts) {
			bottomText.anchoredPosition += Vector2.right * _textScrollSpeed * Time.deltaTime;
			// Mirror of the top case: rightward scroll, jumping one bar width left once past
			// +_barSize.
			if (bottomText.anchoredPosition.x + (bottomText.transform.parent == _bottomMask.transform ? _bottomMask.anchoredPosition.x : 0) > _barSize) {
				bottomText.anchoredPosition += Vector2.left * _barSize;
			}
		}

		// Pan camera around player
		_cameraController.transform.position = _cameraController.transform.position.RotatePointAroundPivot(Vector3.zero, Vector3.up * _rotationSpeed * Time.deltaTime);
		_cameraController.transform.LookAt(Vector3.zero);
	}

	void OnResolutionChanged()
	{
		// The first top text's width is used as the bar width for all texts and both masks.
		_barSize = _baseTopTexts[0].rect.size.x;
		foreach (var topText in _baseTopTexts) {
			// Clones are found by Unity's default "(Clone)" suffix, so a base text renamed after
			// Awake makes this lookup fail.
			var rect = topText.transform.Find($"{topText.name}(Clone)").GetComponent<RectTransform>();
			// Horizontal offsets are reset before the clone is moved one bar width right, ahead of
			// the leftward scroll of top texts.
			rect.offsetMin = new Vector2(0, rect.offsetMin.y);
			rect.offsetMax = new Vector2(0, rect.offsetMax.y);
			rect.anchoredPosition = Vector2.right * _barSize;
		}

		foreach (var bottomText in _baseBottomTexts) {
			var rect = bottomText.transform.Find($"{bottomText.name}(Clone)").GetComponent<RectTransform>();
			rect.offsetMin = new Vector2(0, rect.offsetMin.y);
			rect.offsetMax = new Vector2(0, rect.offsetMax.y);
			// Bottom clones sit one bar width left, ahead of the rightward scroll.
			rect.anchoredPosition = Vector2.left * _barSize;
		}
	}

	void OnFadedOut(FadedArgs args)
	{
		_cameraController.enabled = true;
		StageController._controller._hud.gameObject.SetActive(true);
		GameController._controller._inEncore = true;
		StageController._controller.StartStage(0);
		Destroy(gameObject);
	}

	IEnumerator ApplyMessages()
	{
		var firstStr = LocalizationController.LocalizeText(_firstMessage);
		var stageSetGroup = GameController._controller._stageSetGroup;
		firstStr = firstStr.Replace("<difficulty>",
			LocalizationController.LocalizeText(stageSetGroup._stageSet._difficulty._name));
		// <difficulty> becomes the localized difficulty name and <count> the allowed deaths for
		// the group.
		firstStr = firstStr.Replace("<count>", StageHelper.GetAllowedDeaths(stageSetGroup).ToString());
		_floatingText.SetText(firstStr);
		yield return _floatingText.StartCoroutine(_floatingText.FadeRoutine(true));

		var timer = 0f;
		// Each message stays _textDelay seconds, cut short when Confirm or Pause is pressed.
		while (timer < _textDelay) {
			timer += Time.deltaTime;

			if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) ||
				InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any)) {
				timer = _textDelay;
			}

			yield return null;
		}

		yield return _floatingText.StartCoroutine(_floatingText.FadeRoutine(false));
		var secondStr = LocalizationController.LocalizeText(_secondMessage);
		_floatingText.SetText(secondStr);
		yield return _floatingText.StartCoroutine(_floatingText.FadeRoutine(true));

		timer = 0f;
		while (timer < _textDelay) {
			timer += Time.deltaTime;

			if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) ||
			    InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any)) {
				timer = _textDelay;
			}

			yield return null;
		}
		yield return _floatingText.StartCoroutine(_floatingText.FadeRoutine(false));
	}

	void MoveMask(RectTransform mask, Vector2 distance)
	{
		var buffer = distance;

		// Once the mask is past one bar width in its travel direction, the step also pulls it back
		// two bar widths, keeping x near ±_barSize: bar 1000 at x 1001 stepping +2 ends at −997.
		if (mask.anchoredPosition.x > _barSize && distance.x > 0) {
			buffer += Vector2.left * _barSize * 2;
		}

		if (mask.anchoredPosition.x < -_barSize && distance.x < 0) {
			buffer += Vector2.right * _barSize * 2;
		}

		// Children get the opposite shift, wraps included, so their on-screen positions stay fixed
		// and only the mask's visible window moves.
		mask.anchoredPosition += buffer;
		foreach (Transform trans in mask.transform) {
			trans.GetComponent<RectTransform>().anchoredPosition -= buffer;
		}
	}
}
