using System.Collections.Generic;
using UnityEngine;

public class SharedAudioSource : MonoBehaviour
{
	public AudioSource AudioSource { get; private set; }

	/// <summary>
	/// Queued clips play only when nothing else is playing. Try and Force plays can delay the
	/// queue.
	/// </summary>
	private Queue<AudioClip> _queue = new Queue<AudioClip>();

	private void Awake()
	{
		AudioSource = gameObject.AddComponent<AudioSource>();
		AudioSource.playOnAwake = false;
	}

	private void Update()
	{
		//If AudioSource isn't playing, and queue has a clip, play it!
		if(!AudioSource.isPlaying && _queue.Count > 0)
		{
			AudioClip clip = _queue.Dequeue();
			AudioSource.clip = clip;
			AudioSource.Play();
		}
	}

	public void TryPlayClip(AudioClip clip, float tolerance = 0.25f)
	{
		//If already playing clip at least the amount of tolerance, leave midway
		if(AudioSource.clip != null && AudioSource.isPlaying && (AudioSource.time < AudioSource.clip.length - tolerance))
		{
			return;
		}

		AudioSource.clip = clip;
		AudioSource.Play();
	}

	public void ForcePlayClip(AudioClip clip)
	{
		AudioSource.clip = clip;
		AudioSource.Play();
	}

	public void EnqueueClip(AudioClip clip)
	{
		_queue.Enqueue(clip);
	}
}
