/*
 * Runs the scrolling credits scene. Start clones a text template once per entry allowed on the
 * current platform, totals the layout height, starts the music and builds the sky and decorations.
 * Update scrolls the layout upward each frame, pins the final logo near the end and fades to the
 * main menu when the scroll passes the end or Cancel is pressed. A coroutine triggers each text's
 * animation in order as the scroll reaches it, and holding Confirm or Pause speeds both up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{
    public float _scrollSpeed;
    public TextAniBase _creditsTextTemplate;
    public VerticalLayoutGroup _layoutGroup;
    public AudioClip _music;
    public CreditsEntry[] _creditsEntries;
    public RectTransform _finalLogo;

    float _scrollPos;
    float _fullCreditsHeight;

    Vector2 _layoutInitPos;
    RectTransform _canvasRect;
    RectTransform _layoutRect;

    Queue<TextAniBase> _creditsTexts = new Queue<TextAniBase>();

    void Start()
    {
        int initialChildCount = _layoutGroup.transform.childCount;
        _layoutRect = _layoutGroup.GetComponent<RectTransform>();
        _layoutInitPos = _layoutRect.anchoredPosition;
        _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        // Height starts as the sum of the layout's existing children, then the template's own
        // height is removed because the template is destroyed after cloning.
        _fullCreditsHeight = _layoutGroup.transform.Cast<Transform>().Sum(o => o.GetComponent<RectTransform>().sizeDelta.y);
        _fullCreditsHeight -= _creditsTextTemplate.GetComponent<RectTransform>().sizeDelta.y;
        // An entry with an empty platform list shows everywhere; otherwise only on the listed
        // platforms.
        foreach (var creditsEntry in _creditsEntries.Where(o => o._onlyShowOn.Length == 0 || o._onlyShowOn.Contains(Application.platform)).ToArray()) {
            var text = Instantiate(_creditsTextTemplate, _creditsTextTemplate.transform.parent);
            // The child count already includes the new clone, so the first clone goes to sibling
            // index 1, the second to 2 and so on, keeping entries in list order.
            text.transform.SetSiblingIndex(_layoutGroup.transform.childCount - initialChildCount);
            _creditsTexts.Enqueue(text);

            var textObj = text.GetComponent<TextMeshProUGUI>();
            textObj.text = LocalizationController.LocalizeText(creditsEntry._text);

            var rectTrans = text.GetComponent<RectTransform>();

            if (creditsEntry._isHeader) {
                textObj.fontStyle = FontStyles.Bold;
                textObj.color = Color.yellow;
                // Headers get height 250, which also feeds the total height and that text's
                // animation delay.
                rectTrans.sizeDelta = new Vector2(rectTrans.anchoredPosition.x, 250.0f);
            }
            else {
                textObj.text = "    " + textObj.text;
            }

            _fullCreditsHeight += rectTrans.sizeDelta.y;
        }
        Destroy(_creditsTextTemplate.gameObject);

        StartCoroutine(AnimateTextRoutine());

        var source = MusicController.GetAudioSource();
        source.clip = _music;
        source.Play();

        // The backdrop reuses the alpine decorations except the one named Clouds, plus the moon
        // sky and its Stars decoration.
        foreach (var decoration in GameController._controller.AlpineAssets._decorations.Where(o => o.name != "Clouds")) {
            Instantiate(decoration);
        }

        var assets = GameController._controller.MoonAssets;
        RenderSettings.skybox = assets._sky;
        Instantiate(assets._decorations.First(o => o.name == "Stars"));
    }

    void Update()
    {
        var moveSpeed = _scrollSpeed * GetScrollSpeedFactor();
        // Speed is base times 1.5, or times 6 while Confirm or Pause is held; e.g. base 100 moves
        // 150 units per second. The end is reached once the layout has risen half the canvas
        // height plus the total credits height.
        _scrollPos += moveSpeed * Time.deltaTime;
        _layoutRect.anchoredPosition = _layoutInitPos + Vector2.up * _scrollPos;

        // If the credits have finished...
        if (_layoutRect.anchoredPosition.y > _canvasRect.sizeDelta.y / 2 + _fullCreditsHeight ||
            InputController.GetKeyPressed(InputKeyType.Cancel, PlayerIndex.Any)) {
            // Return to the main menu
            if (!FadeController._controller.Fading)
                FadeController._controller.FadeOut("Main Menu");
        }

        // Once the scroll comes within half the logo's height of the total, the logo is reparented
        // to this object and center-anchored, so it no longer follows the scrolling layout.
        if (_layoutRect.anchoredPosition.y > _fullCreditsHeight - _finalLogo.sizeDelta.y / 2) {
            _finalLogo.transform.SetParent(transform);
            _finalLogo.SetAnchor(new Vector2(0.5f, 0.5f));
        }
    }

    IEnumerator AnimateTextRoutine()
    {
        while (_creditsTexts.Count > 0) {
            var creditsText = _creditsTexts.Dequeue();
            // Each text waits its own height in base-speed seconds: a 150-unit text at speed 100
            // gives 1.5, which drains in one real second at factor 1.5, matching the 150 units
            // scrolled.
            var timer = creditsText.GetComponent<RectTransform>().sizeDelta.y / _scrollSpeed;
            while (timer > 0.0f) {
                timer -= Time.deltaTime * GetScrollSpeedFactor();
                yield return null;
            }

            creditsText.AnimateText();
        }
    }

    public float GetScrollSpeedFactor()
    {
        // Shared by the scroll and the text timers so both stay in step.
        return InputController.GetKey(InputKeyType.Confirm, PlayerIndex.Any) ||
               InputController.GetKey(InputKeyType.Pause, PlayerIndex.Any) ? 6.0f : 1.5f;
    }
}
