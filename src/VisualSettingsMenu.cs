/*
 * Settings menu for resolution, fullscreen and graphics options, driven by left and right input
 * like the other settings menus. ScrollLeft and ScrollRight either move along the bottom bar or
 * step the selected option of the current portion group within fixed bounds. They then call
 * UpdateUI and play the select sound only when a value changed. UpdateUI rebuilds every row's text
 * by child position and passes WrapInArrows flags that match the bounds used by the scroll
 * methods, so a bound must be changed in both places together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class VisualSettingsMenu : SettingsMenu
{
    protected override void ScrollLeft()
    {
        // In the bottom bar, left moves the selection and stops at the first item.
        if(_currentGroup == _bottomBarGroup)
        {
            if(_selectionIndex > 0)
                Select(_selectionIndex - 1);
        }
        else
        {
            // Set only by a case that actually moves a value; it gates the select sound.
            bool changed = false;
            // The current group's index in _portionGroups selects the section; -1 matches no case.
            switch(System.Array.IndexOf(_portionGroups, _currentGroup))
            {
                // General
                case 0:
                    switch(_selectionIndex)
                    {
                        // Resolution
                        case 0:
                            // Resolution moves in 128 by 72 steps, which keeps 16:9, e.g.
                            // 1920x1080 becomes 1792x1008; for widths on the 128 grid, 640 is the
                            // floor.
                            if(_audioVisualSettings._screenWidth > 640)
                            {
                                _audioVisualSettings._screenWidth -= 128;
                                _audioVisualSettings._screenHeight -= 72;
                                changed = true;
                            }
                            break;

                        // Fullscreen
                        case 1:
                            if(_audioVisualSettings._fullScreen)
                            {
                                _audioVisualSettings._fullScreen = false;
                                changed = true;
                            }
                            break;

                    }
                    break;

                // Graphics
                case 1:
                    switch(_selectionIndex)
                    {
                        // Anti-Aliasing
                        case 0:
                            // Anti-aliasing halves on each step, e.g. 8, 4, 2, 1, and stops at 1,
                            // which UpdateUI shows as off.
                            if(_audioVisualSettings._antiAliasing > 1)
                            {
                                _audioVisualSettings._antiAliasing /= 2;
                                changed = true;
                            }
                            break;
                        
                        // Vertical Sync
                        case 1:
                            // Vertical sync takes 0, 1 or 2, shown as off, on and half.
                            if(_audioVisualSettings._vSync > 0)
                            {
                                // Decrements stop at 0, the off state.
                                _audioVisualSettings._vSync--;
                                changed = true;
                            }
                            break;

                        // Frames Per Second
                        case 2:
                            // Frame rate moves in steps of 30 between 30 and 150, e.g. 60 becomes
                            // 30, and further presses are silent.
                            if(_audioVisualSettings._fps > 30)
                            {
                                _audioVisualSettings._fps -= 30;
                                changed = true;
                            }
                            break;

                        // Motion Blur
                        case 3:
                            if(_audioVisualSettings._motionBlur)
                            {
                                _audioVisualSettings._motionBlur = false;
                                changed = true;
                            }
                            break;

                        // Shadows
                        case 4:
                            if(_audioVisualSettings._shadows)
                            {
                                _audioVisualSettings._shadows = false;
                                changed = true;
                            }
                            break;
                    }
                    break;
            }
            
            // Redrawn even when the press was at a bound, so the row always reflects the current
            // values.
            UpdateUI();

            // The select sound plays only when a value moved.
            if(changed)
            {
                _audioSource.clip = _menuSfx._sfxSelect;
                _audioSource.Play();
            }
        }
    }

    protected override void ScrollRight()
    {
        if(_currentGroup == _bottomBarGroup)
        {
            // Right stops at the last child of the bottom bar group.
            if(_selectionIndex < _currentGroup.transform.childCount - 1)
                Select(_selectionIndex + 1);
        }
        else
        {
            bool changed = false;
            switch(System.Array.IndexOf(_portionGroups, _currentGroup))
            {
                // General
                case 0:
                    switch(_selectionIndex)
                    {
                        // Resolution
                        case 0:
                            // Width grows up to 2560, where the right arrow in UpdateUI is hidden.
                            if(_audioVisualSettings._screenWidth < 2560)
                            {
                                // The check runs before the step, so from 2432 one press reaches
                                // 2560 and further presses are silent.
                                _audioVisualSettings._screenWidth += 128;
                                // Height rises with width, e.g. 1280x720 becomes 1408x792.
                                _audioVisualSettings._screenHeight += 72;
                                changed = true;
                            }
                            break;

                        // Fullscreen
                        case 1:
                            if(!_audioVisualSettings._fullScreen)
                            {
                                _audioVisualSettings._fullScreen = true;
                                changed = true;
                            }
                            break;
                    }
                    break;

                // Graphics
                case 1:
                    switch(_selectionIndex)
                    {
                        // Anti-Aliasing
                        case 0:
                            if(_audioVisualSettings._antiAliasing < 8)
                            {
                                // Doubles up to 8, e.g. 1 becomes 2, then 4, then 8.
                                _audioVisualSettings._antiAliasing *= 2;
                                changed = true;
                            }
                            break;

                        // Vertical Sync
                        case 1:
                            // Stops at 2, the last of the three vSync states.
                            if(_audioVisualSettings._vSync < 2)
                            {
                                _audioVisualSettings._vSync++;
                                changed = true;
                            }
                            break;

                        // Frames Per Second
                        case 2:
                            // Steps up to 150, which UpdateUI labels as unlimited, e.g. 120
                            // becomes 150.
                            if(_audioVisualSettings._fps < 150)
                            {
                                _audioVisualSettings._fps += 30;
                                changed = true;
                            }
                            break;

                        // Motion Blur
                        case 3:
                            // Booleans go right toward true and left toward false, so a repeated
                            // press is silent.
                            if(!_audioVisualSettings._motionBlur)
                            {
                                _audioVisualSettings._motionBlur = true;
                                changed = true;
                            }
                            break;

                        // Shadows
                        case 4:
                            if(!_audioVisualSettings._shadows)
                            {
                                _audioVisualSettings._shadows = true;
                                changed = true;
                            }
                            break;
                    }
                    break;
            }

            UpdateUI();

            if(changed)
            {
                _audioSource.clip = _menuSfx._sfxSelect;
                _audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Every row is rebuilt by child index, so the child order under each group must follow the
    /// case numbers used in the scroll methods.
    /// </summary>
    protected override void UpdateUI()
    {
        // General
        _portionGroups[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(_audioVisualSettings._screenWidth + "x" + _audioVisualSettings._screenHeight,
                         _audioVisualSettings._screenWidth > 640,
                         _audioVisualSettings._screenWidth < 2560);
        // Boolean rows pass the value as the left flag and its negation as the right flag,
        // matching which press would change it.
        _portionGroups[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._fullScreen ? "on" : "off") + "</loc>"),
                         _audioVisualSettings._fullScreen,
                         !_audioVisualSettings._fullScreen);

        // Graphics
        _portionGroups[1].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(_audioVisualSettings._antiAliasing == 1 ? LocalizationController.LocalizeText("<loc>menus.settingsMenu.off</loc>") : _audioVisualSettings._antiAliasing + "x",
                         _audioVisualSettings._antiAliasing > 1,
                         _audioVisualSettings._antiAliasing < 8);
        // Maps vSync 0, 1 and 2 to the off, on and half keys; any other value leaves the string
        // empty.
        string vSyncString = "";
        switch(_audioVisualSettings._vSync)
        {
            case 0:
                vSyncString = "off";
                break;

            case 1:
                vSyncString = "on";
                break;

            case 2:
                vSyncString = "half";
                break;
        }
        _portionGroups[1].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + vSyncString + "</loc>"),
                         _audioVisualSettings._vSync > 0,
                         _audioVisualSettings._vSync < 2);
        string fpsString = _audioVisualSettings._fps.ToString();
        // Using >= rather than == also shows the unlimited text for any stored value above 150.
        if(_audioVisualSettings._fps >= 150)
            fpsString = LocalizationController.LocalizeText("<loc>menus.settingsMenu.unlimited</loc>");
        // The flags follow the 30 to 150 bounds of the scroll methods.
        _portionGroups[1].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(fpsString,
                         _audioVisualSettings._fps > 30,
                         _audioVisualSettings._fps < 150);
        _portionGroups[1].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._motionBlur ? "on" : "off") + "</loc>"),
                         _audioVisualSettings._motionBlur,
                         !_audioVisualSettings._motionBlur);
        // Shadows uses the same on and off keys as fullscreen and motion blur.
        _portionGroups[1].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = 
            WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._shadows ? "on" : "off") + "</loc>"),
                         _audioVisualSettings._shadows,
                         !_audioVisualSettings._shadows);
    }
}
