/*
 * Shows the icon for one input button: a gamepad sprite chosen by the player's first joystick, or
 * a keyboard sprite looked up by key code, with a child text label added when the keyboard entry
 * has text. SetImage runs in Awake and again from UpdateImage when the player index changes,
 * destroying any earlier label first. Exceptions and missing entries are logged, and with no
 * sprite found the image is hidden.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ControllerIcon : MonoBehaviour
{
	public ButtonIconType _button;
	public KeyCode _keyCode;
	public bool _isKeyboardButton;
	public int _playerIndex;

	// Customize the mapping if this button was rebound
	public bool _customizeKeyboard;
	public InputKeyType _inputKeyType;

	// Custom font data specifically for keyboard icons
	public TMP_FontAsset _font;
	public Material _fontMaterial;

	private Image _image;
	private TextMeshProUGUI _buttonText;

	void Awake()
	{
		_image = GetComponent<Image>();
		SetImage();
	}

	public void UpdateImage(int playerId)
	{
		_playerIndex = playerId;
		// Before Awake has cached the image only the index is stored; Awake's own refresh then
		// uses it.
		if (_image != null) {
			SetImage();
		}
	}

	void SetImage()
	{
		Sprite icon = null;

		// Removing the previous label first keeps repeated refreshes from stacking text objects.
		if (_buttonText != null) {
			Destroy(_buttonText.gameObject);
			_buttonText = null;
		}

		try {
			if (!_isKeyboardButton) {
				// Only the first joystick assigned to the player counts; with none, the icon stays
				// null and the image ends up hidden.
				var controller = Rewired.ReInput.players.GetPlayer(_playerIndex).controllers.Controllers.FirstOrDefault(o => o.type == Rewired.ControllerType.Joystick);
                if (controller != null) {
                    ButtonIcons icons;
                    // Controllers whose name contains "dualshock" in any letter case get
                    // PlayStation icons; every other joystick gets Xbox icons.
                    if (controller.name.ToLower().Contains("dualshock")) {
                        icons = ControllerIconHelper._helper.PsIcons;
                    }
                    else {
                        icons = ControllerIconHelper._helper.XboxIcons;
                    }

                    var config = icons._buttonIconConfigs.FirstOrDefault(o => o._button == _button);
                    if (config == null) {
                        Debug.LogError("Button not found!");
                    }
                    else {
                        icon = config._icon;
                    }
                }
			}
			else {
				// Customize keyboard button based on config data
				if (_customizeKeyboard) {
					// A found binding overwrites the serialized _keyCode; if no config entry
					// matches _inputKeyType, the current _keyCode is kept.
					var input = InputController.GetControllerConfig(PlayerIndexHelper.IntToPlayerIndex(_playerIndex)).
						_keyConfigs.FirstOrDefault(o => o._type == _inputKeyType);
					if (input != null) {
						_keyCode = input._keyCode;
					}
				}

				var config = ControllerIconHelper._helper.KeyboardIcons._keyboardIconConfigs.FirstOrDefault(o => o._keyCode == _keyCode);
				if (config == null) {
					Debug.LogError("Button not found!");
				}
				else {
					if (!string.IsNullOrEmpty(config._text)) {
						var textObj = new GameObject("Text");
						textObj.transform.SetParent(transform, false);
						var rect = textObj.AddComponent<RectTransform>();

						_buttonText = textObj.AddComponent<TextMeshProUGUI>();
						_buttonText.alignment = TextAlignmentOptions.Center;
						_buttonText.font = _font;
						_buttonText.fontSharedMaterial = _fontMaterial;
						_buttonText.text = config._text;
						_buttonText.color = Color.black;

						// Text rect is laid out for a 64px square, so scale it
						// to match the icon's size
						rect.localScale = Vector3.one * Mathf.Max(_image.rectTransform.sizeDelta.x, _image.rectTransform.sizeDelta.y) / 64;

						// Stretched anchors with zero offsets make the label fill the icon's rect.
						rect.anchorMin = Vector2.zero;
						rect.anchorMax = Vector2.one;
						rect.offsetMin = Vector2.zero;
						rect.offsetMax = Vector2.zero;
					}

					icon = config._sprite;
				}
			}
		}
		catch (Exception e) {
			Debug.LogError(e);
		}

		// The sprite is fitted inside a square of the current larger side with its aspect ratio
		// kept: a 64x40 rect with a 100x50 sprite becomes 64x32. Using the larger side keeps the
		// box from shrinking over repeated refreshes.
		_image.sprite = icon;
		if (icon == null) {
			_image.enabled = false;
		}
		else {
			_image.enabled = true;
			var currentSize = Mathf.Max(_image.rectTransform.sizeDelta.x, _image.rectTransform.sizeDelta.y);
			if (icon.rect.width > icon.rect.height) {
				_image.rectTransform.sizeDelta = new Vector2(currentSize, currentSize * (icon.rect.height / icon.rect.width));
			}
			else {
				_image.rectTransform.sizeDelta = new Vector2(currentSize * (icon.rect.width / icon.rect.height), currentSize);
			}
		}
	}
}
