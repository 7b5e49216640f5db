/*
 * Runs the end-of-run results screen. Awake picks a stats box and a page count from the game mode,
 * fills in the stats, records clear flags and achievements, saves, and dresses the scene for a win
 * or a loss. Start then runs a timed intro: it shows the headline, stacks it over the stats box,
 * and fades in each row pair of stats. Update waits on _canProgress, which each coroutine clears
 * while it animates and sets again when input should be accepted. Each Confirm or Pause press
 * scrolls to the next page, and the press on the last page also pans the camera and fades in a
 * final message. One more press then fades out to another scene.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Results : MonoBehaviour
{
	[Header("Resources")]
	public World _regularWorld;
	public Sprite _clockIcon;
	public Sprite _hourglassIcon;
	public Sprite _heartIcon;
	public AudioClip _music;
	public AudioClip _sfxConfirm;

	[Header("UI Elements")]
	public RectTransform[] _pages;
	public TextAniBase _congratulations;
	public TextAniBase _gameOver;
	public DefaultResultsStatsBox _defaultStatsBox;
	public VersusResultsStatsBox _versusStatsBox;
	public ShuffleResultsStatsBox _shuffleStatsBox;
	public TMPro.TextMeshProUGUI _finalMessage;
	public UnityEngine.UI.Image[] _nineslices;
	public CocoAnimation _coco;

	[Header("Particles")]
	public GameObject _confetti;
	public GameObject _fireworksSpawner;

	[Header("Settings")]
	public float _initDelay = 1f;
	public float _congratulationsDuration = 2f;
	public float _statsAppearDelay = 0.25f;
	public float _alignSpeed = 1f;
	public float _padding = 100f;
	public float _progressDuration = 1f;
	public float _cameraPanDuration = 5f;

	/// <summary>
	/// Set in Awake to one of the three serialized boxes, chosen by game mode.
	/// </summary>
	private ResultsStatsBox _statsBox;
	private IRunData _runData;
	private TextAniBase _textToAnimate;
	private float _canvasHeight;
	/// <summary>
	/// Counts the pages already scrolled past, from 0 up to _pagesToShow. Reaching _pagesToShow
	/// means the final message stage has begun.
	/// </summary>
	private int _page;
	private int _pagesToShow;
	private bool _canProgress;
	/// <summary>
	/// Holds markup with ALPHA placeholders that Update rewrites into _finalMessage each frame. It
	/// stays null until PanCamera sets it.
	/// </summary>
	private string _finalMessageContent;
	private float _finalMessageAlpha;
	private bool _runWasSuccessful;
	private bool _clearedChampionEncore;
	private AudioSource _audioSource;
	private AudioSource _voiceSource;

	private void Awake()
	{
		// Versus shows only the first page and the other modes show all of them. Demo builds cut
		// this back to one below.
		switch(GameController._controller._gameMode)
		{
			case GameMode.Shuffle:
				_statsBox = _shuffleStatsBox;
				_pagesToShow = _pages.Length;
				break;
			case GameMode.Versus:
				_statsBox = _versusStatsBox;
				_pagesToShow = 1;
				break;
			default:
				_statsBox = _defaultStatsBox;
				_pagesToShow = _pages.Length;
				break;
		}

		if(DemoController.Enabled)
		{
			_pagesToShow = 1;
		}

		// Every stats row starts invisible. Start fetches these CanvasGroups to fade each row in.
		foreach(Transform child in _statsBox._leftHandValues)
			child.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
		foreach(Transform child in _statsBox._rightHandValues)
			child.gameObject.AddComponent<CanvasGroup>().alpha = 0f;

		// Setup reads run data on its own, so it has to run before NullifyRunData below.
		_statsBox.Setup();

		_runData = GameModeHelper.GetRunData(PlayerIndex.Any);
		// An encore run counts as successful even when Cleared is false.
		_runWasSuccessful = _runData.Cleared || _runData.Encore;
		CocoArt cocoArt = null;

		if(GameController._controller._gameMode == GameMode.Shuffle)
		{
			cocoArt = StageHelper._helper._stageSetGroups[0]._cocoArt;
		}
		else
		{
			cocoArt = GameController._controller._stageSetGroup._cocoArt;
		}

		if(!_runWasSuccessful)
		{
			_textToAnimate = _gameOver;

			//Re-skin the stats box for a try again
			RemoveFestivities();
			_coco.SetImage(cocoArt._cocoLose);
		}
		else
		{
			_textToAnimate = _congratulations;

			_coco.SetImage(cocoArt._cocoWin);
		}

		AudioSource audioSource = MusicController.GetAudioSource();
		audioSource.clip = _music;
		audioSource.Play();
		MusicController.SetVolume(1f);

		_audioSource = gameObject.AddComponent<AudioSource>();
		_audioSource.playOnAwake = false;
		_voiceSource = gameObject.AddComponent<AudioSource>();
		_voiceSource.playOnAwake = false;

		MainMenu._clearCache = true;

		if(GameController._controller._gameMode != GameMode.Versus)
		{
			GetComponentInChildren<HighscoreTable>().Init();
		}

		if(GameController._controller._gameMode != GameMode.Shuffle)
		{
			//Set cleared flags
			if(_runWasSuccessful)
			{
				GameController._controller.GameData._clearedStageSet[GameController._controller._stageSetGroup._index] = true;
			}

			if(_runData.Cleared)
			{
				// The achievement id is built from the stage set name. For example, a cleared
				// encore Expert run parses "ACH_CLEAR_EXPERT_ENCORE". An index with no case leaves
				// the name empty, and nothing is unlocked.
				string stageSetNameForAchievement = string.Empty;
				switch(GameController._controller._stageSetGroup._index)
				{
					case (int)StageSetGroupId.Novice:
						stageSetNameForAchievement = "NOVICE";
						break;
					case (int)StageSetGroupId.Intermediate:
						stageSetNameForAchievement = "INTERMEDIATE";
						break;
					case (int)StageSetGroupId.Expert:
						stageSetNameForAchievement = "EXPERT";
						break;
					case (int)StageSetGroupId.Champion:
						stageSetNameForAchievement = "CHAMPION";
						break;
					case (int)StageSetGroupId.SecretSpy:
						stageSetNameForAchievement = "SECRET_SPY";
						break;
					case (int)StageSetGroupId.DeepSea:
						stageSetNameForAchievement = "DEEP_SEA";
						break;
					case (int)StageSetGroupId.CherrySky:
						stageSetNameForAchievement = "CHERRY_SKY";
						break;
					case (int)StageSetGroupId.SunflowerFields:
						stageSetNameForAchievement = "SUNFLOWER_FIELDS";
						break;
				}
				if(_runData.Encore && !string.IsNullOrEmpty(stageSetNameForAchievement))
				{
					stageSetNameForAchievement += "_ENCORE";
				}
				if(!string.IsNullOrEmpty(stageSetNameForAchievement))
				{
					AchievementId achievementId = (AchievementId)Enum.Parse(typeof(AchievementId), "ACH_CLEAR_" + stageSetNameForAchievement);
					AchievementController._controller.UnlockAchievement(achievementId);
				}
			}

			int index = 3; //One of those dirty hardcoded indices
			if(GameController._controller._stageSetGroup._index == index && _runData.Encore && _runData.Cleared)
			{
				_clearedChampionEncore = true;
			}
		}

		// Every run data read in this method happens above. Later methods use the _runData field
		// captured earlier.
		GameModeHelper.NullifyRunData();
		GameController.SaveGameData();

		//Destroy unused pages
		for(int i = 0; i < _pages.Length; i++)
		{
			if(i < _pagesToShow)
				continue;

			// Pages past _pagesToShow are destroyed. The resize below trims the array so that
			// Progress and OnResolutionChanged only move surviving pages.
			Destroy(_pages[i].gameObject);
		}
		//Resize the array to avoid issues during setup
		Array.Resize(ref _pages, _pagesToShow);

		_coco.MoveOffscreen(true);
		_coco.MoveOnscreen(false);

		//Show world for results screen
		WorldAssets world = GameController._controller.AlpineAssets;

		//Show world for results screen, if unsuccessful
		if(!_runWasSuccessful)
		{
			RenderSettings.skybox = world._sky;
		}

		// Alpine decorations are used in both outcomes. Only the Clouds object is left out on
		// success, where the moon's sky and Stars take over.
		foreach(GameObject decoration in world._decorations)
		{
			//Only show clouds on game over
			if(decoration.name == "Clouds" && _runWasSuccessful)
			{
				continue;
			}

			Instantiate(decoration);
		}

		if(_runWasSuccessful)
		{
			//Show moon for results screen, if successful
			WorldAssets moon = GameController._controller.MoonAssets;

			RenderSettings.skybox = moon._sky;
			Instantiate(moon._decorations.First(o => o.name == "Stars"));
		}
	}

	private void OnEnable()
	{
		ScreenResolutionChangeDetector._detector.OnResolutionChanged += OnResolutionChanged;
	}

	private void OnDisable()
	{
		ScreenResolutionChangeDetector._detector.OnResolutionChanged -= OnResolutionChanged;
	}

	/// <summary>
	/// The intro sequence, with every wait in real time.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		// This first layout pass sets _canvasHeight and stacks the pages, which Progress needs
		// before any input arrives.
		OnResolutionChanged();

		StartCoroutine(PlayVoicesRoutine());

		yield return new WaitForSecondsRealtime(_initDelay);

		_textToAnimate.gameObject.SetActive(true);
		_textToAnimate.AnimateText();

		yield return new WaitForSecondsRealtime(_congratulationsDuration);

		RectTransform statsBoxRect = _statsBox.GetComponent<RectTransform>();
		RectTransform congratulationsRect = _textToAnimate.GetComponent<RectTransform>();

		// Stacks the headline above the stats box with _padding between them, centred on the
		// anchor. With heights 200 and 600 and padding 100, totalHeight is 900. The headline moves
		// to +350 (bottom edge at 250) and the box to -150 (top edge at 150), leaving the 100 gap.
		float totalHeight = congratulationsRect.sizeDelta.y + statsBoxRect.sizeDelta.y + _padding;
		Vector2 targetCongratulationsPos = Vector2.up * (totalHeight / 2f - congratulationsRect.sizeDelta.y / 2f);
		Vector2 targetStatsBoxPos = Vector2.down * (totalHeight / 2f - statsBoxRect.sizeDelta.y / 2f);

		congratulationsRect.DOAnchorPos(targetCongratulationsPos, _alignSpeed);
		statsBoxRect.DOAnchorPos(targetStatsBoxPos, _alignSpeed);
		_statsBox.GetComponent<CanvasGroup>().DOFade(1f, _alignSpeed);

		yield return new WaitForSecondsRealtime(_alignSpeed);

		// Rows are paired by child index, and only the first min(left, right) pairs animate. Each
		// row is remembered at its laid-out position, pushed 100 units outward, then tweened back
		// while fading in, one pair every _statsAppearDelay seconds.
		for(int i = 0; i < Mathf.Min(_statsBox._leftHandValues.childCount, _statsBox._rightHandValues.childCount); i++)
		{
			RectTransform leftRect = _statsBox._leftHandValues.GetChild(i).GetComponent<RectTransform>();
			Vector2 targetPositionLeft = leftRect.anchoredPosition;
			leftRect.anchoredPosition += Vector2.left * 100f;
			leftRect.DOAnchorPos(targetPositionLeft, _alignSpeed);
			leftRect.GetComponent<CanvasGroup>().DOFade(1f, _alignSpeed);

			RectTransform rightRect = _statsBox._rightHandValues.GetChild(i).GetComponent<RectTransform>();
			Vector2 targetPositionRight = rightRect.anchoredPosition;
			rightRect.anchoredPosition += Vector2.right * 100f;
			rightRect.DOAnchorPos(targetPositionRight, _alignSpeed);
			rightRect.GetComponent<CanvasGroup>().DOFade(1f, _alignSpeed);

			yield return new WaitForSecondsRealtime(_statsAppearDelay);
		}
		// Input is accepted only once every row pair has started appearing.
		_canProgress = true;
	}

	/// <summary>
	/// Plays one voice line and ducks the music to half volume for the clip's length. Unlike the
	/// intro, it waits in scaled time.
	/// </summary>
	private IEnumerator PlayVoicesRoutine()
	{
		if(!GameController._controller.GameSettings._audioVisualSettings._playVoices)
		{
			yield break;
		}

		yield return new WaitForSeconds(1f);

		MusicController.SetVolume(0.5f);

		if(_runWasSuccessful)
		{
			_voiceSource.clip = VoiceController._controller.GetCongratulationsSound();
		}
		else
		{
			_voiceSource.clip = VoiceController._controller.GetGameOverSound();

			// The short-circuit means the cast is reached only in Shuffle mode. A shuffle run with
			// no cleared stage at all gets a different clip.
			if(GameController._controller._gameMode == GameMode.Shuffle && !((ShuffleRunData)_runData).ClearedStages.Any(o => o))
			{
				//FAILED shuffle run
				_voiceSource.clip =  LocalizationController._currentLocalization._voiceSfx._sfxBadCard;
			}
		}
		_voiceSource.Play();

		yield return new WaitForSeconds(_voiceSource.clip.length);

		MusicController.SetVolume(1f);
	}

	private void Update()
	{
		//If we can't progress, do nothing
		if(!_canProgress)
		{
			return;
		}

		if(InputController.GetKeyPressed(InputKeyType.Confirm) ||
		   InputController.GetKeyPressed(InputKeyType.Pause))
		{
			// While pages remain, each press scrolls one page, and the press on the last page also
			// starts the camera pan. Once _page reaches _pagesToShow, PanCamera reopens input and
			// the next press leaves the scene.
			if(_page < _pagesToShow)
			{
				StartCoroutine(Progress());

				if(_coco.IsOnscreen)
				{
					_coco.MoveOffscreen();
				}

				if(_page == _pagesToShow - 1)
				{
					StartCoroutine(PanCamera());
				}
			}
			else
			{
				// Cleared so that later frames don't call FadeOut again.
				_canProgress = false;

				string fadeToWhere = string.Empty;

				if(_clearedChampionEncore)
				{
					fadeToWhere = "Ending";
				}
				else
				{
					fadeToWhere = DemoController.Enabled ? "Demo End" : "Main Menu";
				}

				FadeController._controller.FadeOut(fadeToWhere);
			}
		}

		//Ability to change alpha of final message
		if(!string.IsNullOrEmpty(_finalMessageContent))
		{
			// ALPHA becomes a two-digit hex byte. An alpha of 0.5 gives (int)127.5 = 127, which is
			// "7f". An alpha of 0.03 gives 7, which is "7", padded to "07" to fill the two-digit
			// slot after the colour.
			string alpha = Convert.ToString((int)(_finalMessageAlpha * 255f), 16);
			if(alpha.Length == 1)
			{
				alpha = '0' + alpha;
			}

			_finalMessage.text = _finalMessageContent.Replace("ALPHA", alpha);
		}
	}

	/// <summary>
	/// Turns the win-styled screen into a loss screen. It removes the particles, takes the fog from
	/// _regularWorld, whitens the panels and hides the highscore entry's image by setting its alpha
	/// to zero.
	/// </summary>
	private void RemoveFestivities()
	{
		//Destroy confetti
		Destroy(_confetti);

		//Destroy fireworks
		Destroy(_fireworksSpawner);

		//Whitewash the sky
		RenderSettings.fogColor = _regularWorld._fog;
		RenderSettings.fogDensity = _regularWorld._fogDensity;

		//Re-skin the stats box for a try again.
		_statsBox._message.text = LocalizationController.LocalizeText("<loc>results.tryAgain</loc>");

		//Whitewash nineslices
		foreach(UnityEngine.UI.Image image in _nineslices)
			image.color = Color.white;

		//Hide highscore image
		GetComponentInChildren<HighscoreEntry>().GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
	}

	/// <summary>
	/// Scrolls every page down by one canvas height over _progressDuration. Page i sits (_page - i)
	/// screen heights below centre, so as progress goes from 0 to 1, the page above slides into
	/// view. On _page 0, page 1 moves from one height above centre to centre while page 0 leaves
	/// downward.
	/// </summary>
	private IEnumerator Progress()
	{
		_canProgress = false;
		_audioSource.clip = _sfxConfirm;
		_audioSource.Play();

		float timer = 0f;
		//Pan upwards over the course of the progress duration
		while(timer < _progressDuration)
		{
			// Clamping the timer makes the last frame land exactly at progress 1.
			timer = Mathf.Min(timer + Time.unscaledDeltaTime, _progressDuration);
			float progress = timer / _progressDuration;
			for(int i = 0; i < _pages.Length; i++)
			{
				_pages[i].transform.position = new Vector3(Screen.width / 2, Screen.height / 2) + (Vector3.down * Mathf.Lerp(_page - i, _page - i + 1, progress) * _canvasHeight);
			}
			yield return null;
		}

		_page++;
		// After the last page, _canProgress stays false. PanCamera sets it again once the final
		// message is fully shown.
		if(_page < _pagesToShow)
		{
			_canProgress = true;
		}
		//Otherwise, advance back to main menu
	}

	private IEnumerator PanCamera()
	{
		//Pan the camera up towards the tree.
		Camera camera = Camera.main;
		// Tilts the camera by -80 degrees about its local X axis, relative to its current
		// rotation.
		camera.transform.DORotateQuaternion(camera.transform.rotation * Quaternion.Euler(-80f, 0f, 0f), _cameraPanDuration);
		Destroy(camera.GetComponent<RotateMenu>());

		//Detach confetti, so all the confetti still in the air remains after it's complete.
		if(_confetti)
		{
			_confetti.transform.SetParent(null);
		}

		yield return new WaitForSecondsRealtime(_cameraPanDuration);

		//Show final message
		_finalMessageContent = BuildFinalMessage();
		// DOFade shows the untagged text first. The parts wrapped in ALPHA tags wait for the loop
		// below.
		_finalMessage.DOFade(1f, _alignSpeed);

		if(GameController._controller.GameSettings._audioVisualSettings._playVoices)
		{
			_voiceSource.clip = VoiceController._controller.GetThanksSound();
			_voiceSource.Play();
		}

		yield return new WaitForSecondsRealtime(1f);

		//Fade in the rest of the final message
		while(_finalMessageAlpha < 1f)
		{
			// Ramps from 0 to 1 over about one second of real time. Update turns each value into
			// the ALPHA hex.
			_finalMessageAlpha = Mathf.Min(1f, _finalMessageAlpha + Time.unscaledDeltaTime);
			yield return null;
		}

		_canProgress = true;
	}

	/// <summary>
	/// Builds the thanks line, then a second line chosen by the champion encore flag, then an
	/// optional hint that fades in through ALPHA. Skipped runs get a hint. Otherwise, cleared
	/// non-encore runs in a mode that has an encore get one showing the allowed death count.
	/// </summary>
	private string BuildFinalMessage()
	{
		if(DemoController.Enabled)
		{
			return "Thanks for playing!\n\n<alpha=#ALPHA>Follow <color=#0055ffALPHA>@ExampleStudioNews</color><alpha=#ALPHA> on Twitter for more on Paperball!";
		}
		//#0055ff is the same as qualifiedBlue in HighscoreEntry.cs, which is hardcoded for the Stage Clear screen. Keeping it in sync is a good idea!
		string message = LocalizationController.LocalizeText("<loc>results.thanks</loc>");
		if(_clearedChampionEncore)
		{
			message += '\n' + LocalizationController.LocalizeText("<loc>results.masterPlayer</loc>");
		}
		else
		{
			message += '\n' + LocalizationController.LocalizeText("<loc>results.seeYou</loc>");
		}

		if(_runData.Skipped)
		{
			message += "\n\n<alpha=#ALPHA>" + LocalizationController.LocalizeText("<loc>results.tryWithoutSkipping</loc>");
		}
		else if(_runData.Cleared && !_runData.Encore && GameModeHelper.ModeHasEncore())
		{
			//If champion mode and encore mode exists, prompt to play for encore mode
			message += "\n\n<alpha=#ALPHA>" + LocalizationController.LocalizeText("<loc>results.tryForEncore</loc>").Replace("<count>", StageHelper.GetAllowedDeaths(GameController._controller._stageSetGroup).ToString());
		}

		return message;
	}

	/// <summary>
	/// Places the pages for the current _page with no animation, using the new screen height. Start
	/// also calls it once.
	/// </summary>
	private void OnResolutionChanged()
	{
		_canvasHeight = Screen.height;
		for(int i = 0; i < _pages.Length; i++)
		{
			_pages[i].transform.position = new Vector3(Screen.width / 2, Screen.height / 2) + (Vector3.down * (_page - i) * _canvasHeight);
		}
	}
}
