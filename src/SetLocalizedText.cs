using UnityEngine;
using TMPro;

public class SetLocalizedText : MonoBehaviour {
    public string _text;

    private void Awake() {
        // Subscribes in Awake, so the LocalizationController instance must exist before this
        // object wakes.
        LocalizationController._controller.OnLocalizationChanged += OnLocalizationChanged;
    }

    private void OnDestroy() {
        LocalizationController._controller.OnLocalizationChanged -= OnLocalizationChanged;
    }

    private void Start() {
        UpdateText();
    }

    private void OnLocalizationChanged(Localization localization) {
        UpdateText();
    }

    private void UpdateText() {
        var textMeshProUGUI = GetComponent<TextMeshProUGUI>();
        
        // With _text empty, the label's current text is used as the key, and kept as the key for
        // later passes, when the label holds localized text.
        string textToLocalize = textMeshProUGUI.text;

        if (!string.IsNullOrEmpty(_text)) {
            textToLocalize = _text;
        }
        _text = textToLocalize;

        textMeshProUGUI.text = LocalizationController.LocalizeText(textToLocalize);
    }
}
