/*
 * Plays the box-opening sequence that starts a run. Open starts a coroutine that moves and tilts
 * the parent, plays the open sound, turns the lids outward while the glow grows and brightens, and
 * then fades to "Main Scene".
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSetBox : MonoBehaviour
{
    public Transform[] _tops;
    public Transform _glow;
    public int _index;
    public Vector2 _finalOffset = -Vector2.up * 150f;
    public float _alignDuration = 1f;
    public float _openDuration = 2f;
    public AudioClip _sfxOpen;

    private RectTransform _rectTrans;
    private Material _glowMaterial;
    private Vector3 _glowInitScale;

    void Awake()
    {
        // The motion is applied to the parent's RectTransform, not this object's.
        _rectTrans = transform.parent.GetComponent<RectTransform>();
        _glowMaterial = _glow.GetComponent<Renderer>().material;
        _glowInitScale = _glow.localScale;
        // The glow starts hidden, with zero scale and a clear tint, until the box opens.
        _glow.localScale = Vector3.zero;
        _glowMaterial.SetColor("_TintColor", Color.clear);
    }

    public void Open()
    {
        StartCoroutine(OpenRoutine());
    }

    private IEnumerator OpenRoutine()
    {
        _rectTrans.DOAnchorPos(_finalOffset, _alignDuration);
        _rectTrans.GetChild(0).DORotateQuaternion(Quaternion.Euler(-20, 0f, 0f), _alignDuration);
        // Realtime and unscaled time are used, so the sequence runs whatever the time scale is.
        yield return new WaitForSecondsRealtime(_alignDuration);

        MainMenu._menu._audioSource.clip = _sfxOpen;
        MainMenu._menu._audioSource.Play();

        // Starting rotations are stored so that each frame's rotation is applied from the start
        // pose and does not build up.
        var topRotationDict = new Dictionary<Transform, Quaternion>();
        foreach (var top in _tops)
        {
            topRotationDict[top] = top.rotation;
        }

        // The glow grows from half its x and y size, with z at 0, to its full size over the open
        // duration.
        _glow.transform.localScale = Vector3.Scale(new Vector3(0.5f, 0.5f, 0f), _glowInitScale);
        _glow.transform.DOScale(_glowInitScale, _openDuration);

        MainMenuPlayer._player.Rise();

        float timer = 0f;
        while (timer < _openDuration)
        {
            // The timer is clamped so the last pass uses exactly timer / duration = 1.
            timer = Mathf.Min(timer + Time.unscaledDeltaTime, _openDuration);
            float amount = MathHelper.SmoothLerpAmount(timer / _openDuration);

            foreach (var top in _tops)
            {
                // Lids turn up to 135 degrees around y. Lids right of center (positive local x)
                // turn one way and the rest turn the other.
                top.rotation = topRotationDict[top] * Quaternion.Euler(0f, amount * 135f * (top.localPosition.x > 0f ? 1 : -1), 0f);
            }

            _glowMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f) * amount);

            yield return null;
        }

        FadeController._controller.FadeOut("Main Scene");
    }

    public void SetMaterial(Material mat)
    {
        // The glow keeps its own material. Every other mesh renderer gets the shared material.
        foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
        {
            if (renderer.transform != _glow)
                renderer.sharedMaterial = mat;
        }
    }
}
