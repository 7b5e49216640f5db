/*
 * Edits camera options through left and right input: sensitivity as a step count from 0 to 10, X
 * and Y axis inversion, and the single-player keyboard camera type. ScrollLeft and ScrollRight
 * share one shape. On the bottom bar they move the selection. Otherwise they find the current
 * portion group and selected row, step the matching field in _audioVisualSettings by one within
 * its limits, call UpdateUI, and play the select sound only if a value changed. UpdateUI rebuilds
 * every label from those fields, so each edit shows at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CameraSettingsMenu : SettingsMenu
{
	protected override void ScrollLeft()
	{
		// On the bottom bar, left moves the selection. At index 0 nothing happens, and the
		// value-editing branch is not reached either.
		if (base._currentGroup == base._bottomBarGroup)
		{
			if (base._selectionIndex > 0)
			{
				Select(base._selectionIndex - 1);
				return;
			}
		}
		else
		{
			bool changed = false;
			// IndexOf returns -1 if the current group is not in _portionGroups, so no case
			// matches: UpdateUI still runs, but no sound plays.
			switch (System.Array.IndexOf(base._portionGroups, base._currentGroup))
			{
				case 0:
					switch (base._selectionIndex)
					{
						// Row 0 is sensitivity, floored at 0.
						case 0:
							if (base._audioVisualSettings._cameraSensitivity > 0)
							{
								base._audioVisualSettings._cameraSensitivity--;
								changed = true;
							}
							break;
						// Rows 1 and 2 are booleans where left always means false (normal).
						// Pressing left when the value is already false changes nothing and stays
						// silent.
						case 1:
							if (base._audioVisualSettings._invertXAxis)
							{
								base._audioVisualSettings._invertXAxis = false;
								changed = true;
							}
							break;
						case 2:
							if (base._audioVisualSettings._invertYAxis)
							{
								base._audioVisualSettings._invertYAxis = false;
								changed = true;
							}
							break;
					}
					break;
				case 1:
					// Only row 0 of the second group is editable. CameraKeyOnly is the lower bound
					// here, and P1ControlsCamera is the upper bound checked in ScrollRight.
					if (base._selectionIndex == 0 && base._audioVisualSettings._spKeyboardCameraType > SpKeyboardCameraType.CameraKeyOnly)
					{
						base._audioVisualSettings._spKeyboardCameraType--;
						changed = true;
					}
					break;
			}
			// UpdateUI runs even when nothing changed, so the labels are refreshed on every press.
			UpdateUI();
			if (changed)
			{
				base._audioSource.clip = base._menuSfx._sfxSelect;
				base._audioSource.Play();
			}
		}
	}

	protected override void ScrollRight()
	{
		if (base._currentGroup == base._bottomBarGroup)
		{
			// The bottom bar's selectable items are counted from the group's child transforms.
			if (base._selectionIndex < base._currentGroup.transform.childCount - 1)
			{
				Select(base._selectionIndex + 1);
				return;
			}
		}
		else
		{
			bool changed = false;
			switch (System.Array.IndexOf(base._portionGroups, base._currentGroup))
			{
				case 0:
					switch (base._selectionIndex)
					{
						case 0:
							// The ceiling of 10 matches the divisor in UpdateUI, so the bar is
							// full at 10.
							if (base._audioVisualSettings._cameraSensitivity < 10)
							{
								base._audioVisualSettings._cameraSensitivity++;
								changed = true;
							}
							break;
						case 1:
							if (!base._audioVisualSettings._invertXAxis)
							{
								base._audioVisualSettings._invertXAxis = true;
								changed = true;
							}
							break;
						case 2:
							if (!base._audioVisualSettings._invertYAxis)
							{
								base._audioVisualSettings._invertYAxis = true;
								changed = true;
							}
							break;
					}
					break;
				case 1:
					if (base._selectionIndex == 0 && base._audioVisualSettings._spKeyboardCameraType < SpKeyboardCameraType.P1ControlsCamera)
					{
						base._audioVisualSettings._spKeyboardCameraType++;
						changed = true;
					}
					break;
			}
			UpdateUI();
			if (changed)
			{
				base._audioSource.clip = base._menuSfx._sfxSelect;
				base._audioSource.Play();
			}
		}
	}

	protected override void UpdateUI()
	{
		// Sensitivity 0 to 10 maps to a bar fill of 0 to 1; for example, 7 gives 0.7.
		float sensitivity = base._audioVisualSettings._cameraSensitivity / 10f;
		UpdateBar(base._portionGroups[0].transform.GetChild(0), sensitivity);
		// The key is menus.settingsMenu.inverted or menus.settingsMenu.normal. The two booleans
		// passed to WrapInArrows are true exactly when left or right, respectively, would change
		// the value: inverted gets only the left flag, normal only the right.
		base._portionGroups[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (base._audioVisualSettings._invertXAxis ? "inverted" : "normal") + "</loc>"), base._audioVisualSettings._invertXAxis, !base._audioVisualSettings._invertXAxis);
		base._portionGroups[0].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (base._audioVisualSettings._invertYAxis ? "inverted" : "normal") + "</loc>"), base._audioVisualSettings._invertYAxis, !base._audioVisualSettings._invertYAxis);
		string optionKey = string.Empty;
		switch (base._audioVisualSettings._spKeyboardCameraType)
		{
			case SpKeyboardCameraType.CameraKeyOnly:
				optionKey = "cameraKeyOnly";
				break;
			case SpKeyboardCameraType.P2ControlsCamera:
				optionKey = "p2ControlsCamera";
				break;
			case SpKeyboardCameraType.P1ControlsCamera:
				optionKey = "p1ControlsCamera";
				break;
		}
		// The arrow flags mirror the bounds in ScrollLeft and ScrollRight: no left flag at
		// CameraKeyOnly and no right flag at P1ControlsCamera.
		base._portionGroups[1].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + optionKey + "</loc>"), base._audioVisualSettings._spKeyboardCameraType > SpKeyboardCameraType.CameraKeyOnly, base._audioVisualSettings._spKeyboardCameraType < SpKeyboardCameraType.P1ControlsCamera);
	}
}
