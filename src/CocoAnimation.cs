/*
 * Slides a UI image between its starting anchored position and an offscreen position, and while
 * onscreen makes it hop in place on a repeating delay. Awake records the starting position as the
 * onscreen target, so the image must begin where it should appear. SetImage changes the sprite and
 * recomputes the offscreen target from the new size. Movement uses DOTween tweens on the anchored
 * position.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CocoAnimation : MonoBehaviour
{
    public float _jumpDelay = 3.5f;
    public float _moveDuration = 1.0f;

    public bool IsOnscreen { get; private set; }

    RectTransform _rectTrans;

    Vector2 _onscreenPos;
    Vector2 _offscreenPos;

    Coroutine _jumpRoutine;

    void Awake()
    {
        IsOnscreen = true;
        _rectTrans = GetComponent<RectTransform>();
        _onscreenPos = _rectTrans.anchoredPosition;
        UpdateOffscreenPos();
    }

    public void MoveOffscreen(bool instant = false)
    {
        IsOnscreen = false;
        if (instant) {
            _rectTrans.anchoredPosition = _offscreenPos;
        }
        else {
            _rectTrans.DOAnchorPos(_offscreenPos, _moveDuration);
        }

        if (_jumpRoutine != null) {
            // Stopping the hop loop here keeps its next hop, which tweens toward the onscreen
            // position, from pulling the image back into view.
            StopCoroutine(_jumpRoutine);
        }
    }

    public void MoveOnscreen(bool instant)
    {
        IsOnscreen = true;
        if (instant) {
            _rectTrans.anchoredPosition = _onscreenPos;
        }
        else {
            _rectTrans.DOAnchorPos(_onscreenPos, _moveDuration);
        }

        // An earlier hop loop is stopped first, so only one loop runs and MoveOffscreen stops it.
        if (_jumpRoutine != null) {
            StopCoroutine(_jumpRoutine);
        }
        _jumpRoutine = StartCoroutine(JumpRoutine());
    }

    public void SetImage(Sprite sprite)
    {
        var image = GetComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
        UpdateOffscreenPos();
    }

    void UpdateOffscreenPos()
    {
        // Offscreen x is half the scaled width, e.g. width 200 at scale 1.5 gives x 150; y keeps
        // the current anchored y.
        _offscreenPos = new Vector2(_rectTrans.sizeDelta.x * _rectTrans.localScale.x / 2.0f, _rectTrans.anchoredPosition.y);
    }

    IEnumerator JumpRoutine()
    {
        while (true) {
            yield return new WaitForSeconds(_jumpDelay);
            // Each hop returns to the onscreen position with height 15, two jumps and one second
            // duration, after every _jumpDelay seconds.
            _rectTrans.DOJumpAnchorPos(_onscreenPos, 15.0f, 2, 1.0f);
        }
    }
}
