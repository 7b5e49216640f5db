/*
 * Builds the shuffle-mode popup, which has a two-item main list (deck settings, start) and a grid
 * of stage-set decks the player can include or drop. Start clones one deck entry per unlocked main
 * set and per unlocked encore set. OnBeforeDisappeared swaps the menu between list mode and deck
 * mode by exchanging the selection bar, the grid, the item count and the column count, and caches
 * each mode's selection index so returning restores it. Starting runs a coroutine that stores the
 * chosen sets and a new run record in GameController, flips the chosen decks, then confirms and
 * starts the stage-set submenu.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShuffleMenu : PopUpMenu
{
    public ShuffleDeckEntry _templateDeck;
    public TMPro.TextMeshProUGUI _stagesDescription;
    public RectTransform _deckSelectionBar;
    public GridLayoutGroup _deckLayoutGroup;

    /// <summary>
    /// Captured in Awake so the base selection bar and grid can be restored after deck mode has
    /// replaced them.
    /// </summary>
    private RectTransform _originalSelectionBar;
    private GridLayoutGroup _originalLayoutGroup;
    private int _cachedSelectionIndex;
    private int _cachedDeckSelectionIndex;

    /// <summary>
    /// Total stages across decks in the master deck; kept current by UpdateDescription and used as
    /// both the run's life count and the start check.
    /// </summary>
    private int _stageCount;
    private Tweener _tweener;
    /// <summary>
    /// Set just before the closing Confirm so OnBeforeDisappeared lets the menu close instead of
    /// treating it as another menu action.
    /// </summary>
    private bool _startedGame;

    protected override void Awake()
    {
        base.Awake();

        _originalSelectionBar = _selectionBar;
        _originalLayoutGroup = _gridLayoutGroup;
    }

    protected override void Start()
    {
        base.Start();

        foreach(var group in StageHelper._helper._stageSetGroups.Where(o => o != null))
        {
            // Skip if stages in the stage set group are not unlocked yet
            if (GameController._controller.GameData._unlockedStageSet[group._index])
            {
                var deck = Instantiate(_templateDeck, _templateDeck.transform.parent);
                deck.SetStageSet(group._stageSet);
                _decks.Add(deck);
            }

            var mainStageCount = group._stageSet._stages.Length;
            // An encore deck appears only once the unlocked count for this group passes its main
            // stage count, meaning every main stage is unlocked.
            if(GameController._controller.GameData._unlockedStageCount[group._index] > mainStageCount)
            {
                var deck = Instantiate(_templateDeck, _templateDeck.transform.parent);
                deck.SetStageSet(group._encoreSet);
                _decks.Add(deck);
            }
        }

        // The template only serves as a prototype; the clones stay under its former parent.
        Destroy(_templateDeck.gameObject);

        UpdateDescription();
    }

    /// <summary>
    /// Initialized at declaration, so the list exists before Start fills it.
    /// </summary>
    private List<ShuffleDeckEntry> _decks = new List<ShuffleDeckEntry>();

    private void UpdateDescription()
    {
        // Example: in-deck sets of 10 and 5 stages give 15, which replaces the count placeholder
        // in the localized text.
        _stageCount = _decks.Where(o => o._inMasterDeck).Sum(o => o._stageSet._stages.Length);
        _stagesDescription.text = LocalizationController.LocalizeText("<loc>menus.shuffleModeMenu.stages</loc>").Replace("<count>", _stageCount.ToString());
    }

    /// <summary>
    /// Two-mode selection: list mode uses the base behaviour, while deck mode places _selectionBar
    /// on the chosen deck itself.
    /// </summary>
    protected override void Select(int index, bool instant = false)
    {
        // MAIN MENU SELECTION
        if(_gridLayoutGroup == _originalLayoutGroup)
        {
            base.Select(index, instant);
            return;
        }

        // DECK SELECTION
        _selectionIndex = index;

        var rectTransform = _gridLayoutGroup.GetComponent<RectTransform>();
        // Target is the grid rect's left and top edge offsets plus the child's anchored position,
        // so the bar lands on that deck within the grid's parent space.
        var targetPos = new Vector2(rectTransform.offsetMin.x, rectTransform.offsetMax.y)
            + _gridLayoutGroup.transform.GetChild(index).GetComponent<RectTransform>().anchoredPosition;

        if (instant)
        {
            _selectionBar.anchoredPosition = targetPos;
        }
        else
        {
            // SetUpdate(true) makes DOTween ignore Time.timeScale, so the bar still moves while
            // the game is paused.
            _selectionBar.DOAnchorPos(targetPos, 0.5f).SetUpdate(true);
        }

        if (!instant && _menuSfx != null)
        {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    /// <summary>
    /// Returning false keeps the popup open. Only cancelling from list mode and the final confirm
    /// from StartGameRoutine let it close.
    /// </summary>
    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        if (_startedGame) return true;

        // CONFIRM
        if (confirmed)
        {
            if (_gridLayoutGroup == _deckLayoutGroup)
            {
                // In deck mode, confirm only toggles the selected deck in or out of the master
                // deck and refreshes the count.
                _decks[_selectionIndex].Toggle();
                UpdateDescription();
                return false;
            }

            // DECK SETTINGS
            if(_selectionIndex == 0)
            {
                // Fades every image under the list bar, then shows the deck bar, because the two
                // bars swap roles.
                _selectionBar.GetComponentsInChildren<Image>().ToList().ForEach(o => o.DOFade(0, 0.5f));
                _selectionBar = _deckSelectionBar;
                _gridLayoutGroup = _deckLayoutGroup;
                _menuItemCount = _decks.Count;
                // Deck mode uses an eight-column grid.
                _columnCount = 8;

                _cachedSelectionIndex = _selectionIndex;
                _selectionIndex = _cachedDeckSelectionIndex;

                _selectionBar.GetComponent<Image>().DOFade(1, 0.5f);

                return false;
            }

            // START SHUFFLE MODE
            if(_selectionIndex == 1)
            {
                // With no deck selected there is nothing to shuffle, so the box shakes and the
                // denied sound plays instead.
                if(_stageCount == 0)
                {
                    _box.anchoredPosition = _boxInitPos;
                    _tweener?.Kill();
                    _tweener = _box.DOPunchAnchorPos(Vector3.up * 20f, 0.5f, 10, 1f);
                    _audioSource.clip = _menuSfx._sfxDenied;
                    _audioSource.Play();
                    return false;
                }

                StartCoroutine(StartGameRoutine());
                // Locks input so no further action happens while the flip animation runs.
                _locked = true;
                return false;
            }
        }

        // BACK
        else
        {
            if(_gridLayoutGroup == _deckLayoutGroup)
            {
                _selectionBar.GetComponent<Image>().DOFade(0, 0.5f);
                _selectionBar = _originalSelectionBar;
                _gridLayoutGroup = _originalLayoutGroup;
                // Restores the main list shape of two rows in one column.
                _menuItemCount = 2;
                _columnCount = 1;

                _cachedDeckSelectionIndex = _selectionIndex;
                _selectionIndex = _cachedSelectionIndex;

                _selectionBar.GetComponentsInChildren<Image>().ToList().ForEach(o => o.DOFade(1, 0.5f));

                return false;
            }

            MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);
        }

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        gameObject.SetActive(false);
    }

    private IEnumerator StartGameRoutine()
    {
        // Runs first so the run data below can read the chosen sets' indices.
        GameController._controller._shuffleModeSets = _decks.Where(o => o._inMasterDeck).Select(o => o._stageSet).ToArray();

        // Random.Range with integers excludes the maximum, so StageIndex falls in 0 to _stageCount
        // - 1. Example: 15 stages give an index from 0 to 14.
        GameController._controller.GameData._shuffleRunData = new ShuffleRunData()
        {
            Lives = _stageCount,
            StageSetIndices = GameController._controller._shuffleModeSets.Select(o => o._index).ToArray(),
            StageIndex = Random.Range(0, _stageCount),
            ClearedStages = new bool[_stageCount]
        };

        foreach(var deck in _decks.Where(o => o._inMasterDeck))
        {
            deck.Flip();
            // Staggers the flips by 0.125 s. The wait uses scaled time.
            yield return new WaitForSeconds(0.125f);
        }
        // Waits a further 1.75 s before leaving the menu.
        yield return new WaitForSeconds(2f - 0.25f);

        _startedGame = true;
        Confirm();

        ((StageSetSubmenu)MainMenu._menu._stageSetSubmenu).StartMode(false, GameController._controller.GameData._shuffleRunData.StageIndex).SetMaterial(MainMenu._menu._shuffleBox);
    }
}
