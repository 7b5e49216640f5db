/*
 * Lets the player pick a language from a grid and applies it on confirm. The selection bar copies
 * each cell's position, rotation and scale, and a label shows the chosen language's name. Only a
 * confirmed close sets the localization, stores the language in the settings and saves.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using TMPro;

public class LanguageMenu : PopUpMenu {
    #region VARIABLES
    public Language[] _languages;
    public TextMeshProUGUI _languageName;

    int _worldIndex;
    #endregion

    #region OVERRIDE_FUNCTIONS
    protected override void ResetValues() {
        base.ResetValues();

        // The saved Language value is used as a grid index, so _languages and the grid must follow
        // the enum's order.
        Select((int)GameController._controller.GameSettings._language, true);
    }

    protected override void Select(int index, bool instant = false) {
        _selectionIndex = index;

        Transform targetTransform = _gridLayoutGroup.transform.GetChild(index);

        if (instant) {
            _selectionBar.position = targetTransform.position;
            _selectionBar.rotation = targetTransform.rotation;
            _selectionBar.localScale = targetTransform.localScale;
        }
        else {
            // SetUpdate(true) runs these tweens on unscaled time, so they still play when the time
            // scale is zero.
            _selectionBar.DOMove(targetTransform.position, 0.35f).SetUpdate(true);
            _selectionBar.DORotateQuaternion(targetTransform.rotation, 0.35f).SetUpdate(true);
            _selectionBar.DOScale(targetTransform.localScale, 0.35f).SetUpdate(true);
        }

        // Single throws unless exactly one localization matches the language.
        _languageName.text = LocalizationController._controller._localizations.Single(o => o._language == _languages[index])._name;

        if (!instant && _menuSfx != null) {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override bool OnBeforeDisappeared(bool confirmed) {
        if(confirmed) {
            LocalizationController._controller.SetLocalization(_languages[_selectionIndex]);
            GameController._controller.GameSettings._language = _languages[_selectionIndex];

            GameController.SaveGameSettings();
        }


        MainMenu._menu.SetSubmenu(MainMenu._menu._optionsSubmenu, false);
        MainMenu._menu.ShowModeIcon(true, false);

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed) {
        gameObject.SetActive(false);
    }
    #endregion
}
