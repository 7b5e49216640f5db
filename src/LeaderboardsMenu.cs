/*
 * Shows leaderboard scores for a selected course in a scrollable list. Selecting a row clears the
 * list and asks LeaderboardsController for scores with the current filter. The entries arrive
 * through OnLeaderboardEntriesReceived, subscribed only while the menu is enabled, and are cloned
 * from a template. Every frame the vertical axis scrolls the list and a loading overlay fades with
 * the controller's Downloading flag, which also blocks selection, filter changes and closing.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System;
using UnityEngine.UI;

public class LeaderboardsMenu : PopUpMenu {
    #region VARIABLES
    public GridLayoutGroup _leaderboardGroup;
    public LeaderboardsMenuEntry _templateEntry;

    public CanvasGroup _loadingGroup;

    public float _scrollSpeed;

    public TextMeshProUGUI _filterText;

    /// <summary>
    /// Height of one entry, taken from the template, used to size the scroll content.
    /// </summary>
    float _entrySize;

    ScrollRect _scrollView;

    LeaderboardType _leaderboardType;
    #endregion

    #region UNITY_FUNCTIONS
    protected override void Awake() {
        base.Awake();

        _entrySize = _templateEntry.GetComponent<RectTransform>().sizeDelta.y;
        _scrollView = GetComponentInChildren<ScrollRect>();
    }

    protected override void OnEnable() {
        base.OnEnable();

        UpdateFilterText();

        LeaderboardsController._controller.OnLeaderboardEntriesReceived += OnLeaderboardEntriesReceived;
    }

    protected override void OnDisable() {
        base.OnDisable();

        LeaderboardsController._controller.OnLeaderboardEntriesReceived -= OnLeaderboardEntriesReceived;
    }

    protected override void Update() {
        base.Update();

        // Example of the scroll step: content 1000, viewport 400, axis 1 and _scrollSpeed 6 give 6
        // / 600 = 0.01 per frame, which is 6 pixels.
        float vertical = InputController.GetAxisValue(InputAxisType.Y);
        float scrollHeight = _scrollView.GetComponent<RectTransform>().rect.height;
        float contentHeight = _scrollView.content.sizeDelta.y;

        // Normalized position moves by a fixed amount of pixels per frame, scaled by _scrollSpeed.
        // Content exactly as tall as the viewport has nothing to scroll.
        if (contentHeight != scrollHeight)
            _scrollView.verticalNormalizedPosition = Mathf.Clamp01(_scrollView.verticalNormalizedPosition + (vertical / (contentHeight - scrollHeight) * _scrollSpeed));

        float target = LeaderboardsController._controller.Downloading ? 1.0f : 0.0f;

        // Eases toward the target by a share of the remaining gap each frame on unscaled time; at
        // 60 frames per second that is about a sixth of the gap.
        _loadingGroup.alpha = Mathf.Lerp(_loadingGroup.alpha, target, 10.0f * Time.unscaledDeltaTime);

        if(!_locked && !_lockedFromOutside && !LeaderboardsController._controller.Downloading) {
            if(InputController.GetKeyPressed(InputKeyType.Antigravity)) {
                // Steps to the next filter type, wrapping to the first after the last enum value,
                // then re-selects the current row to fetch with the new filter.
                _leaderboardType = (LeaderboardType)(((int)_leaderboardType + 1) % Enum.GetValues(typeof(LeaderboardType)).Length);

                UpdateFilterText();

                Select(_selectionIndex);
            }
        }
    }

    void UpdateFilterText() {
        // The label names a filter other than the active one: while Global is active it shows the
        // showAroundMe text.
        switch(_leaderboardType) {
            case LeaderboardType.Global:
                _filterText.text = LocalizationController.LocalizeText("<loc>menus.leaderboards.showAroundMe</loc>");
                break;

            case LeaderboardType.GlobalAroundUser:
                _filterText.text = LocalizationController.LocalizeText("<loc>menus.leaderboards.showFriends</loc>");
                break;

            case LeaderboardType.Friends:
                _filterText.text = LocalizationController.LocalizeText("<loc>menus.leaderboards.showGlobal</loc>");
                break;
        }
    }
    #endregion

    #region OVERRIDE_FUNCTIONS
    protected override void ResetValues() {
        base.ResetValues();

        // 1 is the top of a ScrollRect.
        _scrollView.verticalNormalizedPosition = 1.0f;
    }

    protected override void Select(int index, bool instant = false) {
        // While a download runs the selection does not move and no new request is made.
        if(LeaderboardsController._controller.Downloading) {
            return;
        }

        _selectionIndex = index;

        Transform targetTransform = _gridLayoutGroup.transform.GetChild(index);

        if (instant) {
            _selectionBar.position = targetTransform.position;
        }
        else {
            _selectionBar.DOMove(targetTransform.position, 0.35f).SetUpdate(true);
        }

        if (!instant && _menuSfx != null) {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }

        // Rows 0 to 7 map to one leaderboard each; any other index moves the bar without fetching.
        switch(index) {
            case 0:
                SetupEntries(LeaderboardId.NoviceClearTime);
                break;

            case 1:
                SetupEntries(LeaderboardId.IntermediateClearTime);
                break;

            case 2:
                SetupEntries(LeaderboardId.ExpertClearTime);
                break;

            case 3:
                SetupEntries(LeaderboardId.ChampionClearTime);
                break;

            case 4:
                SetupEntries(LeaderboardId.SecretSpyClearTime);
                break;

            case 5:
                SetupEntries(LeaderboardId.DeepSeaClearTime);
                break;

            case 6:
                SetupEntries(LeaderboardId.CherrySkyClearTime);
                break;

            case 7:
                SetupEntries(LeaderboardId.SunflowerFieldsClearTime);
                break;
        }
    }

    void SetupEntries(LeaderboardId leaderboardId) {
        CleanupEntries();

        LeaderboardsController._controller.GetLeaderboardScores(leaderboardId, _leaderboardType);
    }

    void CleanupEntries() {
        // DestroyImmediate removes the child at once, so childCount drops and i-- revisits the
        // same index, which now holds the next child; only the template is kept.
        for (int i = 0; i < _leaderboardGroup.transform.childCount; i++) {
            Transform t = _leaderboardGroup.transform.GetChild(i);

            if (t != _templateEntry.transform) {
                DestroyImmediate(t.gameObject);

                i--;
            }
        }

        RectTransform rt = _scrollView.content.GetComponent<RectTransform>();

        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 0.0f);
    }

    void CreateEntries(LeaderboardEntry[] leaderboardEntries) {
        for (int i = 0; i < leaderboardEntries.Length; i++) {
            // Each clone goes under the template's parent and is made active whatever the
            // template's state.
            LeaderboardsMenuEntry entry = Instantiate(_templateEntry, _templateEntry.transform.parent);

            entry.gameObject.SetActive(true);

            entry.Setup(leaderboardEntries[i]);
        }

        RectTransform rt = _scrollView.content.GetComponent<RectTransform>(); 

        // The grid's top inset is doubled as padding; e.g. entry height 50, 10 entries and
        // offsetMax.y -20 give 500 + 40 = 540.
        float offset = -_leaderboardGroup.GetComponent<RectTransform>().offsetMax.y * 2;

        rt.sizeDelta = new Vector2(rt.sizeDelta.x, _entrySize * leaderboardEntries.Length + offset);
    }

    protected override bool OnBeforeDisappeared(bool confirmed) {
        // Returns false while downloading; otherwise it goes back to the game mode submenu.
        if(LeaderboardsController._controller.Downloading) {
            return false;
        }

        MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu, false);

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed) {
        gameObject.SetActive(false);
    }

    void OnLeaderboardEntriesReceived(LeaderboardEntry[] leaderboardEntries) {
        CreateEntries(leaderboardEntries);
    }
    #endregion
}
