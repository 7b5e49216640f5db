/*
 * Settings menu that adjusts control, audio-related and motion-control options with left and right
 * input. Awake adds a child Voice object with its own audio source and reverb filter, which is
 * used to preview the announcer choice. ScrollLeft and ScrollRight share one pattern. In the
 * bottom bar they move the selection; otherwise they pick the option from the current group's
 * position in _portionGroups and the selected row, step its value within fixed bounds, redraw
 * everything through UpdateUI, and play the select sound only when something changed. UpdateUI
 * reads each row by child position, so the row order in the hierarchy must match the case numbers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class SwitchSettingsMenu : SettingsMenu
{
    /// <summary>
    /// Plays the announcer preview clip; it is separate from the menu's own _audioSource, so the
    /// preview and the select sound play on different sources.
    /// </summary>
    private AudioSource _voiceSource;
    /// <summary>
    /// Enabled only while the announcer value is 1.
    /// </summary>
    private AudioReverbFilter _reverbFilter;

    protected override void Awake()
    {
        base.Awake();
        GameObject voiceObj = new GameObject("Voice");
        // Passing false keeps the new object's local position, rotation and scale at their
        // defaults relative to the menu.
        voiceObj.transform.SetParent(transform, false);
        _voiceSource = voiceObj.AddComponent<AudioSource>();
        // Playback starts only from the explicit Play calls after an announcer change.
        _voiceSource.playOnAwake = false;
        _reverbFilter = voiceObj.AddComponent<AudioReverbFilter>();
        _reverbFilter.decayTime = GameController.BRIAN_REVERB_DECAY;
    }

    protected override void ScrollLeft()
    {
        // In the bottom bar, left only moves the selection and stops at the first item.
        if(_currentGroup == _bottomBarGroup)
        {
            if(_selectionIndex > 0)
                Select(_selectionIndex - 1);
        }
        else
        {
            bool changed = false;
            // The group's index in _portionGroups picks the section; a group not in the array
            // gives -1, matches no case and changes nothing.
            switch(System.Array.IndexOf(_portionGroups, _currentGroup))
            {
                // Controls
                case 0:
                    switch(_selectionIndex)
                    {
                        // Camera Sensitivity
                        case 0:
                            // Camera sensitivity steps by one within 0 to 10; at 0 the press does
                            // nothing and plays no sound.
                            if(_audioVisualSettings._cameraSensitivity > 0)
                            {
                                _audioVisualSettings._cameraSensitivity--;
                                changed = true;
                            }
                                
                            break;

                        // Invert X
                        case 1:
                            // Boolean rows move left toward false and right toward true, so
                            // pressing left on a false value is silent.
                            if(_audioVisualSettings._invertXAxis)
                            {
                                _audioVisualSettings._invertXAxis = false;
                                changed = true;
                            }
                            break;

                        // Invert Y
                        case 2:
                            if(_audioVisualSettings._invertYAxis)
                            {
                                _audioVisualSettings._invertYAxis = false;
                                changed = true;
                            }
                            break;
                    }
                    break;

                // Audio
                case 1:
                    switch(_selectionIndex)
                    {
                        // Shadows
                        case 0:
                            if(_audioVisualSettings._shadows)
                            {
                                _audioVisualSettings._shadows = false;
                                changed = true;
                            }
                            break;

                        // Voices
                        case 1:
                            // The Voices toggle only stores the flag; no preview plays for it.
                            if(_audioVisualSettings._playVoices)
                            {
                                _audioVisualSettings._playVoices = false;
                                changed = true;
                            }
                            break;

                        // Announce
                        case 2:
                            // The announcer has two values, 0 and 1; stepping down from 1 selects
                            // 0.
                            if(_audioVisualSettings._announcer > 0)
                            {
                                _audioVisualSettings._announcer--;
                                // The reverb follows the value itself rather than the direction of
                                // the step, so it matches the announcer after any change.
                                _reverbFilter.enabled = _audioVisualSettings._announcer == 1;

                                // Plays a preview for the newly chosen announcer on the voice
                                // source.
                                _voiceSource.clip = VoiceController._controller.GetMenuFalloutSound(_audioVisualSettings._announcer);
                                _voiceSource.Play();
                                changed = true;
                            }
                            break;

                    }
                    break;

                // Motion Controls
                case 2:
                    switch(_selectionIndex)
                    {
                        // Activate
                        case 0:
                            if(_audioVisualSettings._motionControls)
                            {
                                _audioVisualSettings._motionControls = false;
                                changed = true;
                            }
                            break;

                        // Sensitivity
                        case 1:
                            // Decrements stop at 0, mirroring the cap of 10 in ScrollRight.
                            if(_audioVisualSettings._motionSensitivity > 0)
                            {
                                _audioVisualSettings._motionSensitivity--;
                                changed = true;
                            }
                            break;
                    }
                    break;
            }
            
            // Redraws every row, even when nothing changed.
            UpdateUI();

            // The select sound confirms an actual change only.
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
                // Controls
                case 0:
                    switch(_selectionIndex)
                    {
                        // Camera Sensitivity
                        case 0:
                            // The upper bound matches the divisor in UpdateUI, so a value of 10
                            // fills the bar completely.
                            if(_audioVisualSettings._cameraSensitivity < 10)
                            {
                                _audioVisualSettings._cameraSensitivity++;
                                changed = true;
                            }
                                
                            break;

                        // Invert X
                        case 1:
                            if(!_audioVisualSettings._invertXAxis)
                            {
                                _audioVisualSettings._invertXAxis = true;
                                changed = true;
                            }
                            break;

                        // Invert Y
                        case 2:
                            if(!_audioVisualSettings._invertYAxis)
                            {
                                _audioVisualSettings._invertYAxis = true;
                                changed = true;
                            }
                            break;
                    }
                    break;

                // Audio
                case 1:
                    switch(_selectionIndex)
                    {
                        // Shadows
                        case 0:
                            if(!_audioVisualSettings._shadows)
                            {
                                _audioVisualSettings._shadows = true;
                                changed = true;
                            }
                            break;

                        // Voices
                        case 1:
                            if(!_audioVisualSettings._playVoices)
                            {
                                _audioVisualSettings._playVoices = true;
                                changed = true;
                            }
                            break;

                        // Announce
                        case 2:
                            // Stepping up from 0 selects 1, which also turns the reverb on for its
                            // preview.
                            if(_audioVisualSettings._announcer < 1)
                            {
                                _audioVisualSettings._announcer++;
                                _reverbFilter.enabled = _audioVisualSettings._announcer == 1;

                                _voiceSource.clip = VoiceController._controller.GetMenuFalloutSound(_audioVisualSettings._announcer);
                                _voiceSource.Play();
                                changed = true;
                            }
                            break;

                    }
                    break;

                // Motion Controls
                case 2:
                    switch(_selectionIndex)
                    {
                        // Activate
                        case 0:
                            if(!_audioVisualSettings._motionControls)
                            {
                                _audioVisualSettings._motionControls = true;
                                changed = true;
                            }
                            break;

                        // Sensitivity
                        case 1:
                            // Motion sensitivity uses the same 0 to 10 range as camera
                            // sensitivity.
                            if(_audioVisualSettings._motionSensitivity < 10)
                            {
                                _audioVisualSettings._motionSensitivity++;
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
    /// Writes every row from _audioVisualSettings by child position under each portion group. For
    /// each row, the two WrapInArrows flags equal the conditions under which ScrollLeft and
    /// ScrollRight would change that value.
    /// </summary>
    protected override void UpdateUI()
    {
        // The integer sensitivity becomes a 0 to 1 bar fill, e.g. 7 gives 0.7.
        float cameraSensitivityBarPosition = _audioVisualSettings._cameraSensitivity / 10.0f;
        UpdateBar(_portionGroups[0].transform.GetChild(0), cameraSensitivityBarPosition);

        // The localization key is built from the value, e.g. an inverted X axis looks up
        // menus.settingsMenu.inverted.
        _portionGroups[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._invertXAxis ? "inverted" : "normal") + "</loc>"), _audioVisualSettings._invertXAxis, !_audioVisualSettings._invertXAxis);
        _portionGroups[0].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._invertYAxis ? "inverted" : "normal") + "</loc>"), _audioVisualSettings._invertYAxis, !_audioVisualSettings._invertYAxis);

        _portionGroups[1].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._shadows ? "on" : "off") + "</loc>"), _audioVisualSettings._shadows, !_audioVisualSettings._shadows);
        _portionGroups[1].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._playVoices ? "on" : "off") + "</loc>"), _audioVisualSettings._playVoices, !_audioVisualSettings._playVoices);
        // Announcer 0 uses one key and any other value uses the other; the flags allow left only
        // at 1 and right only at 0.
        _portionGroups[1].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._announcer == 0 ? "cocoChrissy" : "hostPair") + "</loc>"), _audioVisualSettings._announcer == 1, _audioVisualSettings._announcer == 0);

        // Motion Controls
        _portionGroups[2].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._motionControls ? "on" : "off") + "</loc>"), _audioVisualSettings._motionControls, !_audioVisualSettings._motionControls);
        // Same 0 to 1 mapping as camera sensitivity, e.g. 3 gives 0.3.
        float motionSensitivityBarPosition = _audioVisualSettings._motionSensitivity / 10.0f;
        UpdateBar(_portionGroups[2].transform.GetChild(1), motionSensitivityBarPosition);
    }
}
