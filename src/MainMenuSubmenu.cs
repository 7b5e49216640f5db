/*
 * Base class for a ring of option icons placed in 3D around a centre point. Initialize drops
 * unavailable options, clones the first child once per remaining option, spreads the clones evenly
 * around a circle and destroys the template. CycleLeft and CycleRight move the selection with
 * wraparound and animate the ring by one step. Select scales the chosen icon and writes the
 * selection into MainMenu's static cache. Confirm and Cancel record or clear that cache and then
 * call the subclass. Update re-sorts the children by depth each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public abstract class MainMenuSubmenu : MonoBehaviour
{
    /// <summary>
    /// Used both for the selection scale tween and for one rotation step.
    /// </summary>
    public float _aniDuration = 0.35f;
    public float _selectionScaleFac = 1.25f;
    public MainMenuOption[] _options;
    /// <summary>
    /// Indices into the authored option list. Initialize always filters with this list.
    /// </summary>
    [FormerlySerializedAs("_unavailableOptionsStandalone")]
    public int[] _unavailableOptionsSteam;
    [FormerlySerializedAs("_unavailableOptionsSwitch")]
    public int[] _unavailableOptionsNonSteam;
    /// <summary>
    /// True while CycleRoutine runs. MainMenu.Update accepts no input for this ring meanwhile.
    /// </summary>
    public bool _selecting;

    protected List<RectTransform> _icons = new List<RectTransform>();
    /// <summary>
    /// Index into the filtered _options and _icons, not the authored list.
    /// </summary>
    protected int _indexSelected;

    private RectTransform _templateIcon;
    private float _radius;
    private Vector3 _basePos;
    private float _curAngle;
    /// <summary>
    /// Kept after filtering so GetOptionIndex can map the selection back to authored indices.
    /// </summary>
    private int[] _unavailableOptions;

    protected abstract void ConfirmImplementation();
    protected abstract void CancelImplementation();

    public virtual void Initialize()
    {
        _unavailableOptions = _unavailableOptionsSteam;

        var opts = new List<MainMenuOption>();

        for (int i = 0; i < _options.Length; i++)
        {
            // For example, 5 authored options with unavailable {1, 3} leave _options holding the
            // authored entries 0, 2 and 4.
            if (!_unavailableOptions.Contains(i))
            {
                opts.Add(_options[i]);
            }
        }

        _options = opts.ToArray();

        // The first child must be the template icon. It is destroyed once the clones exist.
        _templateIcon = transform.GetChild(0).GetComponent<RectTransform>();

        CreateIcons();
        _icons[_indexSelected].localScale = Vector3.one * _selectionScaleFac;
    }

    protected virtual void Update()
    {
        SortHierarchyByZ();
    }

    private void CreateIcons()
    {
        _radius = MainMenu._menu._iconCircleRadius;
        // The centre sits one radius along z in front of the template's position.
        _basePos = _templateIcon.anchoredPosition3D + Vector3.forward * _radius;

        for (int i = 0; i < _options.Length; i++)
        {
            var icon = Instantiate(_templateIcon, transform);

            if (_options[i]._sprite != null)
            {
                var image = icon.gameObject.AddComponent<Image>();
                image.sprite = _options[i]._sprite;
                image.SetNativeSize();
            }
            else
            {
                var iconObj = Instantiate(_options[i]._object, icon.transform);
                iconObj.gameObject.layer = icon.gameObject.layer;

                foreach (Transform child in iconObj.transform)
                {
                    child.gameObject.layer = icon.gameObject.layer;
                }
            }

            // i * 360 / Length is integer division. For example, 7 options give angles 0, 51, 102
            // and so on, each offset by 270.
            icon.anchoredPosition3D = _basePos + (MathHelper.DegreesToVector3(270 + i * 360 / _options.Length) * _radius);
            _icons.Add(icon);
        }

        Destroy(_templateIcon.gameObject);
    }

    private void SortHierarchyByZ()
    {
        var selectables = new List<RectTransform>();

        foreach (RectTransform child in GetComponent<RectTransform>())
        {
            selectables.Add(child);
        }

        // After sorting by ascending z, each item is moved to the front in turn, so the largest z
        // ends up first and the smallest z last. Later siblings draw on top.
        selectables = selectables.OrderBy(o => o.anchoredPosition3D.z).ToList();

        foreach (var item in selectables)
        {
            item.SetAsFirstSibling();
        }
    }

    public virtual void OnLoaded()
    {

    }

    public void CycleRight()
    {
        // Wraps around. For example, with 4 options, index 3 goes to 0.
        var newIndex = (_indexSelected + 1) % _options.Length;
        Select(newIndex);
        UpdateMenuBoxes();
        // The ring turns against the selection direction, by -1 step for right and +1 for left.
        StartCoroutine(CycleRoutine(-1));
    }

    public void CycleLeft()
    {
        var newIndex = _indexSelected - 1;

        if (newIndex < 0)
            newIndex = _options.Length - 1;

        Select(newIndex);
        UpdateMenuBoxes();
        StartCoroutine(CycleRoutine(1));
    }

    public virtual void Select(int index)
    {
        Select(index, false, false);
    }

    public virtual void Select(int index, bool instant, bool applyRotation)
    {
        // Re-selecting the current index skips scaling and rotation and only writes the cache.
        if (_indexSelected != index)
        {
            var aniDuration = instant ? 0f : _aniDuration;

            _icons[_indexSelected].DOScale(Vector3.one, aniDuration);
            _indexSelected = index;
            _icons[_indexSelected].DOScale(Vector3.one * _selectionScaleFac, aniDuration);

            if (applyRotation)
            {
                // Snaps the ring so the selected icon takes the first icon's slot. For example, 4
                // options and index 1 give -90 degrees.
                _curAngle = -(360f / _options.Length) * index;

                for (int i = 0; i < _icons.Count; i++)
                {
                    _icons[i].anchoredPosition3D = _basePos + (MathHelper.DegreesToVector3(270 + _curAngle + i * 360 / _options.Length) * _radius);
                }
            }
        }

        // Needs MainMenu._cachedSelectionIndices, which MainMenu.Awake allocates after every
        // submenu is initialized.
        MainMenu._cachedSelectionIndices[MainMenu._menu.GetSubmenuIndex(this)] = _indexSelected;
    }

    private IEnumerator CycleRoutine(int dir)
    {
        _selecting = true;

        // Turns one step from the current angle over _aniDuration of unscaled time. For example,
        // with 8 options the ring turns 45 degrees.
        var cachedAngle = _curAngle;
        var timer = 0f;

        while (timer < _aniDuration)
        {
            timer = Mathf.Min(timer + Time.unscaledDeltaTime, _aniDuration);
            var alpha = timer / _aniDuration;

            // The step uses float division while icon spacing uses integer division, so with
            // counts that do not divide 360 the two differ slightly.
            _curAngle = Mathf.Lerp(cachedAngle, cachedAngle + 360f / _options.Length * dir, alpha);

            for (int i = 0; i < _icons.Count; i++)
            {
                _icons[i].anchoredPosition3D = _basePos + (MathHelper.DegreesToVector3(270 + _curAngle + i * 360 / _options.Length) * _radius);
            }

            yield return null;
        }

        _selecting = false;
    }

    protected int GetOptionIndex()
    {
        var availableIndex = 0;

        // Walks the authored indices and skips unavailable ones until it reaches the selection.
        // For example, with unavailable {1, 3} and selection 2, it passes 0, 2 and 4 and returns
        // 4. It throws if the selection is beyond the available count.
        for (int i = 0; i < _options.Length + _unavailableOptions.Length; i++)
        {
            if (!_unavailableOptions.Contains(i))
            {
                if (availableIndex == _indexSelected)
                    return i;
                availableIndex++;
            }
        }

        throw new Exception();
    }

    public virtual void UpdateMenuBoxes()
    {
        // The title is bolded and both texts are localized from the selected option.
        MainMenu._menu._title.text = "<b>" + LocalizationController.LocalizeText(_options[_indexSelected]._title) + "</b>";
        MainMenu._menu._content.text = LocalizationController.LocalizeText(_options[_indexSelected]._content);
    }

    public void Confirm()
    {
        // Confirm stores the selection so a later menu load can restore it. Cancel stores -1 so
        // the ring starts fresh.
        MainMenu._cachedSelectionIndices[MainMenu._menu.GetSubmenuIndex(this)] = _indexSelected;
        ConfirmImplementation();
    }

    public void Cancel()
    {
        MainMenu._cachedSelectionIndices[MainMenu._menu.GetSubmenuIndex(this)] = -1;
        CancelImplementation();
    }
}
