/*
 * Builds the skin editor for two players. Player 1's pattern and color rows sit in
 * _gridLayoutGroup, player 2's in _gridLayoutGroup2, and reset, preview and save sit in
 * _bottomBarGroup. _currentGroup records which of the three groups the cursor is in, and the
 * scroll overrides move between them. Confirming a grid row opens the shared palette menu and
 * locks this menu. Its pattern, color and close events come back through handlers subscribed in
 * OnEnable, which update the stored ids, refresh the labels and push the skins to SkinsHelper.
 * Only the save button writes the ids into GameSettings and persists them.
 */
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinsMenu : PopUpMenu
{
    public GridLayoutGroup _gridLayoutGroup2;
    public GridLayoutGroup _bottomBarGroup;

    public RawImage _p1Pattern, _p2Pattern;
    public Image _p1Color, _p2Color;
    public TextMeshProUGUI _p1PatternName, _p2PatternName;
    public TextMeshProUGUI _p1ColorName, _p2ColorName;

    public GameObject _p1Ball, _p2Ball;

    /// <summary>
    /// Pattern and color ids for each player, read from GameSettings on each enable and written
    /// back only on save.
    /// </summary>
    [HideInInspector]
    public int _p1PatternId, _p2PatternId;

    [HideInInspector]
    public int _p1ColorId, _p2ColorId;

    private GridLayoutGroup _currentGroup;

    /// <summary>
    /// World positions of the preview balls captured in Awake, so closing can tween them back.
    /// </summary>
    private Vector3 _p1InitPos, _p2InitPos;

    protected override void Awake()
    {
        base.Awake();

        _p1InitPos = _p1Ball.transform.position;
        _p2InitPos = _p2Ball.transform.position;
    }

    protected override void OnEnable()
    {
        // Each opening starts in player 1's grid.
        _currentGroup = _gridLayoutGroup;
        GetSkinsFromGameSettings();
        UpdateUI();
        base.OnEnable();

        // Subscribe to open palette events
        MainMenu._menu._paletteMenu.OnPatternSelected += OnPatternReceived;
        MainMenu._menu._paletteMenu.OnColorSelected += OnColorReceived;
        MainMenu._menu._paletteMenu.OnClosed += OnPaletteMenuClosed;

        // Move previews to their positions
        _p1Ball.transform.DOMove(_p1InitPos + Vector3.up * 7.5f + Vector3.left * 20f, 0.5f);
        _p2Ball.transform.DOMove(_p1InitPos + Vector3.up * 7.5f + Vector3.right * 20f, 0.5f);
        _p2Ball.gameObject.SetActive(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Unsubscribe from open palette events
        MainMenu._menu._paletteMenu.OnPatternSelected -= OnPatternReceived;
        MainMenu._menu._paletteMenu.OnColorSelected -= OnColorReceived;
        MainMenu._menu._paletteMenu.OnClosed -= OnPaletteMenuClosed;

        _p2Ball.gameObject.SetActive(false);
    }

    protected override void Select(int index, bool instant = false)
    {
        _selectionIndex = index;
        // Uses world positions because the bar can move between three different groups.
        var targetPos = _currentGroup.transform.GetChild(index).position;

        if (instant)
        {
            _selectionBar.transform.position = targetPos;
        }
        else
        {
            _selectionBar.transform.DOMove(targetPos, 0.5f);
        }

        if (!instant && _menuSfx != null)
        {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override void ScrollUp()
    {
        if(_currentGroup != _bottomBarGroup)
        {
            if(_selectionIndex > 0)
            {
                Select(_selectionIndex - 1);
            }
        }
        else
        {
            // Bottom bar indices 0 and 1 return to player 1's grid and index 2 returns to player
            // 2's. Both grids are entered at the last child index of the first grid.
            _currentGroup = _selectionIndex < 2 ? _gridLayoutGroup : _gridLayoutGroup2;
            Select(_gridLayoutGroup.transform.childCount - 1);
        }
    }

    protected override void ScrollDown()
    {
        if(_currentGroup != _bottomBarGroup)
        {
            // Row limits for both player grids come from the first grid's child count.
            if(_selectionIndex < _gridLayoutGroup.transform.childCount - 1)
            {
                Select(_selectionIndex + 1);
            }
            else
            {
                // Leaving the last row drops to the bottom bar. Player 1's grid lands on reset (0)
                // and player 2's lands on save (2).
                var target = _currentGroup == _gridLayoutGroup ? 0 : 2;
                _currentGroup = _bottomBarGroup;
                Select(target);
            }
        }
    }

    protected override void ScrollLeft()
    {
        // Moving between the two player grids keeps the row index, so pattern maps to pattern and
        // color maps to color.
        if(_currentGroup == _gridLayoutGroup2)
        {
            _currentGroup = _gridLayoutGroup;
            Select(_selectionIndex);
        }
        else if(_currentGroup == _bottomBarGroup && _selectionIndex > 0)
        {
            Select(_selectionIndex - 1);
        }
    }

    protected override void ScrollRight()
    {
        if(_currentGroup == _gridLayoutGroup)
        {
            _currentGroup = _gridLayoutGroup2;
            Select(_selectionIndex);
        }
        else if(_currentGroup == _bottomBarGroup && _selectionIndex < _currentGroup.transform.childCount - 1)
        {
            Select(_selectionIndex + 1);
        }
    }

    protected override void Confirm()
    {
        if(_currentGroup != _bottomBarGroup)
        {
            // Open palette menu
            _locked = true;
            MainMenu._menu._paletteMenu.gameObject.SetActive(true);
            // The palette gets player id 0 or 1 from the current grid. Row 0 lists patterns and
            // any other row lists colors.
            MainMenu._menu._paletteMenu.SetEditedPlayerId(_currentGroup == _gridLayoutGroup ? 0 : 1);
            if(_selectionIndex == 0)
            {
                MainMenu._menu._paletteMenu.CreateImages(SkinsHelper._helper._patterns);
            }
            else
            {
                MainMenu._menu._paletteMenu.CreateImages(SkinsHelper._helper._colors);
            }
        }
        else
        {
            switch(_selectionIndex)
            {
                // Reset button
                case 0:
                    ResetSkins();
                    break;
                // Preview button
                case 1:
                    // Preview applies the chosen skins through SkinsHelper and closes without
                    // writing GameSettings.
                    SkinsHelper._helper.UpdateSkins(_p1PatternId, _p2PatternId, _p1ColorId, _p2ColorId);
                    base.Confirm();
                    break;
                // Save button
                case 2:
                    ApplySkinsToGameSettings();
                    GameController.SaveGameSettings();
                    base.Confirm();
                    break;

                default:
                    break;
            }
        }
    }

    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        // Cancelling calls the parameterless UpdateSkins overload instead of passing this menu's
        // ids.
        if (!confirmed)
        {
            SkinsHelper._helper.UpdateSkins();
        }

        MainMenu._menu.SetSubmenu(MainMenu._menu._optionsSubmenu);

        _p1Ball.transform.DOMove(_p1InitPos, 0.5f);
        _p2Ball.transform.DOMove(_p2InitPos, 0.5f);

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        gameObject.SetActive(false);
    }

    private void ResetSkins()
    {
        // Both players return to pattern id 0. Player 1 gets color id 0 and player 2 gets color id
        // 8.
        _p1PatternId = _p2PatternId = 0;
        _p1ColorId = 0;
        _p2ColorId = 8;
        UpdateUI();
        SkinsHelper._helper.UpdateSkins(_p1PatternId, _p2PatternId, _p1ColorId, _p2ColorId);
    }

    private void UpdateUI()
    {
        // A pattern id that no entry has (its add-on was removed) shows the first pattern, as
        // SkinsHelper.UpdateSkins does; color ids must exist in their array.
        var pattern1 = SkinsHelper._helper._patterns.FirstOrDefault(o => o._id == _p1PatternId) ?? SkinsHelper._helper._patterns[0];
        var pattern2 = SkinsHelper._helper._patterns.FirstOrDefault(o => o._id == _p2PatternId) ?? SkinsHelper._helper._patterns[0];
        var color1 = SkinsHelper._helper._colors.FirstOrDefault(o => o._id == _p1ColorId);
        // No fallback here, so the ids in use must be present in _colors.
        var color2 = SkinsHelper._helper._colors.FirstOrDefault(o => o._id == _p2ColorId);

        _p1Pattern.texture = pattern1._texture;
        _p2Pattern.texture = pattern2._texture;
        _p1PatternName.text = LocalizationController.LocalizeText(pattern1._name);
        _p2PatternName.text = LocalizationController.LocalizeText(pattern2._name);
        _p1Color.color = color1._color;
        _p2Color.color = color2._color;
        _p1ColorName.text = LocalizationController.LocalizeText(color1._name);
        _p2ColorName.text = LocalizationController.LocalizeText(color2._name);
    }

    // Works up to as many patterns rather than how many ids we have (there can be missing numbers in the middle of game ids)
    private int ContinuousPatternIndexToRealPatternIndex(int patternIndex)
    {
        var offset = 0;
        for (var i = 0; i <= patternIndex; ++i)
        {
            if (SkinsHelper._helper._patterns[i]._id != i + offset)
            {
                ++offset;
                --i;
            }
        }
        return patternIndex + offset;
    }

    private void GetSkinsFromGameSettings()
    {
        _p1PatternId = GameController._controller.GameSettings._p1PatternId;
        _p2PatternId = GameController._controller.GameSettings._p2PatternId;
        _p1ColorId = GameController._controller.GameSettings._p1ColorId;
        _p2ColorId = GameController._controller.GameSettings._p2ColorId;
    }

    private void ApplySkinsToGameSettings()
    {
        GameController._controller.GameSettings._p1PatternId = _p1PatternId;
        GameController._controller.GameSettings._p2PatternId = _p2PatternId;
        GameController._controller.GameSettings._p1ColorId = _p1ColorId;
        GameController._controller.GameSettings._p2ColorId = _p2ColorId;
    }

    private void OnPatternReceived(int playerId, int patternIndex)
    {
        switch(playerId)
        {
            case 0:
                // The palette reports a list position, so patterns need the id conversion. Colors
                // are used as ids directly.
                _p1PatternId = ContinuousPatternIndexToRealPatternIndex(patternIndex);
                break;
            case 1:
                _p2PatternId = ContinuousPatternIndexToRealPatternIndex(patternIndex);
                break;
            default:
                break;
        }
        UpdateUI();
        SkinsHelper._helper.UpdateSkins(_p1PatternId, _p2PatternId, _p1ColorId, _p2ColorId);
    }

    private void OnColorReceived(int playerId, int colorIndex)
    {
        switch (playerId)
        {
            case 0:
                _p1ColorId = colorIndex;
                break;
            case 1:
                _p2ColorId = colorIndex;
                break;
            default:
                break;
        }
        UpdateUI();
        SkinsHelper._helper.UpdateSkins(_p1PatternId, _p2PatternId, _p1ColorId, _p2ColorId);
    }

    private void OnPaletteMenuClosed()
    {
        // Palette closed, so this menu accepts input again.
        _locked = false;
    }
}
