// Stand-in for UnityEngine's audio components (AudioClip, AudioSource, AudioListener, AudioReverbFilter): they hold what is set; nothing is heard.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		/// <summary>Host side: a blank clip of the given length in seconds.</summary>
		public AudioClip(float length = 0f) { this.length = length; }

		public float length { get; }
	}

	public sealed class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;

		internal static void Reset() { volume = 1f; }
	}

	public sealed class AudioReverbFilter : Behaviour {
		public float decayTime { get; set; } = 1.49f;
	}

	/// <summary>Play sets isPlaying until Stop (Pause and UnPause switch it); time advances with unscaled frame time, and a clip that doesn't loop stops at its length (a clip of length 0 plays until stopped). With playOnAwake and a clip, it plays each time it becomes enabled in an active object.</summary>
	public sealed class AudioSource : Behaviour {
		[NonSerialized] private bool _playing;
		[NonSerialized] private bool _paused;
		[NonSerialized] private float _time;
		[NonSerialized] private float _lastTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float panStereo { get; set; }
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { Advance(); return _playing; } }
		public float time { get { Advance(); return _time; } }

		public void Play() {
			_playing = true;
			_paused = false;
			_time = 0f;
			_lastTime = Time.unscaledTime;
		}

		internal void Enable() {
			if (playOnAwake && clip != null) Play();
		}

		public void Stop() {
			_playing = false;
			_paused = false;
			_time = 0f;
		}

		public void Pause() {
			if (!isPlaying) return;
			_playing = false;
			_paused = true;
		}

		public void UnPause() {
			if (!_paused) return;
			_paused = false;
			_playing = true;
			_lastTime = Time.unscaledTime;
		}

		private void Advance() {
			if (!_playing) return;
			_time += Time.unscaledTime - _lastTime;
			_lastTime = Time.unscaledTime;
			if (!loop && clip != null && clip.length > 0f && _time >= clip.length) Stop();
		}
	}
}
