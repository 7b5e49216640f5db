/*
 * Keeps a single music player that persists across scene loads and is controlled through static
 * methods. Update eases the AudioSource volume toward a target level each frame, and muting
 * overrides that target. Duck runs a coroutine that fades the target down, holds it, then fades it
 * back to the master level. Every static method dereferences _controller, so one instance must
 * have run Awake first.
 */
using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

public class MusicController : MonoBehaviour
{
	private void Awake()
	{
		// The first instance becomes the singleton and survives scene loads. Any later instance
		// destroys its GameObject and returns before touching the AudioSource.
		if (MusicController._controller == null)
		{
			MusicController._controller = this;
			Object.DontDestroyOnLoad(this);
		}
		else
		{
			Object.Destroy(base.gameObject);
			return;
		}
		this._audioSource = base.GetComponent<AudioSource>();
		// The AudioSource's starting volume becomes the master level, and every target is a
		// fraction of it.
		this._masterVolume = this._audioSource.volume;
		this._targetVolume = this._masterVolume;
	}

	private void Update()
	{
		// Each frame closes 10*dt of the remaining gap, about one sixth at 60 fps. While disabled,
		// the volume is forced to 0, and because the lerp then starts from 0, the music fades back
		// in on re-enable.
		float volume = Mathf.Lerp(this._audioSource.volume, this._targetVolume, 10f * Time.unscaledDeltaTime);
		this._audioSource.volume = ((!this._enabled) ? 0f : volume);
	}

	public static AudioSource GetAudioSource()
	{
		return MusicController._controller._audioSource;
	}

	public static float GetVolume()
	{
		// Returns the target as a fraction of master; for example, a master of 0.8 and a target of
		// 0.4 give 0.5.
		return MusicController._controller._targetVolume / MusicController._controller._masterVolume;
	}

	public static void SetLooping(bool looping)
	{
		MusicController._controller._audioSource.loop = looping;
	}

	/// <summary>
	/// Stops a running duck first, so its fades cannot overwrite the new target.
	/// </summary>
	public static void SetVolume(float volume)
	{
		if (MusicController._controller._duckRoutine != null && MusicController._controller._duckRoutine.IsRunning)
		{
			MusicController._controller._duckRoutine.Stop();
		}
		MusicController._controller._targetVolume = MusicController._controller._masterVolume * volume;
	}

	public static bool GetEnabled()
	{
		return MusicController._controller._enabled;
	}

	public static void SetEnabled(bool enable)
	{
		MusicController._controller._enabled = enable;
	}

	/// <summary>
	/// Ignored while a duck is running, so overlapping ducks do not stack.
	/// </summary>
	public static void Duck(float fadeOutDuration, float silentDuration, float fadeInDuration, float volume)
	{
		if (MusicController._controller._duckRoutine != null && MusicController._controller._duckRoutine.IsRunning)
		{
			return;
		}
		MusicController._controller._duckRoutine = MusicController._controller.StartSafeCoroutine(MusicController._controller.DuckRoutine(fadeOutDuration, silentDuration, fadeInDuration, volume));
	}

	/// <summary>
	/// Fades from the master level rather than the current target, and ends at master. A level set
	/// earlier with SetVolume is therefore not restored.
	/// </summary>
	private IEnumerator DuckRoutine(float fadeOutDuration, float silentDuration, float fadeInDuration, float volume)
	{
		yield return this.StartSafeCoroutine(this.FadeTargetVolume(this._masterVolume, volume, fadeOutDuration));
		yield return new WaitForSeconds(silentDuration);
		yield return this.StartSafeCoroutine(this.FadeTargetVolume(volume, this._masterVolume, fadeInDuration));
		yield break;
	}

	private IEnumerator FadeTargetVolume(float startVolume, float endVolume, float duration)
	{
		float timer = 0f;
		while (timer < duration)
		{
			// Uses scaled deltaTime, unlike Update. Fades and the WaitForSeconds hold both stall
			// while Time.timeScale is 0.
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float t = timer / duration;
			this._targetVolume = Mathf.Lerp(startVolume, endVolume, t);
			yield return null;
		}
		// A zero duration skips the loop, so the end level is set here.
		this._targetVolume = endVolume;
		yield break;
	}

	private static MusicController _controller;

	private bool _enabled = true;

	private AudioSource _audioSource;

	private float _masterVolume;

	private float _targetVolume;

	private SafeCoroutine _duckRoutine;
}
