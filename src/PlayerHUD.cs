/*
 * Per-player in-game overlay that holds the texts, icons and stats panels one player sees. Awake
 * records the initial icon transforms that ResetValues restores, and it picks the single-player or
 * split-screen stats bar. SetTargetTime and FlipUI run restartable half-second flip animations
 * that make their change at the midpoint. Punch and the skip-icon methods run short DOTween
 * effects. While enabled, the component listens for the fade-out event so it can hide the warp
 * message.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHUD : MonoBehaviour
{
	[HideInInspector]
	public PlayerHUDMainStatsBar _statsBar;

	[Header("Main")]
	public TextAniBase _readyText;

	public TextAniBase _goText;

	public TextAniBase _goalText;

	public TextAniBase _falloutText;

	public TextAniBase _timeOverText;

	public TextAniBase _outOfLivesText;

	public TextAniBase _skipText;

	public TextMeshProUGUI _timeInfoText;

	public FloatingText _warpMessage;

	[Header("Stats")]
	public PlayerHUDMainStatsBar _statsBarSingleplayer;

	public PlayerHUDMainStatsBar _statsBarMultiplayer;

	public RectTransform _statsBarSpecial;

	public RectTransform _main;

	public RectTransform _medals;

	public Image _deathCountIcon;

	public TextMeshProUGUI _deathCount;

	public Image _targetTimeIcon;

	public TextMeshProUGUI _targetTime;

	public Image _bestTimeIcon;

	public TextMeshProUGUI _bestTime;

	public Image _specialIcon;

	public TextMeshProUGUI _specialText;

	[Header("Misc")]
	public RectTransform _misc;

	public Image _minimapBg;

	public TextMeshProUGUI _speedometer;

	public Image _skipIcon;

	[Header("Gold")]
	public Image _goldCountIcon;

	public TextMeshProUGUI _goldCount;

	[Header("Silver")]
	public Image _silverCountIcon;

	public TextMeshProUGUI _silverCount;

	[Header("Bronze")]
	public Image _bronzeCountIcon;

	public TextMeshProUGUI _bronzeCount;

	[Header("Score")]
	public Image _scoreIcon;

	public TextMeshProUGUI _score;

	[Header("Medal Won")]
	public RectTransform _medalWon;

	public Image _medalWonIcon;

	public TextMeshProUGUI _medalWonText;

	[Header("Score Won")]
	public RectTransform _scoreWon;

	public Image _scoreWonIcon;

	public TextMeshProUGUI _scoreWonText;

	[Header("Stars Won")]
	public GridLayoutGroup _starsWon;

	private Vector3 _targetTimeInitScale;

	private Vector3 _medalWonIconInitPos;

	private Vector3 _medalWonIconInitScale;

	private Vector3 _scoreWonIconInitPos;

	private Vector3 _scoreWonIconInitScale;

	private Dictionary<RectTransform, Tweener> _tweeners = new Dictionary<RectTransform, Tweener>();

	private Coroutine _setTargetRoutine;

	private Coroutine _flipUIRoutine;

	private void Awake()
	{
		// These captured values are what ResetValues puts back after the medal and score
		// animations move the icons.
		_targetTimeInitScale = _targetTimeIcon.rectTransform.localScale;
		_medalWonIconInitPos = _medalWonIcon.rectTransform.anchoredPosition;
		_medalWonIconInitScale = _medalWonIcon.rectTransform.localScale;
		_scoreWonIconInitPos = _scoreWonIcon.rectTransform.anchoredPosition;
		_scoreWonIconInitScale = _scoreWonIcon.rectTransform.localScale;
		// Only the chosen stats bar stays active; _statsBar then points to it for
		// ActivateStatsBar.
		if (GameModeHelper.IsSplitScreenMode())
		{
			_statsBar = _statsBarMultiplayer;
			_statsBarSingleplayer.gameObject.SetActive(false);
			return;
		}
		_statsBar = _statsBarSingleplayer;
		_statsBarMultiplayer.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable keeps the fade controller from
		// calling a disabled HUD.
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	private void OnDisable()
	{
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	public void ResetValues()
	{
		_medalWonIcon.rectTransform.anchoredPosition = _medalWonIconInitPos;
		_medalWonIcon.rectTransform.localScale = _medalWonIconInitScale;
		_medalWonText.alpha = 1f;
		_scoreWonIcon.rectTransform.anchoredPosition = _scoreWonIconInitPos;
		_scoreWonIcon.rectTransform.localScale = _scoreWonIconInitScale;
		_scoreWonText.alpha = 1f;
		FlipUI(false);
	}

	public void ActivateStatsBar(bool activate)
	{
		_statsBar.gameObject.SetActive(activate);
		// The special stats bar is only switched in Timed and Shuffle modes; in other modes it is
		// left as it is.
		if (GameController._controller._gameMode == GameMode.Timed || GameController._controller._gameMode == GameMode.Shuffle)
		{
			_statsBarSpecial.gameObject.SetActive(activate);
		}
	}

	public void SetTargetTime(Medal medal, float targetTime)
	{
		// Stopping the previous routine keeps two flips from fighting over the icon scale.
		if (_setTargetRoutine != null)
		{
			StopCoroutine(_setTargetRoutine);
		}
		_setTargetRoutine = StartCoroutine(SetTargetTimeRoutine(medal, targetTime));
	}

	public void SetBestTime(float time)
	{
		// A best time of 0 counts as none and hides the icon.
		if (time != 0f)
		{
			_bestTimeIcon.gameObject.SetActive(true);
			_bestTime.text = StringHelper.FormatTime(time);
		}
		else
		{
			_bestTimeIcon.gameObject.SetActive(false);
		}
	}

	private IEnumerator SetTargetTimeRoutine(Medal medal, float targetTime)
	{
		// The medal sprites come from the parent HUD.
		HUD hud = GetComponentInParent<HUD>();
		float duration = 0.5f;
		bool changedTime = false;
		float timer = 0f;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			// The Y scale is PingPong(1 − 2t/d, 1): 1 at the start, 0 halfway and back to 1 at the
			// end, so the icon folds shut and reopens.
			float scale = Mathf.PingPong(1f - timer / duration * 2f, 1f);
			_targetTimeIcon.rectTransform.localScale = Vector3.Scale(_targetTimeInitScale, new Vector3(1f, scale, 1f));
			// The text and sprite change once, while the icon is nearly flat, which hides the
			// swap.
			if (timer > duration * 0.5 && !changedTime)
			{
				changedTime = true;
				if (targetTime != 0f)
				{
					_targetTime.text = StringHelper.FormatTime(targetTime);
				}
				else
				{
					_targetTime.text = string.Empty;
				}
				_targetTimeIcon.color = Color.white;
				switch (medal)
				{
				case Medal.Platinum:
					// A platinum target shows the gold icon unless platinum times are enabled in
					// the save data.
					_targetTimeIcon.sprite = (GameController._controller.GameData._showPlatinumTimes ? hud._platinumIcon : hud._goldIcon);
					break;
				case Medal.Gold:
					_targetTimeIcon.sprite = hud._goldIcon;
					break;
				case Medal.Silver:
					_targetTimeIcon.sprite = hud._silverIcon;
					break;
				case Medal.Bronze:
					_targetTimeIcon.sprite = hud._bronzeIcon;
					break;
				case Medal.None:
					// With no medal, the icon is made fully transparent and its text was already
					// cleared above when the time is 0.
					_targetTimeIcon.sprite = null;
					_targetTimeIcon.color = Color.clear;
					break;
				}
			}
			yield return null;
		}
	}

	public void FlipUI(bool showMedals)
	{
		// A newer flip cancels an unfinished one, and the new flip always starts from the fully
		// open scale.
		if (_flipUIRoutine != null)
		{
			StopCoroutine(_flipUIRoutine);
		}
		_flipUIRoutine = StartCoroutine(FlipUIRoutine(showMedals));
	}

	private IEnumerator FlipUIRoutine(bool showMedals)
	{
		float duration = 0.5f;
		bool changedUI = false;
		RectTransform oldUI;
		RectTransform newUI;
		if (!showMedals)
		{
			oldUI = _medals;
			newUI = _main;
		}
		else
		{
			oldUI = _main;
			newUI = _medals;
		}
		float timer = 0f;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float scale = Mathf.PingPong(1f - timer / duration * 2f, 1f);
			// Both panels use the same folding scale, fixed at half size. At the midpoint the old
			// panel is hidden and the new one shown, so each panel ends at scale 0.5.
			Vector3 newScale = new Vector3(1f, scale, 1f) * 0.5f;
			oldUI.localScale = newScale;
			newUI.localScale = newScale;
			if (timer > duration * 0.5 && !changedUI)
			{
				changedUI = true;
				oldUI.gameObject.SetActive(false);
				newUI.gameObject.SetActive(true);
			}
			yield return null;
		}
	}

	public void Punch(RectTransform rectTrans)
	{
		// Any running punch on the same transform is killed first, so repeated punches do not
		// stack offsets.
		if (_tweeners.ContainsKey(rectTrans))
		{
			_tweeners[rectTrans].Kill();
		}
		_tweeners[rectTrans] = rectTrans.DOPunchAnchorPos(Vector2.up * 20f, 0.5f, 10, 1f, false);
	}

	public void ShowSkipIcon()
	{
		// The skip icon is reset to 0.375 scale and full opacity, which undoes the grow and fade
		// that RemoveSkipIcon leaves behind.
		_skipIcon.transform.localScale = Vector3.one * 0.375f;
		_skipIcon.color = Color.white;
		_skipIcon.GetComponent<PulsateUI>().PulsateOnEnable();
	}

	public void RemoveSkipIcon()
	{
		_skipIcon.rectTransform.DOScale(Vector3.one * 0.5f, 0.5f);
		_skipIcon.DOFade(0f, 0.5f);
		_skipIcon.GetComponent<PulsateUI>().StopPulsating();
	}

	private void OnFadedOut(FadedArgs args)
	{
		// The whole parent of the warp message is hidden when a fade-out finishes.
		_warpMessage.transform.parent.gameObject.SetActive(false);
	}
}
