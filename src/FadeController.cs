/*
 * Runs a persistent singleton screen transition. A shader-driven FadeObject shrinks on fade-out
 * and grows on fade-in, with its size scaled to the screen shape. A full-screen fade-out can carry
 * a scene name; the scene then loads asynchronously behind a loading label, and the fade-in starts
 * only after the load completes and a lag-spike wait. Fades can also run inside a given
 * RectTransform, each on its own copy of the fade object; a full-screen fade-out destroys those
 * copies and stops their coroutines. OnFadedOut listeners are told after each fade-out which
 * container, scene and reason applied.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeController : MonoBehaviour
{
    public static FadeController _controller;

    public Action<FadedArgs> OnFadedOut;

    public FadeObject _fadeObject;
    public float _fadeDuration;
    public CanvasGroup _loadingGroup;
    public TMPro.TextMeshProUGUI _loadingText;

    private List<FadeObject> _fadeObjects = new List<FadeObject>();
    private Dictionary<RectTransform, Coroutine> _coroutines = new Dictionary<RectTransform, Coroutine>();

    private string _scene;
    private FadeReason _reason;
    private RectTransform _fadeContainer;
    /// <summary>
    /// Starts true so Fading reports busy until Start has sized the fade object after the first
    /// frame.
    /// </summary>
    private bool _fading = true;
    public bool Fading => _fading;
    /// <summary>
    /// False while an async scene load is pending, so a fade-out finishing in that time does not
    /// fade back in early; SceneLoaded sets it back to true.
    /// </summary>
    private bool _finalizeFadeOut = true;
    private Tweener _loadingGroupTweener;
    private float _scaleFactor;
    /// <summary>
    /// One-shot flag: the next step of a running fade waits for a lag spike instead of advancing
    /// its timer.
    /// </summary>
    private bool _prepareForLagSpike;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later duplicate.
    /// </summary>
    private void Awake()
    {
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        ScreenResolutionChangeDetector._detector.OnResolutionChanged += OnResolutionChanged;
    }

    private void OnDisable()
    {
        ScreenResolutionChangeDetector._detector.OnResolutionChanged -= OnResolutionChanged;
    }

    /// <summary>
    /// Waits for the end of the first frame before computing the scale factor, then sets the
    /// full-screen object to size 1, the size a fade-in ends at.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        OnResolutionChanged();

        _loadingGroup.alpha = 0.0f;
        _loadingGroup.gameObject.SetActive(false);

        _fadeObject._size = 1.0f;
        _fadeObject.ApplySize(_scaleFactor);

        _fading = false;
    }

    public void FadeIn()
    {
        StartCoroutine(FadeInRoutine());
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOutRoutine());
    }

    public void FadeOut(string sceneName)
    {
        _scene = sceneName;
        StartCoroutine(FadeOutRoutine());
    }

    /// <summary>
    /// Scene and reason stay set until FinalizeFadeOut clears them, and are passed to OnFadedOut
    /// listeners.
    /// </summary>
    public void FadeOut(string sceneName, FadeReason reason)
    {
        _scene = sceneName;
        _reason = reason;
        StartCoroutine(FadeOutRoutine());
    }

    /// <summary>
    /// Records the coroutine per container so a later full-screen fade-out can stop it; a second
    /// fade on the same container replaces the stored entry.
    /// </summary>
    public void FadeOut(RectTransform fadeContainer)
    {
        var coroutine = StartCoroutine(FadeOutRoutine(fadeContainer));
        _coroutines[fadeContainer] = coroutine;
    }

    /// <summary>
    /// Turns off finalizing so nothing fades back in until SceneLoaded runs, and fades the loading
    /// group in over 0.5 s.
    /// </summary>
    public void LoadSceneAsync(string scene)
    {
        _finalizeFadeOut = false;

        SceneManager.LoadSceneAsync(scene).completed += SceneLoaded;

        _loadingGroup.gameObject.SetActive(true);
        _loadingGroupTweener = _loadingGroup.DOFade(1.0f, 0.5f);
    }

    public void PrepareForLagSpike()
    {
        _prepareForLagSpike = true;
    }

    public void SetLoadingText()
    {
        var localizedText = _loadingText.gameObject.AddComponent<SetLocalizedText>();
        localizedText._text = "<loc>loading</loc>";
    }

    private IEnumerator FadeInRoutine(RectTransform fadeContainer = null)
    {
        var waitWhilePaused = fadeContainer != null;

        yield return StartCoroutine(FadeRoutine(fadeContainer, true, waitWhilePaused));

        if (fadeContainer == null)
        {
            _fading = false;
        }
    }

    /// <summary>
    /// Order matters: listeners are notified first, then a full-screen fade clears container fades,
    /// then either a scene load starts or the fade-in begins.
    /// </summary>
    private IEnumerator FadeOutRoutine(RectTransform fadeContainer = null)
    {
        if (fadeContainer == null)
        {
            _fading = true;
        }

        var waitWhilePaused = fadeContainer != null;

        yield return StartCoroutine(FadeRoutine(fadeContainer, false, waitWhilePaused));

        if (OnFadedOut != null)
        {
            OnFadedOut(new FadedArgs
            {
                _fadeContainer = fadeContainer,
                _scene = _scene,
                _reason = _reason
            });
        }

        if (fadeContainer == null)
        {
            _fadeObjects.ForEach(o =>
            {
                Destroy(o.gameObject);
            });

            _fadeObjects.Clear();

            _coroutines.Values.ToList().ForEach(o =>
            {
                StopCoroutine(o);
            });

            _coroutines.Clear();
        }

        if (!string.IsNullOrEmpty(_scene))
        {
            // Stored because SceneLoaded only receives the AsyncOperation and needs to know which
            // container to fade back in.
            _fadeContainer = fadeContainer;

            LoadSceneAsync(_scene);
        }
        else if (_finalizeFadeOut)
        {
            FinalizeFadeOut(fadeContainer);
        }
    }

    private void SceneLoaded(AsyncOperation operation)
    {
        _finalizeFadeOut = true;

        StartCoroutine(FinalizeFadeOutRoutine(_fadeContainer));
    }

    private IEnumerator FinalizeFadeOutRoutine(RectTransform fadeContainer)
    {
        yield return new WaitForLagSpike();

        FinalizeFadeOut(fadeContainer);
    }

    /// <summary>
    /// Kills the loading group's fade-in tween before starting its fade-out so the two tweens do
    /// not fight, then resets scene and reason before fading back in.
    /// </summary>
    private void FinalizeFadeOut(RectTransform fadeContainer)
    {
        _loadingGroupTweener.Kill(false);
        _loadingGroup.DOFade(0.0f, 0.5f).onComplete += () =>
        {
            _loadingGroup.gameObject.SetActive(false);
        };

        _scene = null;
        _reason = FadeReason.Default;

        StartCoroutine(FadeInRoutine(fadeContainer));

        if (fadeContainer != null && _coroutines.ContainsKey(fadeContainer))
        {
            _coroutines.Remove(fadeContainer);
        }
    }

    /// <summary>
    /// Fade-ins grow the size from 0 to 1 and fade-outs shrink it from 1 to 0 over _fadeDuration,
    /// using unscaled time so time scale does not slow it. Example: with _fadeDuration 0.5 and a
    /// 0.1 s frame, the first fade-out step gives size 0.8. Container fades also wait while the
    /// game is paused. Container copies are removed and destroyed at the end, while the shared
    /// full-screen object is kept.
    /// </summary>
    private IEnumerator FadeRoutine(RectTransform fadeContainer, bool fadeIn, bool waitWhilePaused)
    {
        var fadeObject = _fadeObject;
        if (fadeContainer != null)
        {
            fadeObject = Instantiate(_fadeObject, fadeContainer);
            fadeObject._container = fadeContainer;
            _fadeObjects.Add(fadeObject);
        }

        var timer = 0.0f;
        while (timer < _fadeDuration)
        {
            if (_prepareForLagSpike)
            {
                _prepareForLagSpike = false;

                yield return new WaitForLagSpike();
            }
            else
            {
                timer = Mathf.Min(timer + Time.unscaledDeltaTime, _fadeDuration);

                var size = timer / _fadeDuration;
                if (!fadeIn)
                {
                    size = 1.0f - size;
                }

                fadeObject._size = size;
                fadeObject.ApplySize(_scaleFactor);

                if (waitWhilePaused)
                {
                    yield return new WaitWhilePaused();
                }
                else
                {
                    yield return null;
                }
            }
        }

        if (fadeContainer != null && fadeObject != null)
        {
            _fadeObjects.Remove(fadeObject);

            Destroy(fadeObject.gameObject);
        }
    }

    private void OnResolutionChanged()
    {
        // Scale factor is aspect ratio × diagonal / longer side × 1.025. Example: at 1920×1080,
        // 1.778 × 2202.9 / 1920 × 1.025 ≈ 2.09.
        var larger = (float)Mathf.Max(Screen.width, Screen.height);
        var smaller = (float)Mathf.Min(Screen.width, Screen.height);

        _scaleFactor = larger / smaller * Mathf.Sqrt(Mathf.Pow(larger, 2.0f) + Mathf.Pow(smaller, 2.0f)) / larger * 1.025f;

        _fadeObject.ApplySize(_scaleFactor);
    }
}

/// <summary>
/// Gives each fade object its own material copy, so setting _Size or _Dimensions on one does not
/// change others sharing the asset; dimensions come from the screen, or from the container when one
/// is set.
/// </summary>
public class FadeObject : MonoBehaviour
{
    public Material _material;
    public RectTransform _container;
    [HideInInspector] public float _size;

    private Material _instantiatedMaterial;

    private void Awake()
    {
        _instantiatedMaterial = Instantiate(_material);

        GetComponent<Image>().material = _instantiatedMaterial;
    }

    private void Update()
    {
        if (_container == null)
        {
            _instantiatedMaterial.SetVector("_Dimensions", new Vector4(Screen.width, Screen.height, 0.0f, 0.0f));
        }
        else
        {
            _instantiatedMaterial.SetVector("_Dimensions", new Vector4(_container.rect.width, _container.rect.height, 0.0f, 0.0f));
        }
    }

    /// <summary>
    /// Refreshes the dimensions first so the size matches the current screen or container, then
    /// writes size × scale factor.
    /// </summary>
    public void ApplySize(float scaleFactor)
    {
        Update();

        _instantiatedMaterial.SetFloat("_Size", _size * scaleFactor);
    }
}
