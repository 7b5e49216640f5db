/*
 * Builds a scrollable achievements list and moves it with the vertical input axis. Awake clones
 * one entry per achievement and sizes the scroll content to fit them, and ResetValues fills those
 * entries and scrolls back to the top. Update scrolls only while the menu is unlocked, and closing
 * it returns the main menu to its game mode submenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsMenu : PopUpMenu
{
    public GridLayoutGroup _achievementsGroup;
    public AchievementsMenuEntry _templateEntry;
    public float _scrollSpeed;
    private float _entrySize;

    private ScrollRect _scrollView;
    private AchievementsMenuEntry[] _entries;

    protected override void Awake()
    {
        base.Awake();

        // The template's height is the step for every row, so the content height below assumes
        // every entry is the same height as the template.
        _entrySize = _templateEntry.GetComponent<RectTransform>().sizeDelta.y;

        // Get the scroll view and initialize it
        _scrollView = GetComponentInChildren<ScrollRect>();

        var achievements = AchievementHelper._helper._achievements;
        _entries = new AchievementsMenuEntry[achievements.Length];
        for (int i = 0; i < achievements.Length; ++i)
        {
            // Clones go under the template's own parent so the grid layout places them. The
            // template stays in the hierarchy as the source for cloning.
            var entry = Instantiate(_templateEntry, _templateEntry.transform.parent);
            entry.gameObject.SetActive(true);
            _entries[i] = entry;
        }

        var content = _scrollView.content.GetComponent<RectTransform>();
        // The group's top inset is doubled as padding for top and bottom. With rows 100 high, 5
        // achievements and offsetMax.y of -10, the content height is 100 * 5 + 20 = 520.
        float offset = -_achievementsGroup.GetComponent<RectTransform>().offsetMax.y * 2;
        content.sizeDelta = new Vector2(content.sizeDelta.x, _entrySize * achievements.Length + offset);
    }

    protected override void Update()
    {
        base.Update();

        if (!_locked && !_lockedFromOutside)
        {
            float input = InputController.GetAxisValue(InputAxisType.Y);
            float height = _scrollView.GetComponent<RectTransform>().rect.height;
            float contentHeight = _scrollView.content.sizeDelta.y;

            // The input is divided by the part of the content that can scroll, so one unit of
            // input moves the same distance whatever the list length. With content 1000, viewport
            // 600, input 1 and speed 4, the position changes by 4 / 400 = 0.01 per frame, clamped
            // to 0..1.
            _scrollView.verticalNormalizedPosition = Mathf.Clamp01(_scrollView.verticalNormalizedPosition + (input / (contentHeight - height)) * _scrollSpeed);
        }
    }

    protected override void ResetValues()
    {
        base.ResetValues();

        // A normalized position of 1 is the top of the list.
        _scrollView.verticalNormalizedPosition = 1f;

        var achievements = AchievementHelper._helper._achievements;
        for (int i = 0; i < achievements.Length; ++i)
        {
            // Entries are matched to achievements by index, so this relies on the array built in
            // Awake having the same length.
            _entries[i].Setup(achievements[i]);
        }
    }

    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        MainMenu._menu.SetSubmenu(MainMenu._menu._gameModeSubmenu);

        // Returning true lets the close go ahead after the game mode submenu has been restored.
        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        gameObject.SetActive(false);
    }
}
