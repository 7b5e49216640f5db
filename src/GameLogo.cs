/*
 * Plays a UI logo's scripted intro and then an endless idle motion, using DOTween tweens and
 * coroutines that step values by hand. Awake makes all five images transparent and records where
 * the ball sits. An owner runs IntroAnimationRoutine to completion and then starts
 * IdleAnimationRoutine, as TitleScreen does. The intro slides and spins the whole logo in and
 * unfolds the paper through a temporary mask holding mirrored copies. It then brings in the ball
 * and title, punches each in turn, shifts the logo sideways and may fade in the demo and deluxe
 * badges. The idle loop alternates ball spins with title punches.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameLogo : MonoBehaviour
{
    [Header("Settings")]
    public float _initDelay;
    public float _unfoldDelay;
    /// <summary>
    /// Used both as the length of the logo's slide and spin and, halved, as the length of each of
    /// the paper's two unfold phases.
    /// </summary>
    public float _unfoldDuration;
    /// <summary>
    /// Shared by the ball and title entries, the punches, the sideways shift and the badge fades,
    /// and doubled for the idle title punches.
    /// </summary>
    public float _aniDuration;
    public float _appearDelay;
    public float _punchDelay;
    public float _ballWobbleDuration;
    public float _wobbleInterval;
    public float _shiftOffset;

    [Header("UI Elements")]
    public Image _paper;
    public Image _ball;
    public Image _title;
    public Image _demo;
    public Image _deluxe;

    private RectTransform _gameLogo;
    /// <summary>
    /// Captured in Awake before anything moves the ball, so AnimateBall can tween it back to its
    /// layout position.
    /// </summary>
    private Vector3 _ballInitPos;

    #region Main Methods

    private void Awake()
    {
        _gameLogo = GetComponent<RectTransform>();

        // Zero alpha hides each image until its intro step reveals it; the paper is set straight
        // to opaque rather than faded.
        _paper.color = new Color(1f, 1f, 1f, 0f);
        _ball.color = new Color(1f, 1f, 1f, 0f);
        _title.color = new Color(1f, 1f, 1f, 0f);
        _demo.color = new Color(1f, 1f, 1f, 0f);
        _deluxe.color = new Color(1f, 1f, 1f, 0f);

        _ballInitPos = _ball.rectTransform.anchoredPosition;
    }

    #endregion

    #region Non-Task Methods

    public IEnumerator IntroAnimationRoutine()
    {
        yield return new WaitForSeconds(_initDelay);

        FadeIn();

        AnimatePaper();

        // Waits out AnimatePaperRoutine, which takes its delay plus two halves of _unfoldDuration;
        // e.g. 0.5 + 1.0 means the ball starts 1.5 s after the paper.
        yield return new WaitForSeconds(_unfoldDelay + _unfoldDuration);

        AnimateBall();

        yield return new WaitForSeconds(_appearDelay);

        AnimateTitle();

        yield return new WaitForSeconds(_aniDuration);

        // Paper, ball and title are punched in that order, each started _punchDelay after the one
        // before.
        _paper.transform.DOPunchScale(Vector3.one * 0.2f, _aniDuration, 3);

        yield return new WaitForSeconds(_punchDelay);

        _ball.transform.DOPunchScale(Vector3.one * 0.2f, _aniDuration, 3);

        yield return new WaitForSeconds(_punchDelay);

        _title.transform.DOPunchScale(Vector3.one * 0.2f, _aniDuration, 3);

        yield return new WaitForSeconds(1f);

        // The target is the current position plus _shiftOffset on x, so the shift is relative to
        // wherever the logo ends up.
        _gameLogo.DOAnchorPos(new Vector2(_gameLogo.anchoredPosition.x + _shiftOffset, _gameLogo.anchoredPosition.y), _aniDuration);

        if (DemoController.Enabled)
        {
            yield return new WaitForSeconds(_aniDuration);

            _demo.DOFade(1f, _aniDuration);
        }

        // If both badges show, each one waits _aniDuration after the step before it, so the deluxe
        // badge follows the demo badge.
        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
        {
            yield return new WaitForSeconds(_aniDuration);

            _deluxe.DOFade(1f, _aniDuration);
        }
    }

    /// <summary>
    /// Never ends, so the caller must stop it or destroy the object. One cycle lasts four
    /// intervals: ball spin, title scale punch, ball spin, title rotation punch.
    /// </summary>
    public IEnumerator IdleAnimationRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(_wobbleInterval);

            WobbleBall();

            yield return new WaitForSeconds(_wobbleInterval);

            WobbleTitleScale();

            yield return new WaitForSeconds(_wobbleInterval);

            WobbleBall();

            yield return new WaitForSeconds(_wobbleInterval);

            WobbleTitleRotation();
        }
    }

    #endregion

    #region Main Methods

    private void FadeIn()
    {
        Vector2 initPos = _gameLogo.anchoredPosition;

        // Vector2.up * 1000 also sets x to 0, so the logo drops in from above to the position
        // captured just before.
        _gameLogo.anchoredPosition = Vector2.up * 1000f;
        _gameLogo.DOAnchorPos(initPos, _unfoldDuration);

        _gameLogo.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        _gameLogo.transform.DORotate(Vector3.zero, _unfoldDuration);
    }

    private void AnimatePaper()
    {
        _paper.color = Color.white;

        StartCoroutine(AnimatePaperRoutine());
    }

    /// <summary>
    /// Builds a half-size clone of the paper as a clipping mask, drawn behind its siblings, over
    /// the paper's bottom-left part. It widens the mask to full width, then grows it to full
    /// height. Mirrored, greyed copies slide out as folded backs. Afterwards the paper returns to
    /// its parent and the mask is destroyed along with both copies.
    /// </summary>
    private IEnumerator AnimatePaperRoutine()
    {
        Image paperMask = Instantiate(_paper, _paper.transform.parent);
        paperMask.transform.SetAsFirstSibling();

        Vector2 paperMaskInitSize = paperMask.rectTransform.sizeDelta;
        // Vector2 times Vector2 scales each axis; e.g. a 200x100 paper moves the mask by (-50,
        // -25), and the next line makes it 100x50.
        paperMask.rectTransform.anchoredPosition += new Vector2(-1f, -1f) * paperMaskInitSize * 0.25f;
        paperMask.rectTransform.sizeDelta = Vector2.Scale(paperMaskInitSize, new Vector2(0.5f, 0.5f));

        // Under the mask with a bottom-left anchor, the paper stays in place while the mask's
        // growth reveals more of it.
        _paper.transform.SetParent(paperMask.transform);
        _paper.rectTransform.SetAnchor(AnchorPresets.BottomLeft);

        Image verCopy = Instantiate(_paper, paperMask.transform);
        verCopy.transform.localScale = new Vector3(1f, -1f, 1f);
        verCopy.color = new Color(0.9f, 0.9f, 0.9f);

        Image horCopy = Instantiate(_paper, paperMask.transform);
        horCopy.transform.localScale = new Vector3(-1f, 1f, 1f);
        horCopy.color = new Color(0.8f, 0.8f, 0.8f);

        paperMask.GetComponent<Image>().sprite = null;
        // With no sprite and showMaskGraphic off, the mask clips its children without drawing
        // anything itself.
        paperMask.gameObject.AddComponent<Mask>().showMaskGraphic = false;

        yield return new WaitForSeconds(_unfoldDelay);

        float timer = 0f;
        float duration = _unfoldDuration * 0.5f;

        while (timer < duration)
        {
            // Clamping to duration makes the last frame land exactly on rate 1, so the mask ends
            // at full size.
            timer = Mathf.Min(timer + Time.deltaTime, duration);

            float rate = timer / duration;

            paperMask.rectTransform.sizeDelta = new Vector2(paperMaskInitSize.x * (0.5f + rate / 2f), paperMask.rectTransform.sizeDelta.y);
            // Keeps the mask's left edge fixed as it widens; at rate 0.5 the width is 0.75 of
            // full, and x = -(1 - 0.75) / 2 = -0.125 of the full width.
            paperMask.rectTransform.anchoredPosition = new Vector2(-(paperMaskInitSize.x - paperMask.rectTransform.sizeDelta.x) / 2f, paperMask.rectTransform.anchoredPosition.y);

            horCopy.rectTransform.anchoredPosition = new Vector2(horCopy.rectTransform.sizeDelta.x * Mathf.Lerp(0.5f, 1.5f, rate), horCopy.rectTransform.sizeDelta.y / 2f);

            yield return null;
        }

        timer = 0f;

        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, duration);

            float rate = timer / duration;

            paperMask.rectTransform.sizeDelta = new Vector2(paperMask.rectTransform.sizeDelta.x, paperMaskInitSize.y * (0.5f + rate / 2f));
            paperMask.rectTransform.anchoredPosition = new Vector2(paperMask.rectTransform.anchoredPosition.x, -(paperMaskInitSize.y - paperMask.rectTransform.sizeDelta.y) / 2f);

            verCopy.rectTransform.anchoredPosition = new Vector2(verCopy.rectTransform.sizeDelta.x / 2f, verCopy.rectTransform.sizeDelta.y * Mathf.Lerp(0.5f, 1.5f, rate));

            yield return null;
        }

        // SetParent keeps the world position by default, so the paper stays put when it leaves the
        // mask.
        _paper.transform.SetParent(paperMask.transform.parent);
        _paper.transform.SetAsFirstSibling();

        Destroy(paperMask.gameObject);
    }

    private void AnimateBall()
    {
        _ball.DOFade(1f, _aniDuration);

        // Offsets the ball from its current position, so the tween back to _ballInitPos only reads
        // as a 325-unit roll if the ball starts at that position.
        _ball.rectTransform.anchoredPosition += Vector2.left * 325f;

        _ball.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        _ball.rectTransform.DOAnchorPos(_ballInitPos, _aniDuration);
        _ball.transform.DORotate(Vector3.zero, _aniDuration);
    }

    private void AnimateTitle()
    {
        _title.DOFade(1f, _aniDuration);

        _title.transform.eulerAngles = new Vector3(0f, 0f, -90f);
        _title.transform.localScale = Vector2.one * 1.5f;
        _title.transform.DOScale(1f, _aniDuration);
        _title.transform.DORotate(Vector3.zero, _aniDuration);
    }

    private void WobbleBall()
    {
        StartCoroutine(WobbleBallRoutine());
    }

    private IEnumerator WobbleBallRoutine()
    {
        float timer = 0f;

        while (timer < _ballWobbleDuration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, _ballWobbleDuration);

            // With eased rate r, the ball turns r * 720 degrees and scales by 1 + 0.1 *
            // PingPong(2r, 1); e.g. r = 0.25 gives 180° and 1.05, and r = 0.5 gives 360° and the
            // 1.1 peak.
            float rate = MathHelper.SmoothLerpEnd(timer / _ballWobbleDuration);
            float pingpong = Mathf.PingPong(rate * 2f, 1f);

            _ball.transform.eulerAngles = new Vector3(0f, 0f, rate * 720f);
            _ball.transform.localScale = Vector3.one + Vector3.one * pingpong * 0.1f;

            yield return null;
        }
    }

    private void WobbleTitleScale()
    {
        _title.transform.DOPunchScale(Vector3.one * 0.1f, _aniDuration * 2f, 5);
    }

    private void WobbleTitleRotation()
    {
        _title.transform.DOPunchRotation(new Vector3(0f, 0f, 10f), _aniDuration * 2f, 5);
    }

    #endregion
}
