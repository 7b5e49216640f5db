/*
 * Changes the audio settings with left and right input and redraws their labels. A child "Voice"
 * object with its own source and reverb filter plays a preview when the announcer changes. On the
 * bottom bar, left and right only move the selection. In the first settings group, each row
 * changes a setting within its limits. UpdateUI runs after every scroll, but the select sound
 * plays only when a value actually changed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsMenu : SettingsMenu
{
    private AudioSource _voiceSource;
    private AudioReverbFilter _reverbFilter;

    protected override void Awake()
    {
        base.Awake();

        // The preview plays on its own child source so it does not cut off the menu sound effects
        // on _audioSource.
        var voiceObject = new GameObject("Voice");
        voiceObject.transform.SetParent(transform, false);
        _voiceSource = voiceObject.AddComponent<AudioSource>();
        _voiceSource.playOnAwake = false;
        _reverbFilter = voiceObject.AddComponent<AudioReverbFilter>();
        // The decay time is set once here, and the filter is later turned on or off depending on
        // the announcer choice.
        _reverbFilter.decayTime = GameController.BRIAN_REVERB_DECAY;
    }

    protected override void ScrollLeft()
    {
        // On the bottom bar, left only moves the selection and stops at index 0. No setting
        // changes.
        if (_currentGroup == _bottomBarGroup)
        {
            if (_selectionIndex > 0)
                Select(_selectionIndex - 1);
            return;
        }

        bool scrolled = false;

        // Only the first portion group is handled. For any other group, index matches no case and
        // nothing changes.
        int index = System.Array.IndexOf(_portionGroups, _currentGroup);
        switch (index)
        {
            // Audio-Visual
            case 0:
            switch (_selectionIndex)
            {
                // Master Volume
                case 0:
                    // Volume is an integer step from 0 to 10, so this stops at 0.
                    if (_audioVisualSettings._audioVolume > 0)
                    {
                        _audioVisualSettings._audioVolume--;
                        scrolled = true;
                    }
                    break;

                // Background Music
                case 1:
                    if (_audioVisualSettings._playBgm)
                    {
                        _audioVisualSettings._playBgm = false;
                        scrolled = true;
                    }
                    break;

                // Voice Effects
                case 2:
                    if (_audioVisualSettings._playVoices)
                    {
                        _audioVisualSettings._playVoices = false;
                        scrolled = true;
                    }
                    break;

                // Announcer
                case 3:
                    // The announcer has only the values 0 and 1. Reverb is on only for value 1,
                    // and the matching clip plays at once as a preview.
                    if (_audioVisualSettings._announcer > 0)
                    {
                        _audioVisualSettings._announcer--;

                        _reverbFilter.enabled = _audioVisualSettings._announcer == 1;
                        _voiceSource.clip = VoiceController._controller.GetMenuFalloutSound(_audioVisualSettings._announcer);
                        _voiceSource.Play();

                        scrolled = true;
                    }
                    break;
            }
            break;
        }


        // Runs even when nothing changed, so the labels always reflect the current values.
        UpdateUI();

        if (scrolled)
        {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override void ScrollRight()
    {
        if (_currentGroup == _bottomBarGroup)
        {
            // Right stops at the last child of the bar, so the selection never goes past its
            // entries.
            if (_selectionIndex < _currentGroup.transform.childCount - 1)
                Select(_selectionIndex + 1);
            return;
        }

        bool scrolled = false;

        int index = System.Array.IndexOf(_portionGroups, _currentGroup);
        switch (index)
        {
            // Audio-Visual
            case 0:
            switch (_selectionIndex)
            {
                // Master Volume
                case 0:
                    // Stops at 10, the top of the range that UpdateUI divides by.
                    if (_audioVisualSettings._audioVolume < 10)
                    {
                        _audioVisualSettings._audioVolume++;
                        scrolled = true;
                    }
                    break;

                // Background Music
                case 1:
                    if (!_audioVisualSettings._playBgm)
                    {
                        _audioVisualSettings._playBgm = true;
                        scrolled = true;
                    }
                    break;

                // Voice Effects
                case 2:
                    if (!_audioVisualSettings._playVoices)
                    {
                        _audioVisualSettings._playVoices = true;
                        scrolled = true;
                    }
                    break;

                // Announcer
                case 3:
                    // With only two values, this is the step from 0 to 1.
                    if (_audioVisualSettings._announcer < 1)
                    {
                        _audioVisualSettings._announcer++;

                        _reverbFilter.enabled = _audioVisualSettings._announcer == 1;
                        _voiceSource.clip = VoiceController._controller.GetMenuFalloutSound(_audioVisualSettings._announcer);
                        _voiceSource.Play();

                        scrolled = true;
                    }
                    break;
            }
            break;
        }

        UpdateUI();

        if (scrolled)
        {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override void UpdateUI()
    {
        // Volume 7 gives a fill of 0.7.
        float fill = _audioVisualSettings._audioVolume / 10f;
        UpdateBar(_portionGroups[0].transform.GetChild(0), fill);

        // The two flags are true just when ScrollLeft or ScrollRight would change the value. On
        // can go left and off can go right. The label key is built from the on or off state.
        _portionGroups[0].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._playBgm ? "on" : "off") + "</loc>"), _audioVisualSettings._playBgm, !_audioVisualSettings._playBgm);

        _portionGroups[0].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._playVoices ? "on" : "off") + "</loc>"), _audioVisualSettings._playVoices, !_audioVisualSettings._playVoices);

        // Announcer 0 can only go right and 1 can only go left, so the flags mirror the checks in
        // the scroll methods.
        _portionGroups[0].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = WrapInArrows(LocalizationController.LocalizeText("<loc>menus.settingsMenu." + (_audioVisualSettings._announcer == 0 ? "announcerPairA" : "announcerPairB") + "</loc>"), _audioVisualSettings._announcer == 1, _audioVisualSettings._announcer == 0);
    }
}
