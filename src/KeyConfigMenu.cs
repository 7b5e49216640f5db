/*
 * Lets the player rebind the keys of two controller configs, shown as two side-by-side grids, with
 * a bottom bar of Reset, Back and Apply buttons. Opening the menu copies the saved _p1Config and
 * _p2Config keys into pending KeyCode arrays held per grid. Navigation moves the selection between
 * the grids and the bar, and confirming a grid cell runs a coroutine that waits for a key and
 * writes it into the pending array. Labels repeated across both grids turn red and block Apply.
 * Only Apply copies the pending arrays back into the settings, refreshes the input configs and
 * saves.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class KeyConfigMenu : PopUpMenu {
    #region VARIABLES
    public GridLayoutGroup _gridLayoutGroup2;
    public GridLayoutGroup _bottomBarGroup;
    
    public TextMeshProUGUI _p1Header;
    public TextMeshProUGUI _p2Header;

    GridLayoutGroup _currentGroup;
    /// <summary>
    /// Pending bindings per grid, in the order GetKeyCodeArray builds them; the arrays are edited
    /// in place and only reach the settings on Apply.
    /// </summary>
    Dictionary<GridLayoutGroup, KeyCode[]> _keyCodeDict;

    bool _clashExists;

    Tweener _tweener;
    #endregion

    #region UNITY_FUNCTIONS
    protected override void Awake() {
        base.Awake();

        _keyCodeDict = new Dictionary<GridLayoutGroup, KeyCode[]>();

        // In demo mode the second header takes the first header's background sprite, the
        // SetLocalizedText components are removed and both headers get fixed text.
        if(DemoController.Enabled) {
            _p2Header.transform.parent.GetComponent<Image>().sprite = _p1Header.transform.parent.GetComponent<Image>().sprite;

            Destroy(_p1Header.GetComponent<SetLocalizedText>());
            Destroy(_p2Header.GetComponent<SetLocalizedText>());

            _p1Header.text = "Main Key";
            _p2Header.text = "Alternate Key";
        }
    }

    protected override void OnEnable() {
        // Reloads the pending arrays from the saved settings each time the menu opens, so edits
        // left unapplied when it last closed are dropped.
        _currentGroup = _gridLayoutGroup;

        _keyCodeDict[_gridLayoutGroup] = GetKeyCodeArray(GameController._controller.GameSettings._p1Config);
        _keyCodeDict[_gridLayoutGroup2] = GetKeyCodeArray(GameController._controller.GameSettings._p2Config);

        UpdateTexts();

        base.OnEnable();
    }
    #endregion

    #region OVERRIDE_FUNCTIONS
    /// <summary>
    /// Moves the bar to the chosen child's world position in _currentGroup rather than using the
    /// base class formula, since the selection can be in any of three groups.
    /// </summary>
    protected override void Select(int index, bool instant = false) {
        _selectionIndex = index;

        Vector3 targetPosition = _currentGroup.transform.GetChild(index).position;

        if (instant) {
            _selectionBar.transform.position = targetPosition;
        }
        else {
            _selectionBar.DOMove(targetPosition, 0.5f);
        }

        if (!instant && _menuSfx != null) {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override void ScrollUp() {
        // Inside a grid, Up stops at row 0. From the bar, buttons 0 and 1 lead up to the first
        // grid and button 2 to the second, landing on the last row; e.g. Up from Apply selects the
        // bottom row of _gridLayoutGroup2.
        if(_currentGroup != _bottomBarGroup) {
            if (_selectionIndex > 0) {
                Select(_selectionIndex - 1);
            }
        }
        else {
            _currentGroup = _selectionIndex < 2 ? _gridLayoutGroup : _gridLayoutGroup2;

            Select(_gridLayoutGroup.transform.childCount - 1);
        }
    }

    protected override void ScrollDown() {
        if (_currentGroup != _bottomBarGroup) {
            // Both grids are bounded by the first grid's child count. Down from the last row
            // enters the bar at Reset from the first grid or at Apply from the second; Down on the
            // bar does nothing.
            if (_selectionIndex < _gridLayoutGroup.transform.childCount - 1) {
                Select(_selectionIndex + 1);
            }
            else {
                int bottomBarStartIndex = _currentGroup == _gridLayoutGroup ? 0 : 2;

                _currentGroup = _bottomBarGroup;

                Select(bottomBarStartIndex);
            }
        }
    }

    protected override void ScrollLeft() {
        // Moving between grids keeps the same row index; Left in the first grid and Right in the
        // second do nothing here.
        if(_currentGroup == _gridLayoutGroup2) {
            _currentGroup = _gridLayoutGroup;

            Select(_selectionIndex);
        }
        else if(_currentGroup == _bottomBarGroup && _selectionIndex > 0) {
            Select(_selectionIndex - 1);
        }
    }

    protected override void ScrollRight() {
        if(_currentGroup == _gridLayoutGroup) {
            _currentGroup = _gridLayoutGroup2;

            Select(_selectionIndex);
        }
        else if (_currentGroup == _bottomBarGroup && _selectionIndex < _currentGroup.transform.childCount - 1) {
            Select(_selectionIndex + 1);
        }
    }

    protected override void Confirm() {
        if(_currentGroup != _bottomBarGroup) {
            StartCoroutine(SetKeyRoutine());
        }
        else {
            switch(_selectionIndex) {
                case 0: //Reset
                    // Reset only replaces the pending arrays with the defaults and redraws;
                    // nothing is saved until Apply.
                    _keyCodeDict[_gridLayoutGroup] = GetKeyCodeArray(ControllerConfig.GetDefaultConfig(PlayerIndex.One));
                    _keyCodeDict[_gridLayoutGroup2] = GetKeyCodeArray(ControllerConfig.GetDefaultConfig(PlayerIndex.Two));

                    UpdateTexts();

                    break;

                case 1: //Back
                    base.Confirm();

                    break;

                case 2: //Apply
                    if(_clashExists) {
                        // With a clash Apply is refused: the box is snapped back to its start
                        // position and the running punch tween is killed before a new one starts,
                        // so repeated presses do not shift the box.
                        _box.anchoredPosition = _boxInitPos;
                        _tweener.Kill(false);
                        _tweener = _box.DOPunchAnchorPos(Vector2.up * 20.0f, 0.5f, 10, 1f);

                        _audioSource.clip = _menuSfx._sfxDenied;
                        _audioSource.Play();
                    }
                    else {
                        base.Confirm();

                        ApplyKeyCodes(GameController._controller.GameSettings._p1Config, _keyCodeDict[_gridLayoutGroup]);
                        ApplyKeyCodes(GameController._controller.GameSettings._p2Config, _keyCodeDict[_gridLayoutGroup2]);

                        InputController.UpdateControllerConfigs();
                        GameController.SaveGameSettings();
                    }

                    break;
            }
        }
    }

    protected override bool OnBeforeDisappeared(bool confirmed) {
        MainMenuSubmenu nextSubmenu = DemoController.Enabled ? MainMenu._menu._demoSubmenu : MainMenu._menu._optionsSubmenu;

        MainMenu._menu.SetSubmenu(nextSubmenu, false);

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed) {
        gameObject.SetActive(false);
    }
    #endregion

    #region COROUTINES
    IEnumerator SetKeyRoutine() {
        // _locked stops the base Update from handling navigation while waiting. ResetInputAxes
        // clears this frame's input so the press that confirmed the cell is not read as the new
        // key, because the loop below first runs in the same frame StartCoroutine was called.
        _locked = true;
        Input.ResetInputAxes();

        TextMeshProUGUI text = _currentGroup.transform.GetChild(_selectionIndex).GetComponent<TextMeshProUGUI>();
        
        text.text = "< Press a Key >";
        text.color = Color.white;

        KeyCode keyPressed = default(KeyCode);

        // Polls every KeyCode once per frame until one passes ValidateKey; default(KeyCode) is
        // None, so the loop lasts until a real key is pressed. If several valid keys go down in
        // one frame, the last in enum order wins.
        while (keyPressed == default(KeyCode)) {
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) {
                if(Input.GetKeyDown(key) && ValidateKey(key)) {
                    keyPressed = key;

                    _audioSource.clip = _menuSfx._sfxConfirm;
                    _audioSource.Play();
                }
            }

            yield return null;
        }

        _keyCodeDict[_currentGroup][_selectionIndex] = keyPressed;

        text.text = KeyCodeToString(keyPressed);

        CheckForDuplicateKeyCodes();

        Input.ResetInputAxes();
        _locked = false;
    }
    #endregion

    #region UTIL_FUNCTIONS
    /// <summary>
    /// Accepts key codes up to 319 that lie outside the inclusive range 282 to 296; e.g. 300
    /// passes, while 290 and 320 are rejected.
    /// </summary>
    bool ValidateKey(KeyCode keyCode) {
        return (int)keyCode <= 319 && ((int)keyCode < 282 || (int)keyCode > 296);
    }

    /// <summary>
    /// Adds a space before every capital letter or digit except the first character: LeftShift
    /// becomes "Left Shift" and Alpha1 becomes "Alpha 1".
    /// </summary>
    string KeyCodeToString(KeyCode keyCode) {
        return Regex.Replace(keyCode.ToString(), "(?<!^)[A-Z0-9]", " $0");
    }

    void UpdateTexts() {
        foreach (var gridPair in _keyCodeDict) {
            for (int i = 0; i < gridPair.Key.transform.childCount; i++) {
                gridPair.Key.transform.GetChild(i).GetComponent<TextMeshProUGUI>().text = KeyCodeToString(gridPair.Value[i]);
            }
        }

        CheckForDuplicateKeyCodes();
    }

    void CheckForDuplicateKeyCodes() {
        // Compares the displayed label strings across both grids, so one key bound in each grid
        // also counts as a clash. Every label in a group of two or more turns red; the rest turn
        // white, clearing earlier marks.
        var textGroup = _gridLayoutGroup.GetComponentsInChildren<TextMeshProUGUI>().Union(_gridLayoutGroup2.GetComponentsInChildren<TextMeshProUGUI>()).GroupBy(o => o.text);

        foreach (var similarTexts in textGroup) {
            foreach (var text in similarTexts) {
                text.color = similarTexts.Count() > 1 ? Color.red : Color.white;
            }
        }

        _clashExists = textGroup.Any(o => o.Count() > 1);
    }

    /// <summary>
    /// Fixed order: Y positive, X negative, Y negative and X positive keys, then Confirm, Cancel,
    /// Pause, Reset and Camera. Child i of each grid shows element i, and ApplyKeyCodes writes
    /// indices 0 to 8 back in the same order.
    /// </summary>
    KeyCode[] GetKeyCodeArray(ControllerConfig config) {
        return new KeyCode[] { 
            config._axisConfigs.Find(o => o._type == InputAxisType.Y)._positiveKey,
            config._axisConfigs.Find(o => o._type == InputAxisType.X)._negativeKey,
            config._axisConfigs.Find(o => o._type == InputAxisType.Y)._negativeKey,
            config._axisConfigs.Find(o => o._type == InputAxisType.X)._positiveKey,

            config._keyConfigs.Find(o => o._type == InputKeyType.Confirm)._keyCode,
            config._keyConfigs.Find(o => o._type == InputKeyType.Cancel)._keyCode,
            config._keyConfigs.Find(o => o._type == InputKeyType.Pause)._keyCode,
            config._keyConfigs.Find(o => o._type == InputKeyType.Reset)._keyCode,
            config._keyConfigs.Find(o => o._type == InputKeyType.Camera)._keyCode
        };
    }

    void ApplyKeyCodes(ControllerConfig config, KeyCode[] keyCodes) {
        config._axisConfigs.Find(o => o._type == InputAxisType.Y)._positiveKey = keyCodes[0];
        config._axisConfigs.Find(o => o._type == InputAxisType.X)._negativeKey = keyCodes[1];
        config._axisConfigs.Find(o => o._type == InputAxisType.Y)._negativeKey = keyCodes[2];
        config._axisConfigs.Find(o => o._type == InputAxisType.X)._positiveKey = keyCodes[3];

        config._keyConfigs.Find(o => o._type == InputKeyType.Confirm)._keyCode = keyCodes[4];
        config._keyConfigs.Find(o => o._type == InputKeyType.Cancel)._keyCode = keyCodes[5];
        config._keyConfigs.Find(o => o._type == InputKeyType.Pause)._keyCode = keyCodes[6];
        config._keyConfigs.Find(o => o._type == InputKeyType.Reset)._keyCode = keyCodes[7];
        config._keyConfigs.Find(o => o._type == InputKeyType.Camera)._keyCode = keyCodes[8];
    }
    #endregion
}
