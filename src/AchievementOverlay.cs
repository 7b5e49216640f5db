/*
 * Keeps a single overlay alive across scene loads that shows an achievement notification: it fills
 * the panel with the achievement's sprite and localized title, then slides it in and back out with
 * DOTween. Start records the panel's resting x position. The slide-in goes to the negated value
 * and the slide-out returns to it, so the resting x is expected to be the hidden, off-screen spot.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementOverlay : MonoBehaviour {
    #region Variables

    // Singleton.
    public static AchievementOverlay _overlay;

    // References.
    public RectTransform _notification;
    public Image _image;
    public TextMeshProUGUI _achievementTitle;

    // Data.
    private float _offset;

    #endregion

    #region MonoBehaviour Implementation

    private void Awake() {
        // Only the first overlay is kept across scene loads; a later copy removes itself.
        if (_overlay != null) {
            Destroy(gameObject);
            return;
        }
        _overlay = this;
        DontDestroyOnLoad(this);
    }

    private void Start() {
        // Read once; both slide targets come from it, e.g. a resting x of 300 slides to -300 and
        // later back to 300.
        _offset = _notification.anchoredPosition.x;
    }

    #endregion

    #region Main Implementation

    public void UnlockAchievement(AchievementId achievementId) {
        // Reconstruct sprite & text.
        var data = AchievementHelper._helper.GetAchievement(achievementId);
        _image.sprite = data._image;

        // The key uses the lowercased enum name, e.g. an id named Foo gives
        // "achievements.foo.title".
        var key = $"achievements.{achievementId.ToString().ToLower()}.title";
        _achievementTitle.text = LocalizationController.LocalizeText($"<loc>{key}</loc>");

        StartCoroutine(AnimateNotificationRoutine());
    }

    private IEnumerator AnimateNotificationRoutine() {
        // Slide in.
        _notification.DOAnchorPosX(-_offset, 1f);
        // The realtime wait keeps the three-second hold running while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(3f);
        _notification.DOAnchorPosX(_offset, 0.5f);
    }

    #endregion
}
