/*
 * Shows the stages of one stage-set group as a scrolling list. CreateEntries clones one entry per
 * main stage, plus the encore stages once the group's unlocked count passes the main count, and
 * sizes the scroll content to fit. Each frame, Update scrolls so the selection bar stays inside
 * the viewport, using corners and a scale factor measured in OnResolutionChanged. It also toggles
 * GameController._canJump on the antigravity key. Confirming an unlocked entry sets the stage
 * index and encore flag and fades to the main scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectMenu : PopUpMenu
{
    /// <summary>
    /// Static, so the last selection survives both closing and rebuilding of the list. It is reset
    /// to 0 only on cancel.
    /// </summary>
    public static int _cachedSelectionIndex;
    public MenuStageEntry _templateEntry;
    public TMPro.TextMeshProUGUI _modeText;

    /// <summary>
    /// Bar height in world units after scaling; set in OnResolutionChanged.
    /// </summary>
    private float _selectionBarHeight;
    private float _entrySize;
    private int _entryCount;
    private ScrollRect _scrollView;
    private StageSetGroup _stageSetGroup;

    private float _scaleFactor;
    /// <summary>
    /// Viewport corners from GetWorldCorners in the order bottom-left, top-left, top-right,
    /// bottom-right.
    /// </summary>
    private Vector3[] _worldCorners = new Vector3[4];

    private Tweener _tweener;

    protected override void Awake()
    {
        base.Awake();
        _entrySize = _templateEntry.GetComponent<RectTransform>().sizeDelta.y;
        _scrollView = GetComponentInChildren<ScrollRect>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateModeText();
        ScreenResolutionChangeDetector._detector.OnResolutionChanged += OnResolutionChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ScreenResolutionChangeDetector._detector.OnResolutionChanged -= OnResolutionChanged;
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine()
    {
        // Waits until the frame's layout is done so the corners and canvas sizes can be read.
        yield return new WaitForEndOfFrame();
        OnResolutionChanged();
    }

    protected override void Update()
    {
        base.Update();

        #region Set scroll

        // View height in world units, taken from the right edge.
        var screenHeight = _worldCorners[2].y - _worldCorners[3].y;
        var screenTop = Mathf.Lerp(_worldCorners[1].y, _worldCorners[2].y, 0.5f);
        var screenBot = Mathf.Lerp(_worldCorners[0].y, _worldCorners[3].y, 0.5f);

        // Bar top above the view: scroll up so the bar's top meets the view top. Example: content
        // 1000, view 400, scale 1, bar at y -100 with height 50: offset 600, phase max(-600, -75)
        // + 600 = 525, so the position is 525 / 600 = 0.875.
        if (_selectionBar.transform.position.y + _selectionBarHeight / 2f > screenTop)
        {
            var offset = _scrollView.content.sizeDelta.y * _scaleFactor - screenHeight;
            var phase = Mathf.Max(-offset, _selectionBar.anchoredPosition.y * _scaleFactor + _selectionBarHeight / 2f) + offset;
            _scrollView.verticalNormalizedPosition = phase / (_scrollView.content.sizeDelta.y * _scaleFactor - screenHeight);
        }

        if (_selectionBar.transform.position.y - _selectionBarHeight / 2f < screenBot)
        {
            // Bar bottom below the view: same example with the bar at y -900: min(-400, -925)
            // gives 925 - 400 = 525, so the position is 1 - 525 / 600 = 0.125.
            var offset = -Mathf.Min(-screenHeight, _selectionBar.anchoredPosition.y * _scaleFactor - _selectionBarHeight / 2f) - screenHeight;
            _scrollView.verticalNormalizedPosition = 1f - offset / (_scrollView.content.sizeDelta.y * _scaleFactor - screenHeight);
        }

        #endregion

        if (!_locked && !_lockedFromOutside && InputController.GetKeyPressed(InputKeyType.Antigravity, PlayerIndex.Any))
        {
            GameController._controller._canJump = !GameController._controller._canJump;
            UpdateModeText();
        }
    }

    private void UpdateModeText()
    {
        var canJump = GameController._controller._canJump;
        if (!canJump)
        {
            _modeText.text = LocalizationController.LocalizeText("<loc>menus.practiceMenu.switchToBlitz</loc>");
        }
        else if(canJump)
        {
            _modeText.text = LocalizationController.LocalizeText("<loc>menus.practiceMenu.switchToNormal</loc>");
        }
    }

    protected override void ResetValues()
    {
        // _resetSelection is cleared only during the base reset, then set again. Afterwards the
        // list jumps to the top, since 1 is the top for ScrollRect.
        _resetSelection = false;
        base.ResetValues();
        _resetSelection = true;
        _scrollView.verticalNormalizedPosition = 1f;
    }

    protected override void Select(int index, bool instant = false)
    {
        base.Select(index, instant);
        _cachedSelectionIndex = _selectionIndex;
    }

    public void CreateEntries(StageSetGroup stageSetGroup)
    {
        _stageSetGroup = stageSetGroup;
        _entryCount = stageSetGroup._stageSet._stages.Length;

        // Encore entries follow the main ones only when the unlocked count exceeds the main stage
        // count.
        if(GameController._controller.GameData._unlockedStageCount[stageSetGroup._index] > _entryCount)
        {
            _entryCount += stageSetGroup._encoreSet._stages.Length;
        }

        // Destroy existing entries
        for (var i = 0; i < _gridLayoutGroup.transform.childCount; ++i)
        {
            var child = _gridLayoutGroup.transform.GetChild(i);
            if (child != _templateEntry.transform)
            {
                // DestroyImmediate removes the child at once, so i is stepped back to read the
                // next child at the same index. The template is kept.
                DestroyImmediate(child.gameObject);
                i--;
            }
        }

        for (var i = 0; i < _entryCount; ++i)
        {
            var entry = Instantiate(_templateEntry, _templateEntry.transform.parent);
            entry.gameObject.SetActive(true);
            entry.SetNameAndNumber(stageSetGroup, i);
        }

        // Set layout sizes
        var contentRectTransform = _scrollView.content.GetComponent<RectTransform>();
        // Twice the grid's top inset, counting equal space above and below the entries.
        var padding = -_gridLayoutGroup.GetComponent<RectTransform>().offsetMax.y * 2f;
        contentRectTransform.sizeDelta = new Vector2(contentRectTransform.sizeDelta.x, _entrySize * _entryCount + padding);

        _menuItemCount = _gridLayoutGroup.transform.childCount - 1; // template entry is also a child of grid layout group
        // Restores the cached selection without animation or sound.
        Select(_cachedSelectionIndex, true);
    }

    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        // SELECT A STAGE
        if (confirmed)
        {
            // Don't do anything if trying to select a locked stage
            if (GameController._controller.GameData._unlockedStageCount[_stageSetGroup._index] > _selectionIndex)
            {
                FadeController._controller.FadeOut("Main Scene");
                var index = _selectionIndex;
                // Indices past the main stages map into the encore set. Example: 10 main stages
                // and selection 12 give encore stage 2.
                if(index >= _stageSetGroup._stageSet._stages.Length)
                {
                    index -= _stageSetGroup._stageSet._stages.Length;
                    GameController._controller._inEncore = true;
                }
                else
                {
                    GameController._controller._inEncore = false;
                }
                GameController._controller._stageIndex = index;
            }
            else
            {
                _box.anchoredPosition = _boxInitPos;
                _tweener?.Kill();
                _tweener = _box.DOPunchAnchorPos(Vector3.up * 20f, 0.5f, 10, 1f);
                _audioSource.clip = _menuSfx._sfxDenied;
                _audioSource.Play();
                return false;
            }
        }

        // CANCEL
        else
        {
            MainMenu._menu.SetSubmenu(MainMenu._menu._stageSetSubmenu);
        }

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        if (!confirmed)
        {
            _cachedSelectionIndex = 0;
        }
        gameObject.SetActive(false);
    }

    private void OnResolutionChanged()
    {
        // The box may be offset mid-shake, so it is measured at its rest position and then put
        // back.
        var originalBoxPos = _box.anchoredPosition;
        _box.anchoredPosition = _boxInitPos;

        _scrollView.GetComponent<RectTransform>().GetWorldCorners(_worldCorners);
        var parentCanvas = GetComponentInParent<Canvas>();
        var parentCanvasSizeDelta = Vector2.Scale(parentCanvas.GetComponent<RectTransform>().sizeDelta, parentCanvas.transform.localScale);
        // Ratio of the canvas's scaled height to its unscaled height, used to turn canvas units
        // into world units.
        _scaleFactor = parentCanvasSizeDelta.y / parentCanvas.GetComponent<RectTransform>().sizeDelta.y;

        _selectionBarHeight = _selectionBar.sizeDelta.y * _scaleFactor;

        _box.anchoredPosition = originalBoxPos;
    }
}
