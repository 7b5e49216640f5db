/*
 * Pop-up shown after a stage is finished. It saves a better time and medal, updates stats and
 * achievements, and animates each newly earned medal tier before revealing the options. OnEnable
 * sizes the box for two or three options, then waits two seconds before running the base enable
 * and AnimateMedals, which keeps the pop-up locked until the animation ends. Both disappear
 * handlers work out from _menuItemCount and the selection whether the main menu was chosen.
 * OnAfterDisappeared also destroys the medal copies made during the animation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GetMedalMenu : PopUpMenu
{
	[Header("UI Elements")]
	public TextMeshProUGUI _header;

	public Image _baseMedal;

	public ParticleSystem _particles;

	public GameObject _nextStageOption;

	[Header("Resources")]
	public Sprite _platinumMedal;

	public Sprite _goldMedal;

	public Sprite _silverMedal;

	public Sprite _bronzeMedal;

	public AudioClip _sfxMedalAppear;

	public AudioClip _sfxMedalSnap;

	public AudioClip _sfxMedalSnapUnshifted;

	/// <summary>
	/// Two extra audio sources let the unshifted snap sound overlap the pitched appear sound.
	/// </summary>
	private AudioSource _medalAudioSource;

	private AudioSource _snapAudioSource;

	private List<CanvasGroup> _canvasGroups = new List<CanvasGroup>();

	private List<Image> _medalCopies = new List<Image>();

	/// <summary>
	/// Box size with all three options, kept so OnEnable can restore it after the next-stage option
	/// has been hidden.
	/// </summary>
	private Vector2 _initBoxSizeDelta;

	protected override void Awake()
	{
		base.Awake();
		_canvasGroups.Add(_selectionBar.gameObject.AddComponent<CanvasGroup>());
		_canvasGroups.Add(_gridLayoutGroup.gameObject.AddComponent<CanvasGroup>());
		_medalAudioSource = base.gameObject.AddComponent<AudioSource>();
		_medalAudioSource.playOnAwake = false;
		_snapAudioSource = base.gameObject.AddComponent<AudioSource>();
		_snapAudioSource.playOnAwake = false;
		_initBoxSizeDelta = _box.sizeDelta;
	}

	protected override void OnEnable()
	{
		// At current stage index 9, the next-stage option is hidden, the box shrinks by that
		// option's height, and the menu has two items; otherwise it has three.
		if (StageController._controller.GetCurrentStageIndex() != 9)
		{
			_nextStageOption.gameObject.SetActive(true);
			_box.sizeDelta = _initBoxSizeDelta;
			_menuItemCount = 3;
		}
		else
		{
			_nextStageOption.gameObject.SetActive(false);
			_box.sizeDelta = _initBoxSizeDelta - Vector2.up * _nextStageOption.GetComponent<RectTransform>().sizeDelta.y;
			_menuItemCount = 2;
		}
		StartCoroutine(DelayedOnEnable());
	}

	private IEnumerator DelayedOnEnable()
	{
		// The base OnEnable runs only after this two-second wait.
		yield return new WaitForSeconds(2f);
		base.OnEnable();
		StartCoroutine(AnimateMedals());
	}

	private IEnumerator AnimateMedals()
	{
		SetLockedState(true);
		bool dataChanged = false;
		RunController runController = Player.GetPlayer()._runController;
		// Flat index into the saved arrays: the medal set's index times stages per world, plus the
		// current stage within that world.
		int stageIndex = GameController._controller._medalSet._index * GameController.STAGES_PER_WORLD + StageController._controller.GetCurrentStageIndex();
		float bestTime = GameController._controller.GameData._stageTimes[stageIndex];
		// A saved time of 0 or less counts as no time yet, so any finish replaces it.
		if (bestTime <= 0f || runController._stageTime < bestTime)
		{
			GameController._controller.GameData._stageTimes[stageIndex] = runController._stageTime;
			dataChanged = true;
		}
		Medal medal = GameController._controller.GameData._stageMedals[stageIndex];
		Medal medalWon = runController.GetMedal();
		// Medal values are subtracted to give the number of tiers gained. For example, a saved
		// value of 1 and a won value of 3 award two medals, shown as values 2 and 3.
		int medalsToAward = (int)(medalWon - medal);
		if (medalsToAward > 0)
		{
			GameController._controller.GameData._stageMedals[stageIndex] = medalWon;
			dataChanged = true;
			string headerText = ((medalsToAward > 1) ? LocalizationController.LocalizeText("<loc>speedrunMode.medalsWon</loc>") : LocalizationController.LocalizeText("<loc>speedrunMode.medalWon</loc>"));
			// The <count> placeholder in the localized text is replaced by the number, wrapped in
			// a color tag.
			_header.text = headerText.Replace("<count>", "<color=#ff7777>" + medalsToAward + "</color>");
		}
		else
		{
			_header.text = LocalizationController.LocalizeText("<loc>speedrunMode.goalReached</loc>");
		}
		if (dataChanged)
		{
			GameController.SaveGameData();
		}
		// The base image shows the previously saved medal, which SetMedalSprite dims if it is
		// None.
		SetMedalSprite(_baseMedal, medal);
		// The options are hidden during the animation and faded back in after the loop.
		_canvasGroups.ForEach(delegate(CanvasGroup o)
		{
			o.alpha = 0f;
		});
		// Achievements are updated from the medal just won, even when no new tier was gained.
		SetAchievements(stageIndex, medalWon);
		yield return new WaitForSeconds(0.75f);
		// i counts up from 1 while medalsToAward counts down, so each pass shows the next tier
		// above the old medal.
		for (int i = 1; medalsToAward > 0; i++, medalsToAward--)
		{
			Image medalCopy = Object.Instantiate(_baseMedal, _baseMedal.transform.parent);
			_medalCopies.Add(medalCopy);
			SetMedalSprite(medalCopy, medal + i);
			Vector2 targetPosition = medalCopy.rectTransform.anchoredPosition;
			Vector3 targetScale = medalCopy.transform.localScale;
			// Each copy starts 100 units higher, 1.5x larger and transparent, then tweens into the
			// base medal's place over 0.5 seconds.
			medalCopy.rectTransform.anchoredPosition += Vector2.up * 100f;
			medalCopy.transform.localScale *= 1.5f;
			medalCopy.color = new Color(1f, 1f, 1f, 0f);
			medalCopy.rectTransform.DOAnchorPos(targetPosition, 0.5f);
			medalCopy.transform.DOScale(targetScale, 0.5f);
			medalCopy.DOFade(1f, 0.5f);
			// Pitch rises 0.25 per tier: over a saved value of 0, the first copy plays at 1.0 and
			// the second at 1.25.
			float pitch = 1f + ((int)medal + i - 1) * 0.25f;
			_medalAudioSource.clip = _sfxMedalAppear;
			_medalAudioSource.pitch = pitch;
			_medalAudioSource.Play();
			_snapAudioSource.clip = _sfxMedalSnapUnshifted;
			_snapAudioSource.Play();
			yield return new WaitForSeconds(0.5f);
			// Once the copy has landed, the box is punched and particles play along with the snap
			// sound at the same pitch.
			_box.DOPunchAnchorPos(Vector3.up * 20f, 0.5f);
			_particles.Play();
			_medalAudioSource.clip = _sfxMedalSnap;
			_medalAudioSource.pitch = pitch;
			_medalAudioSource.Play();
			yield return new WaitForSeconds(0.35f);
		}
		_canvasGroups.ForEach(delegate(CanvasGroup o)
		{
			o.DOFade(1f, 0.5f);
		});
		SetLockedState(false);
	}

	private void SetMedalSprite(Image medalImage, Medal medal)
	{
		switch (medal)
		{
			case Medal.Platinum:
				medalImage.sprite = _platinumMedal;
				break;
			case Medal.Gold:
				medalImage.sprite = _goldMedal;
				break;
			case Medal.Silver:
				medalImage.sprite = _silverMedal;
				break;
			case Medal.Bronze:
				medalImage.sprite = _bronzeMedal;
				break;
		}
		// For None, no sprite is assigned above, so the existing sprite is tinted translucent
		// black.
		if (medal == Medal.None)
		{
			medalImage.color = new Color(0f, 0f, 0f, 0.5f);
		}
		else
		{
			medalImage.color = Color.white;
		}
	}

	private void SetAchievements(int stageIndex, Medal medalWon)
	{
		int worldIndex = stageIndex / GameController.STAGES_PER_WORLD;
		// Example: if STAGES_PER_WORLD were 10, stage 23 would give world index 2 and the stat
		// W3GoldMedals.
		IntStatId intStatId = (IntStatId)System.Enum.Parse(typeof(IntStatId), "W" + (worldIndex + 1) + "GoldMedals");
		// Counts medals of Gold or above in this world's 10 slots; the stat name is built as
		// "W" + world number + "GoldMedals", and Enum.Parse throws if no such value exists.
		int statValue = GameController._controller.GameData._stageMedals.Skip(worldIndex * GameController.STAGES_PER_WORLD).Take(GameController.STAGES_PER_WORLD).Count((Medal o) => o >= Medal.Gold);
		AchievementController._controller.SetIntStat(intStatId, statValue, true);
		if (medalWon == Medal.Platinum)
		{
			// A platinum won with antigravity also unlocks a separate achievement; the plain
			// platinum achievement is unlocked either way.
			if (Player.GetPlayer()._usedAntigravity)
			{
				AchievementController._controller.UnlockAchievement(AchievementId.ACH_CHEESED_PLATINUM);
			}
			AchievementController._controller.UnlockAchievement(AchievementId.ACH_PLATINUM);
		}
		// These platinum stats count over slices of the medal array: the regular stages, the next
		// 30 slots after them, every slot after them, and every slot from index 140 on.
		AchievementController._controller.SetIntStat(IntStatId.PlatinumMedals, GameController._controller.GameData._stageMedals.Take(GameController.REGULAR_STAGE_COUNT).Count((Medal o) => o == Medal.Platinum), true);
		AchievementController._controller.SetIntStat(IntStatId.DLCPlatinumMedals, GameController._controller.GameData._stageMedals.Skip(GameController.REGULAR_STAGE_COUNT).Take(30).Count((Medal o) => o == Medal.Platinum), true);
		AchievementController._controller.SetIntStat(IntStatId.ExtraPlatinumMedals, GameController._controller.GameData._stageMedals.Skip(GameController.REGULAR_STAGE_COUNT).Count((Medal o) => o == Medal.Platinum), true);
		AchievementController._controller.SetIntStat(IntStatId.DeluxePlatinumMedals, GameController._controller.GameData._stageMedals.Skip(140).Count((Medal o) => o == Medal.Platinum), true);
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		// The main menu is the last option: index 1 when there are two items, and index 2 when
		// there are three.
		bool mainMenuChosen = (_menuItemCount == 2 && base._selectionIndex == 1) || (_menuItemCount == 3 && base._selectionIndex == 2);
		if (!confirmed || mainMenuChosen)
		{
			Player.GetPlayer()._actUponFadeOut = false;
			FadeController._controller.FadeOut("Main Menu");
		}
		else
		{
			// With three items, option 1 sets the next-stage flag and advances the cached world
			// selection, capped at 9. Option 0 fades out without a scene name.
			if (base._selectionIndex == 1)
			{
				Player.GetPlayer()._goToNextStage = true;
				if (WorldMenu._cachedSelectionIndex < 9)
				{
					WorldMenu._cachedSelectionIndex++;
				}
			}
			FadeController._controller.FadeOut();
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		bool mainMenuChosen = (_menuItemCount == 2 && base._selectionIndex == 1) || (_menuItemCount == 3 && base._selectionIndex == 2);
		if (confirmed && !mainMenuChosen)
		{
			// The cursor is locked again only when gameplay continues, not when going back to the
			// main menu by the option or by cancelling.
			Cursor.lockState = CursorLockMode.Locked;
		}
		// The copies are destroyed so that the next showing starts with only the base medal.
		_medalCopies.ForEach(delegate(Image o)
		{
			Object.Destroy(o.gameObject);
		});
		_medalCopies.Clear();
		base.gameObject.SetActive(false);
	}
}
