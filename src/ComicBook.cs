/*
 * Opens each transform in _pages in turn. After _openDelay, each page gets its own coroutine that
 * raises and swings it open over _openDuration, and the next page starts _waitDelay later. A
 * separate coroutine plays the turn clip once after _sfxDelay.
 */
using System.Collections;
using UnityEngine;

public class ComicBook : MonoBehaviour
{
    public Transform[] _pages;
    public float _openDelay;
    public float _openDuration;
    public float _waitDelay;
    public float _sfxDelay;
    public AudioClip _sfxTurn;
    public float _baseY;
    public float _yPadding;

    private AudioSource _audioSource;


    private IEnumerator Start()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.clip = _sfxTurn;
        _audioSource.playOnAwake = false;

        StartCoroutine(PlaySoundRoutine());

        yield return new WaitForSeconds(_openDelay);

        int pageCount = _pages.Length;
        for (int i = 0; i < pageCount; i++)
        {
            // The start height is local Y, as the loop writes it.
            float startY = _pages[i].transform.localPosition.y;
            // Each page ends one padding step above the previous one so opened pages stack: with
            // _baseY 0 and _yPadding 0.01, index 2 ends at local Y 0.03.
            float endY = _baseY + (_yPadding * (i+1));
            StartCoroutine(OpenPageRoutine(_pages[i], startY, endY));

            yield return new WaitForSeconds(_waitDelay);
        }
    }

    private IEnumerator OpenPageRoutine(Transform page, float startY, float endY)
    {
        float timer = 0;
        while (timer < _openDuration)
        {
            // The clamp makes the last frame land exactly on percentage 1, which also ends the
            // loop.
            timer = Mathf.Min(timer + Time.deltaTime, _openDuration);
            float percentage = MathHelper.SmoothLerpAmount(timer / _openDuration);

            Vector3 position = page.transform.localPosition;
            position.y = Mathf.Lerp(startY, endY, percentage);
            page.transform.localPosition = position;

            // The X angle goes from -90 when closed to 80 when fully open; Y and Z stay fixed.
            page.transform.localRotation = Quaternion.Euler(-90f + (1 * percentage * 170f), -90, 90);

            yield return null;
        }
    }

    private IEnumerator PlaySoundRoutine()
    {
        yield return new WaitForSeconds(_sfxDelay);

        _audioSource.Play();
    }
}
