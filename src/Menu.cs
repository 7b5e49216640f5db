/*
 * Base class for grid menus that turns InputController axis and key input into selection moves,
 * confirm and cancel. Each frame, unless locked from inside or outside, each direction fires once
 * on press and then repeats while held. Subclasses override Select, the Scroll methods and the
 * Confirm and Cancel handlers. Items are numbered row by row across _columnCount columns, and the
 * default Select places the bar with a cell-height formula.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public abstract class Menu : MonoBehaviour {
    #region VARIABLES
    public GridLayoutGroup _gridLayoutGroup;
    public RectTransform _selectionBar;
    public MenuSfx _menuSfx;

    public float _initHoldDelay = 0.5f;
    public float _holdDelay = 0.1f;

    /// <summary>
    /// Items run left to right, then down, _columnCount per row.
    /// </summary>
    public int _columnCount = 1;

    protected PlayerIndex _playerIndex;

    /// <summary>
    /// _locked is for the menu's own use, as during key capture, and _lockedFromOutside changes
    /// only through SetLockedState; either one stops Update.
    /// </summary>
    protected bool _locked;
    protected bool _lockedFromOutside;
    protected bool _canConfirm = true;

    protected int _selectionIndex;
    protected int _menuItemCount;

    protected AudioSource _audioSource;

    RectTransform _gridRectTransform;

    float _upTimer;
    float _downTimer;
    float _leftTimer;
    float _rightTimer;
    #endregion

    #region UNITY_FUNCTIONS
    protected virtual void Awake() {
        _menuItemCount = _gridLayoutGroup.transform.childCount;

        _gridRectTransform = _gridLayoutGroup.GetComponent<RectTransform>();

        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.playOnAwake = false;
    }

    protected virtual void Update() {
        if (!_locked && !_lockedFromOutside) {
            PlayerIndex index = _playerIndex;

            // For each axis false is the negative direction and true the positive: Y false scrolls
            // down, Y true up, X false left, X true right.
            if (InputController.GetAxisPressed(InputAxisType.Y, false, index)) {
                ScrollDown();
            }

            if (InputController.GetAxisHeld(InputAxisType.Y, false, index)) {
                _downTimer += Time.unscaledDeltaTime;

                // Repeat while held: nothing happens until the timer passes _initHoldDelay, then
                // one step per _holdDelay. With 0.5 and 0.1, at 0.55 s one step leaves 0.45, and
                // the next comes 0.1 s later; a long frame can fire several steps.
                while (_downTimer > _initHoldDelay) {
                    _downTimer -= _holdDelay;

                    ScrollDown();
                }
            }
            else {
                _downTimer = 0.0f;
            }

            if (InputController.GetAxisPressed(InputAxisType.Y, true, index)) {
                ScrollUp();
            }

            if (InputController.GetAxisHeld(InputAxisType.Y, true, index)) {
                _upTimer += Time.unscaledDeltaTime;

                while (_upTimer > _initHoldDelay) {
                    _upTimer -= _holdDelay;

                    ScrollUp();
                }
            }
            else {
                _upTimer = 0.0f;
            }

            if (InputController.GetAxisPressed(InputAxisType.X, false, index)) {
                ScrollLeft();
            }

            if (InputController.GetAxisHeld(InputAxisType.X, false, index)) {
                _leftTimer += Time.unscaledDeltaTime;

                while (_leftTimer > _initHoldDelay) {
                    _leftTimer -= _holdDelay;

                    ScrollLeft();
                }
            }
            else {
                _leftTimer = 0.0f;
            }

            if (InputController.GetAxisPressed(InputAxisType.X, true, index)) {
                ScrollRight();
            }

            if (InputController.GetAxisHeld(InputAxisType.X, true, index)) {
                _rightTimer += Time.unscaledDeltaTime;

                while (_rightTimer > _initHoldDelay) {
                    _rightTimer -= _holdDelay;

                    ScrollRight();
                }
            }
            else {
                _rightTimer = 0.0f;
            }

            // Pause and Confirm both confirm and win over Cancel in the same frame; _canConfirm
            // gates only confirming.
            if (_canConfirm && (InputController.GetKeyPressed(InputKeyType.Pause, index) || InputController.GetKeyPressed(InputKeyType.Confirm, index))) {
                if (_menuSfx != null) {
                    _audioSource.clip = _menuSfx._sfxConfirm;
                    _audioSource.Play();
                }

                Confirm();
            }
            else if (InputController.GetKeyPressed(InputKeyType.Cancel, index)) {
                if (_menuSfx != null) {
                    _audioSource.clip = _menuSfx._sfxCancel;
                    _audioSource.Play();
                }

                Cancel();
            }
        }
    }
    #endregion

    #region FUNCTIONS
    public void SetLockedState(bool locked) {
        _lockedFromOutside = locked;
    }

    public virtual void SetPlayerIndex(PlayerIndex playerIndex) {
        _playerIndex = playerIndex;
    }

    protected virtual void Select(int index, bool instant = false) {
        // Without a selection bar nothing changes, not even _selectionIndex.
        if(_selectionBar == null) {
            return;
        }

        _selectionIndex = index;

        // Keeps x and centres the bar on row index below the grid's top edge; e.g. offsetMax.y
        // -10, cell height 40 and index 2 give -10 - 20 - 80 = -110.
        Vector2 targetPosition = new Vector2(_selectionBar.anchoredPosition.x, _gridRectTransform.offsetMax.y - _gridLayoutGroup.cellSize.y / 2.0f - _gridLayoutGroup.cellSize.y * index);

        if (instant) {
            _selectionBar.anchoredPosition = targetPosition;
        }
        else {
            _selectionBar.DOAnchorPos(targetPosition, 0.5f).SetUpdate(true);
        }

        if (!instant && _menuSfx != null) {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected virtual void ScrollUp() {
        if (_selectionIndex >= _columnCount) {
            Select(_selectionIndex - _columnCount);
        }
    }

    protected virtual void ScrollDown() {
        // Allowed only when a full row lies below; with 7 items in 3 columns, index 3 moves to 6,
        // but index 4 stays because 7 is out of range.
        if (_selectionIndex <= _menuItemCount - _columnCount - 1) {
            Select(_selectionIndex + _columnCount);
        }
    }

    protected virtual void ScrollLeft() {
        if (_selectionIndex % _columnCount > 0) {
            Select(_selectionIndex - 1);
        }
    }

    protected virtual void ScrollRight() {
        // Stops at the last column and at the last item of a short final row.
        if (_selectionIndex % _columnCount < _columnCount - 1 && _selectionIndex != _menuItemCount - 1) {
            Select(_selectionIndex + 1);
        }
    }

    protected abstract void Confirm();
    protected abstract void Cancel();
    #endregion
}
