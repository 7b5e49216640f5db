/*
 * Shows the saved progress of an unfinished run and asks whether to continue it or start over.
 * SetModeAndDifficulty fills the texts from the current mode's run data and chooses which stat
 * panels are visible. SetStats stacks those panels and resizes the box by the change in row count
 * since its last call, so layout state carries over between openings. OnBeforeDisappeared then
 * resumes at the saved stage, resets every run, opens the shuffle menu, or returns to the previous
 * submenu. OnAfterDisappeared destroys the deck icons that SetModeAndDifficulty created.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FileExistsMenu : PopUpMenu
{
	[Header("Stats")]
	public GameObject _commonStats;

	public GameObject _timedStats;

	public GameObject _versusStats;

	public GameObject _shuffleDeckStats;

	public GameObject _shuffleStats;

	[Header("Common Stats")]
	public TextMeshProUGUI _stageName;

	public Image _deathIcon;

	public TextMeshProUGUI _deathCount;

	public TextMeshProUGUI _goldCount;

	public TextMeshProUGUI _silverCount;

	public TextMeshProUGUI _bronzeCount;

	[Header("Timed Stats")]
	public TextMeshProUGUI _timeLeft;

	[Header("Shuffle Stats")]
	public RectTransform _deckTemplate;

	public TextMeshProUGUI _starsCount;

	public TextMeshProUGUI _stagesClearedCount;

	public TextMeshProUGUI _livesCount;

	[Header("Versus Stats")]
	public TextMeshProUGUI _player1Score;

	public TextMeshProUGUI _player2Score;

	[Header("Resources")]
	public Sprite _heartIcon;

	/// <summary>
	/// Holds every panel SetStats may toggle; any panel not passed to a call is hidden.
	/// </summary>
	private List<GameObject> _stats;

	private List<RectTransform> _instantiatedDecks = new List<RectTransform>();

	private Vector2 _statsBasePos;

	private Vector2 _statsSize;

	/// <summary>
	/// Starts at 1, treating the box's initial size as fitting one panel row; SetStats resizes
	/// relative to this count.
	/// </summary>
	private int _statsRowCount;

	private Sprite _skullIcon;

	protected override void Awake()
	{
		base.Awake();
		_stats = new List<GameObject>();
		_stats.Add(_commonStats);
		_stats.Add(_timedStats);
		_stats.Add(_versusStats);
		_stats.Add(_shuffleDeckStats);
		_stats.Add(_shuffleStats);
		_statsRowCount = 1;
		RectTransform commonStatsRect = _commonStats.GetComponent<RectTransform>();
		// The common panel's position and height are the origin and step used to stack panels in
		// SetStats.
		_statsBasePos = commonStatsRect.anchoredPosition;
		_statsSize = commonStatsRect.sizeDelta;
		// The death icon's initial sprite is kept as the skull, because shuffle mode swaps in
		// _heartIcon and other modes must restore the skull.
		_skullIcon = _deathIcon.sprite;
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		if (GameController._controller._gameMode != GameMode.Shuffle)
		{
			int index = GameController._controller._stageSetGroup._index;
			if (confirmed)
			{
				bool encore = false;
				int startingStageIndex = 0;
				IRunData runData = GameModeHelper.GetRunData(index);
				IRunData[] allRunData = GameModeHelper.GetAllRunData();
				switch (base._selectionIndex)
				{
					// Option 0 continues: the encore flag and stage index come from the saved run
					// for this stage set group.
					case 0:
						encore = runData.Encore;
						startingStageIndex = runData.StageIndex;
						break;
					// Option 1 starts over. Every run's data is reset, not only this group's, and
					// the mode starts at stage 0 without encore.
					case 1:
						foreach (IRunData existingRunData in allRunData)
						{
							existingRunData.Reset();
						}
						break;
				}
				((StageSetSubmenu)MainMenu._menu._stageSetSubmenu).StartMode(encore, startingStageIndex);
			}
			else
			{
				MainMenu._menu.SetSubmenu(MainMenu._menu._stageSetSubmenu);
			}
		}
		else if (confirmed)
		{
			// In shuffle mode, option 0 rebuilds the shuffle sets from the saved indices before
			// resuming at the saved stage. Any other confirmed option opens the shuffle menu
			// instead.
			if (base._selectionIndex == 0)
			{
				ShuffleRunData shuffleRunData = GameController._controller.GameData._shuffleRunData;
				GameController._controller._shuffleModeSets = StageHelper.GetStageSetsFromIndex(shuffleRunData.StageSetIndices);
				((StageSetSubmenu)MainMenu._menu._stageSetSubmenu).StartMode(false, shuffleRunData.StageIndex).SetMaterial(MainMenu._menu._shuffleBox);
			}
			else
			{
				MainMenu._menu._shuffleMenu.gameObject.SetActive(true);
			}
		}
		else
		{
			MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		base.gameObject.SetActive(false);
		// Deck icons are destroyed on close so the next opening does not add a second set next to
		// the first.
		_instantiatedDecks.ForEach(delegate(RectTransform o)
		{
			UnityEngine.Object.Destroy(o.gameObject);
		});
		_instantiatedDecks.Clear();
	}

	public void SetModeAndDifficulty()
	{
		IRunData runData = GameModeHelper.GetRunData();
		if (GameController._controller._gameMode != GameMode.Shuffle)
		{
			int index = GameController._controller._stageSetGroup._index;
			if (runData.Encore)
			{
				_stageName.SetText(LocalizationController.LocalizeText(StageHelper.GetFullEncoreName(index, runData.StageIndex)));
			}
			else
			{
				_stageName.SetText(LocalizationController.LocalizeText(StageHelper.GetFullStageName(index, runData.StageIndex)));
			}
			_deathIcon.sprite = _skullIcon;
			_deathIcon.SetNativeSize();
		}
		else
		{
			ShuffleRunData shuffleRunData = (ShuffleRunData)runData;
			_stageName.SetText(LocalizationController.LocalizeText(StageHelper.GetShuffleStageName(shuffleRunData.StageSetIndices, shuffleRunData.StageIndex, shuffleRunData.ClearedStages.Count((bool o) => o))));
			_deathIcon.sprite = _heartIcon;
			_deathIcon.SetNativeSize();
			_starsCount.SetText(shuffleRunData.Stars.ToString());
			// The count shows true entries out of the array length; for example, ClearedStages of
			// [true, false, true] shows 2/3.
			_stagesClearedCount.SetText(shuffleRunData.ClearedStages.Count((bool o) => o) + "/" + shuffleRunData.ClearedStages.Length);
			_livesCount.SetText(shuffleRunData.Lives.ToString());
		}
		_deathCount.SetText(runData.DeathCount.ToString());
		_goldCount.SetText(runData.GoldCount.ToString());
		_silverCount.SetText(runData.SilverCount.ToString());
		_bronzeCount.SetText(runData.BronzeCount.ToString());
		// Each case passes its panels to SetStats in top-to-bottom order. Timed and Shuffle show
		// two panels; Versus and the default case show one.
		switch (GameController._controller._gameMode)
		{
			case GameMode.Timed:
				SetStats(_timedStats, _commonStats);
				_timeLeft.SetText(StringHelper.FormatTime(((TimedRunData)runData).TimeLeft));
				break;
			case GameMode.Shuffle:
			{
				SetStats(_shuffleDeckStats, _shuffleStats);
				ShuffleRunData shuffleData = (ShuffleRunData)runData;
				IEnumerable<StageSet> stageSets = from o in StageHelper._helper._stageSetGroups
					where o != null
					select o._stageSet;
				IEnumerable<StageSet> encoreSets = from o in StageHelper._helper._stageSetGroups
					where o != null
					select o._encoreSet;
				// Regular and encore sets are merged so a saved index can refer to either kind.
				// Union also drops duplicate entries.
				IEnumerable<StageSet> allStageSets = stageSets.Union(encoreSets);
				int[] stageSetIndices = shuffleData.StageSetIndices;
				for (int index = 0; index < stageSetIndices.Length; index++)
				{
					int stageSetIndex = stageSetIndices[index];
					RectTransform deck = UnityEngine.Object.Instantiate(_deckTemplate, _deckTemplate.transform.parent);
					deck.gameObject.SetActive(true);
					// Single throws if no set, or more than one set, has this index.
					deck.transform.GetChild(0).GetComponent<Image>().sprite = allStageSets.Single((StageSet o) => o._index == stageSetIndex)._cardIcon;
					_instantiatedDecks.Add(deck);
				}
				break;
			}
			case GameMode.Versus:
			{
				SetStats(_versusStats);
				// Player two's score is read from the run data fetched for PlayerIndex.Two; player
				// one's comes from runData above.
				IRunData player2RunData = GameModeHelper.GetRunData(PlayerIndex.Two);
				_player1Score.SetText(((VersusRunData)runData).Score.ToString());
				_player2Score.SetText(((VersusRunData)player2RunData).Score.ToString());
				break;
			}
			default:
				SetStats(_commonStats);
				break;
		}
	}

	private void SetStats(params GameObject[] stats)
	{
		foreach (GameObject stat in _stats)
		{
			stat.SetActive(stats.Contains(stat));
		}
		for (int index = 0; index < stats.Length; index++)
		{
			// Panel i sits i panel-heights below the base position; for example, the second of two
			// panels is one height lower.
			stats[index].GetComponent<RectTransform>().anchoredPosition = _statsBasePos - new Vector2(0f, _statsSize.y) * index;
		}
		// growth is the change in rows times the panel height: going from 1 to 2 rows adds one
		// height, and going back removes it. The box grows by that amount while the selection bar
		// and option grid shift down by the same amount, keeping them below the stats.
		Vector2 growth = (stats.Length - _statsRowCount) * new Vector2(0f, _statsSize.y);
		_box.sizeDelta += growth;
		_selectionBar.anchoredPosition -= growth;
		_gridLayoutGroup.GetComponent<RectTransform>().anchoredPosition -= growth;
		// Storing the count makes the next call resize relative to this layout rather than the
		// initial one.
		_statsRowCount = stats.Length;
	}
}
