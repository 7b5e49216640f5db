/*
 * Plays a timed comic sequence. A clock advanced in Update drives two coroutines, and each one
 * fires the earliest pending event once the clock passes its timestamp, then drops it. Comic
 * events can show a localized subtitle that clears after its duration and can play a voice clip
 * looked up by field name. Audio events play a sound effect. Start also plays the sequence's music
 * once at half volume with looping off, and OnDestroy turns looping back on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class ComicTimeline : MonoBehaviour {
    #region Variables

    // Parameters.
    public TextMeshProUGUI _subtitlesShadow;
    public TextMeshProUGUI _subtitles;
    public List<ComicEvent> _comicEvents;
    public List<ComicAudioEvent> _audioEvents;
    public AudioClip _music;

    /// <summary>
    /// Seconds since Start in scaled time; both event routines compare against it.
    /// </summary>
    private float _currentTimestamp;
    /// <summary>
    /// Keeps the pending subtitle-clearing routine so a newer subtitle can cancel it.
    /// </summary>
    private Coroutine _subtitleRoutine;
    private AudioSource _sfxSource;
    private AudioSource _voiceSource;

    [System.Serializable]
    public class ComicEvent {
        public string _name;
        public string _voiceClipName;
        public string _subtitle;
        public float _timestamp;
        public float _duration;
    }

    [System.Serializable]
    public class ComicAudioEvent {
        public string _name;
        public AudioClip _sfxClip;
        public float _timestamp;
    }

    #endregion

    #region MonoBehaviour Implementation

    private void Start() {
        // Both routines only ever inspect the first entry, so both lists are put in timestamp
        // order.
        _comicEvents = _comicEvents.OrderBy(o => o._timestamp).ToList();
        _audioEvents = _audioEvents.OrderBy(o => o._timestamp).ToList();

        // Add audio sources.
        _sfxSource = gameObject.AddComponent<AudioSource>();
        _voiceSource = gameObject.AddComponent<AudioSource>();

        // Hide subtitles.
        SetSubtitles(string.Empty);

        // Start main routine.
        StartCoroutine(ComicEventRoutine());
        StartCoroutine(ComicAudioEventRoutine());

        // Set music.
        var musicSource = MusicController.GetAudioSource();
        musicSource.clip = _music;
        musicSource.Play();
        MusicController.SetVolume(0.5f);
        MusicController.SetLooping(false);
    }

    private void OnDestroy() {
        MusicController.SetLooping(true);
    }

    private void Update() {
        _currentTimestamp += Time.deltaTime;
    }

    #endregion

    #region Main implementation

    private IEnumerator ComicEventRoutine() {
        // Each pass looks only at the first entry and then yields. Two events due together
        // therefore fire on consecutive frames. The strict comparison means an event at timestamp
        // 0 does not fire during the first run inside Start.
        while (_comicEvents.Any()) {
            var e = _comicEvents.First();
            if (_currentTimestamp > e._timestamp) {
                // Handle subtitle event.
                if (!string.IsNullOrEmpty(e._subtitle)) {
                    // Interrupt existing subtitle routine.
                    if (_subtitleRoutine != default)
                        StopCoroutine(_subtitleRoutine);

                    // Activate subtitles.
                    var subtitle = LocalizationController.LocalizeText(e._subtitle);
                    SetSubtitles(subtitle);
                    _subtitleRoutine = StartCoroutine(ResetSubtitleRoutine(e._duration));
                }

                // Handle audio event.
                if (!string.IsNullOrEmpty(e._voiceClipName)) {
                    // With voices turned off the clip is skipped, but the event is still removed
                    // below.
                    if (GameController._controller.GameSettings._audioVisualSettings._playVoices) {
                        var voiceClips = LocalizationController._currentLocalization._voiceSfx;
                        // _voiceClipName must match an AudioClip field on the current
                        // localization's voice object, read by reflection.
                        _voiceSource.clip = (AudioClip)voiceClips.GetType().GetField(e._voiceClipName).GetValue(voiceClips);
                        _voiceSource.Play();
                    }
                }

                // Delete event.
                _comicEvents.RemoveAt(0);
            }
            yield return null;
        }
    }

    private IEnumerator ComicAudioEventRoutine() {
        while (_audioEvents.Any()) {
            var e = _audioEvents.First();
            if (_currentTimestamp > e._timestamp) {
                if (e._sfxClip != default) {
                    // A single source serves every effect, so a new clip replaces one that is
                    // still playing.
                    _sfxSource.clip = e._sfxClip;
                    _sfxSource.Play();
                }

                // Delete event.
                _audioEvents.RemoveAt(0);

            }
            yield return null;
        }
    }

    /// <summary>
    /// The shadow text always mirrors the main subtitle.
    /// </summary>
    private void SetSubtitles(string subtitle) {
        _subtitlesShadow.text = subtitle;
        _subtitles.text = subtitle;
    }

    private IEnumerator ResetSubtitleRoutine(float duration) {
        // Scaled-time wait, so a subtitle stays up longer while time is slowed.
        yield return new WaitForSeconds(duration);
        SetSubtitles(string.Empty);
    }

    #endregion
}
