using UnityEngine;

/// <summary>
/// Asset holding voice clips for the menu, in-game calls, timed mode and results.
/// </summary>
[CreateAssetMenu(fileName = "New Specific Voice SFX", menuName = "Audio/Specific Voice SFX")]
public class SpecificVoiceSfx : ScriptableObject
{
	[Header("Menu")]
	public AudioClip _sfxGameStart;

	/// <summary>
	/// The in-game calls are arrays, so each call can hold several clips.
	/// </summary>
	[Header("Ingame")]
	public AudioClip[] _sfxReady;

	public AudioClip[] _sfxGo;

	public AudioClip[] _sfxGoal;

	public AudioClip[] _sfxFallout;

	[Header("Rush Mode")]
	public AudioClip _sfxTwoMinutes;

	public AudioClip _sfxOneMinute;

	public AudioClip _sfxThirtySeconds;

	public AudioClip _sfxTimeOver;

	[Header("Results")]
	public AudioClip _sfxCongratulations;

	public AudioClip _sfxGameOver;

	public AudioClip _sfxThanksForPlaying;
}
