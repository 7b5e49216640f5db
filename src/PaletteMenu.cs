/*
 * Lets one player pick a skin pattern or colour from a grid of swatches built at runtime. The
 * caller sets the edited player and then calls one of the CreateImages overloads. That call
 * rebuilds the grid from a template image, sizes the box and preselects the player's current
 * choice. Confirming reports the player and the chosen grid index through OnPatternSelected or
 * OnColorSelected, and every close ends with OnClosed before the object deactivates.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PaletteMenu : PopUpMenu
{
	public Action<int, int> OnPatternSelected;

	public Action<int, int> OnColorSelected;

	public Action OnClosed;

	public RawImage _templateImage;

	private int _editedPlayerId;

	private bool _selectingPattern;

	private Vector2 _initBoxSize;

	protected override void Awake()
	{
		base.Awake();
		_initBoxSize = _box.sizeDelta;
	}

	public void SetEditedPlayerId(int playerId)
	{
		_editedPlayerId = playerId;
	}

	public void CreateImages(SkinPattern[] patterns)
	{
		_selectingPattern = true;
		float columnWidth = _gridLayoutGroup.spacing.x + _gridLayoutGroup.cellSize.x;
		// Patterns fill four rows, so the column count rounds up. For example, 10 patterns give 3
		// columns, and the box shrinks by one column width from its original four-column size.
		_columnCount = (int)Mathf.Ceil(patterns.Length / 4f);
		_box.sizeDelta = new Vector2(_initBoxSize.x + columnWidth * (_columnCount - 4), _initBoxSize.y);
		for (int i = 0; i < _gridLayoutGroup.transform.childCount; i++)
		{
			Transform child = _gridLayoutGroup.transform.GetChild(i);
			if (child != _templateImage.transform)
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
				// DestroyImmediate removes the child at once, so the next sibling slides into slot
				// i and the index is stepped back to revisit that slot.
				i--;
			}
		}
		foreach (SkinPattern skinPattern in patterns)
		{
			RawImage rawImage = UnityEngine.Object.Instantiate(_templateImage, _templateImage.transform.parent);
			rawImage.gameObject.SetActive(value: true);
			rawImage.texture = skinPattern._texture;
		}
		// The template stays as a child of the grid, so it is excluded from the item count.
		_menuItemCount = _gridLayoutGroup.transform.childCount - 1;
		int index = 0;
		switch (_editedPlayerId)
		{
		case 0:
			// Saved pattern ids are mapped to their position in the pattern list. Player ids other
			// than 0 and 1 keep index 0.
			index = RealPatternIndexToContinuousPatternIndex(MainMenu._menu._skinsMenu._p1PatternId);
			break;
		case 1:
			index = RealPatternIndexToContinuousPatternIndex(MainMenu._menu._skinsMenu._p2PatternId);
			break;
		}
		// Lays out the freshly created images so that Select reads their final positions.
		Canvas.ForceUpdateCanvases();
		Select(index, instant: true);
	}

	public void CreateImages(SkinColor[] colors)
	{
		_selectingPattern = false;
		_box.sizeDelta = _initBoxSize;
		_columnCount = 4;
		for (int i = 0; i < _gridLayoutGroup.transform.childCount; i++)
		{
			Transform child = _gridLayoutGroup.transform.GetChild(i);
			if (child != _templateImage.transform)
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
				i--;
			}
		}
		foreach (SkinColor skinColor in colors)
		{
			RawImage rawImage = UnityEngine.Object.Instantiate(_templateImage, _templateImage.transform.parent);
			rawImage.gameObject.SetActive(value: true);
			rawImage.color = skinColor._color;
		}
		_menuItemCount = _gridLayoutGroup.transform.childCount - 1;
		int index = 0;
		switch (_editedPlayerId)
		{
		case 0:
			index = MainMenu._menu._skinsMenu._p1ColorId;
			break;
		case 1:
			index = MainMenu._menu._skinsMenu._p2ColorId;
			break;
		}
		Canvas.ForceUpdateCanvases();
		Select(index, instant: true);
	}

	protected override void ResetValues()
	{
		// Skips the base Select(0) so the choice preselected by CreateImages survives the reset
		// that the appear animation runs.
		_resetSelection = false;
		base.ResetValues();
		_resetSelection = true;
	}

	protected override void Select(int index, bool instant = false)
	{
		_selectionIndex = index;
		Vector3 position = _gridLayoutGroup.transform.GetActiveChild(index).position;
		Quaternion rotation = _gridLayoutGroup.transform.GetActiveChild(index).rotation;
		Vector3 localScale = _gridLayoutGroup.transform.GetActiveChild(index).localScale;
		if (instant)
		{
			_selectionBar.position = position;
			_selectionBar.rotation = rotation;
			_selectionBar.localScale = localScale;
		}
		else
		{
			// These tweens use independent update, so they keep moving while Time.timeScale is 0.
			_selectionBar.DOMove(position, 0.35f).SetUpdate(isIndependentUpdate: true);
			_selectionBar.DORotateQuaternion(rotation, 0.35f).SetUpdate(isIndependentUpdate: true);
			_selectionBar.DOScale(localScale, 0.35f).SetUpdate(isIndependentUpdate: true);
		}
		if (!instant && _menuSfx != null)
		{
			_audioSource.clip = _menuSfx._sfxSelect;
			_audioSource.Play();
		}
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		if (confirmed)
		{
			if (_selectingPattern)
			{
				// _selectionIndex is a grid position, not a pattern id.
				OnPatternSelected(_editedPlayerId, _selectionIndex);
			}
			else
			{
				OnColorSelected(_editedPlayerId, _selectionIndex);
			}
		}
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		OnClosed();
		base.gameObject.SetActive(value: false);
	}

	private int RealPatternIndexToContinuousPatternIndex(int patternIndex)
	{
		SkinPattern skinPattern = SkinsHelper._helper._patterns.FirstOrDefault((SkinPattern o) => o._id == patternIndex);
		if (skinPattern == null)
		{
			// Unknown ids fall back to the first pattern. Otherwise the list position is returned:
			// with list ids 0, 2 and 5, id 5 returns 2.
			return 0;
		}
		return Array.IndexOf(SkinsHelper._helper._patterns, skinPattern);
	}
}
