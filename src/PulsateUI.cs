/*
 * Repeatedly spawns a growing, fading copy of a sprite behind this UI image while pulsing is
 * switched on. PulsateOnEnable only sets the flag, so the loop starts the next time the object is
 * enabled. StopPulsating lets the running loop end after its current wait. With the defaults, each
 * cycle takes 1.5 seconds: a 0.5 s pulse, then a 1 s pause.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PulsateUI : MonoBehaviour
{
    public Sprite   _pulsatingSprite;
    public float    _waitDelay = 1.0f;
    public float    _pulseDuration = 0.5f;

    private Image   _image;
    private Image   _pulsatingImage;
    private bool    _pulsate;

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    void OnEnable()
    {
        if(_pulsate)
            StartCoroutine(PulsateRoutine());
    }

    void OnDisable()
    {
        // Destroy pulsating image if there is one
        if(_pulsatingImage != null)
            Destroy(_pulsatingImage.gameObject);
    }

    public void PulsateOnEnable()
    {
        _pulsate = true;
    }

    public void StopPulsating()
    {
        _pulsate = false;
    }

    private IEnumerator PulsateRoutine()
    {
        while(_pulsate)
        {
            // Create a new image as the child of its parent so it's rendered right below this image
            _pulsatingImage = new GameObject("Pulse Effect").AddComponent<Image>();
            _pulsatingImage.transform.SetParent(transform.parent);
            // As the first sibling under the shared parent, the pulse draws before, and therefore
            // behind, the other siblings.
            _pulsatingImage.transform.SetAsFirstSibling();
            _pulsatingImage.sprite = _pulsatingSprite;
            _pulsatingImage.SetNativeSize();
            _pulsatingImage.rectTransform.anchorMin = Vector2.one * 0.5f;
            _pulsatingImage.rectTransform.anchorMax = Vector2.one * 0.5f;
            _pulsatingImage.transform.position = transform.position;
            _pulsatingImage.transform.localScale = transform.localScale;

            // Grows to twice this image's scale while fading to transparent over the same
            // duration.
            _pulsatingImage.transform.DOScale(transform.localScale * 2.0f, _pulseDuration);
            _pulsatingImage.DOFade(0.0f, _pulseDuration);

            yield return new WaitForSeconds(_pulseDuration);
            
            Destroy(_pulsatingImage.gameObject);

            yield return new WaitForSeconds(_waitDelay);
        }
    }
}
