/*
 * Settings pop-ups whose rows sit in several vertical groups above a bottom bar, navigated as one
 * list. Edits go to a working AudioVisualSettings built on enable, and subclasses display it
 * through UpdateUI. Only the bottom bar can confirm. Its first button closes without storing the
 * working settings, and its second stores, applies and saves them before closing. After closing,
 * the main menu returns to the options or demo submenu.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class SettingsMenu : PopUpMenu
{
	public GridLayoutGroup[] _portionGroups;

	public GridLayoutGroup _bottomBarGroup;

	protected GridLayoutGroup _currentGroup;

	protected AudioVisualSettings _audioVisualSettings;

	protected abstract void UpdateUI();

	protected override void OnEnable()
	{
		_currentGroup = _gridLayoutGroup;
		_audioVisualSettings = new AudioVisualSettings(GameController._controller.GameSettings._audioVisualSettings);
		UpdateUI();
		base.OnEnable();
	}

	protected override void Update()
	{
		base.Update();
		// Confirm input is only accepted while the bottom bar is selected.
		_canConfirm = _currentGroup == _bottomBarGroup;
	}

	protected override void Select(int index, bool instant = false)
	{
		_selectionIndex = index;
		Vector3 position = _currentGroup.transform.GetChild(index).position;
		if (instant)
		{
			_selectionBar.transform.position = position;
		}
		else
		{
			_selectionBar.DOMove(position, 0.5f);
		}
		if (!instant && _menuSfx != null)
		{
			_audioSource.clip = _menuSfx._sfxSelect;
			_audioSource.Play();
		}
	}

	protected override void ScrollUp()
	{
		if (_currentGroup != _bottomBarGroup)
		{
			if (_selectionIndex > 0)
			{
				Select(_selectionIndex - 1);
			}
			else if (Array.IndexOf(_portionGroups, _currentGroup) != 0)
			{
				// Moves to the last row of the previous group. A group not in _portionGroups
				// yields an index of -1, and Mathf.Max clamps the result to the first group.
				_currentGroup = _portionGroups[Mathf.Max(Array.IndexOf(_portionGroups, _currentGroup) - 1, 0)];
				Select(_currentGroup.transform.childCount - 1);
			}
		}
		else
		{
			_currentGroup = _portionGroups[_portionGroups.Length - 1];
			Select(_currentGroup.transform.childCount - 1);
		}
	}

	/// <summary>
	/// From the bottom bar, scrolling down does nothing.
	/// </summary>
	protected override void ScrollDown()
	{
		if (_currentGroup != _bottomBarGroup)
		{
			if (_selectionIndex < _currentGroup.transform.childCount - 1)
			{
				Select(_selectionIndex + 1);
			}
			else if (Array.IndexOf(_portionGroups, _currentGroup) < _portionGroups.Length - 1)
			{
				_currentGroup = _portionGroups[Array.IndexOf(_portionGroups, _currentGroup) + 1];
				Select(0);
			}
			else
			{
				_currentGroup = _bottomBarGroup;
				// Leaving the last group lands on bottom-bar button 1, the one that saves.
				Select(1);
			}
		}
	}

	protected override void Confirm()
	{
		if (_currentGroup == _bottomBarGroup)
		{
			switch (_selectionIndex)
			{
			case 0:
				base.Confirm();
				break;
			case 1:
				GameController._controller.GameSettings._audioVisualSettings = _audioVisualSettings;
				GameController._controller.GameSettings._audioVisualSettings.Apply();
				GameController.SaveGameSettings();
				base.Confirm();
				break;
			}
		}
	}

	protected void UpdateBar(Transform element, float fillAmount)
	{
		element.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = fillAmount;
		// The handle's x runs from -250 at fill 0, through 0 at 0.5, to 250 at fill 1.
		element.GetChild(1).GetComponent<RectTransform>().anchoredPosition = Vector2.right * (-250f + 500f * fillAmount);
	}

	protected string WrapInArrows(string text, bool showLeftArrow, bool showRightArrow)
	{
		// Each arrow gets a lower alpha when its flag is false.
		string leftArrow = "<alpha=" + (showLeftArrow ? "#ff" : "#55") + "><</color> ";
		string rightArrow = " <alpha=" + (showRightArrow ? "#ff" : "#55") + ">></color>";
		return leftArrow + text + rightArrow;
	}

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		MainMenuSubmenu submenu = (DemoController.Enabled ? MainMenu._menu._demoSubmenu : MainMenu._menu._optionsSubmenu);
		MainMenu._menu.SetSubmenu(submenu, instant: false);
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		base.gameObject.SetActive(value: false);
	}
}
