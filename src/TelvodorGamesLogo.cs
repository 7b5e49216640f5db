using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Studio logo: fades in, loads assets, stays for a minimum time, then moves on.
/// </summary>
public class TelvodorGamesLogo : MonoBehaviour
{
    public Init _init;

    public float _minShowDuration = 2f;
    public float _initScale;
    public float _finalScale;
    public float _fadeDuration;
    public float _scaleDuration;

    private Image _image;

    private void Awake()
    {
        _image = GetComponent<Image>();
        // The logo starts fully transparent and at the initial scale so the first frame shows
        // nothing.
        _image.color = new Color(1f, 1f, 1f, 0f);
        _image.transform.localScale = Vector3.one * _initScale;
    }

    // Start is called before the first frame update
    private IEnumerator Start()
    {
        // Wait until fading is done.
        while (FadeController._controller.Fading) {
            yield return null;
        }

        // Fade in logo.
        _image.DOFade(1f, _fadeDuration);
        _image.transform.DOScale(_finalScale, _scaleDuration);
        // Only the scale duration is waited; if fading is longer it is still running when loading
        // starts.
        yield return new WaitForSeconds(_scaleDuration);

        // Start loading.
        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        yield return StartCoroutine(_init.LoadAssets());
        sw.Stop();

        // Wait additional time if elapsed time is insufficient.
        var elapsedTime = (float)sw.Elapsed.TotalSeconds;
        if(elapsedTime < _minShowDuration) {
            // Example: with a minimum of 2 s and loading taking 0.5 s, the logo stays another 1.5
            // s.
            yield return new WaitForSeconds(_minShowDuration - elapsedTime);
        }

        // Fade out logo.
        _image.DOFade(0f, _fadeDuration);
        yield return new WaitForSeconds(_fadeDuration);

        // Determine scene to load.
        var sceneToLoad = DemoController.Enabled ? "Title Screen" : "Intro";

        // Load the next scene.
        FadeController._controller.FadeOut(sceneToLoad);
    }
}
