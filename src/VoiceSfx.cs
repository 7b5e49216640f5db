/*
 * Asset holding every voice clip for one voice: intro lines, menu and title calls, in-game calls,
 * timed mode warnings, lives-left calls and results. The in-game calls are arrays, so several
 * clips can serve the same call. The Header attributes only group the fields in the Unity
 * inspector and do not change how they are stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Voice SFX", menuName = "Audio/Voice SFX")]
public class VoiceSfx : ScriptableObject
{
	[Header("Intro")]
	public AudioClip _sfxLine1;

	public AudioClip _sfxLine2;

	public AudioClip _sfxLine3;

	public AudioClip _sfxLine4;

	public AudioClip _sfxLine5;

	public AudioClip _sfxLine6;

	public AudioClip _sfxLine7;

	[Header("Menu")]
	public AudioClip _sfxTitleScreen;

	public AudioClip _sfxTitleScreenDeluxe;

	public AudioClip _sfxTitleScreenDeluxeAlt;

	public AudioClip _sfxGameStart;

	public AudioClip _sfxShuffleStart;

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

	/// <summary>
	/// These lives-left calls sit beside the shared in-game set and are absent from
	/// SpecificVoiceSfx.
	/// </summary>
	[Header("Mad Shuffle")]
	public AudioClip _sfxTenLivesLeft;

	public AudioClip _sfxFiveLivesLeft;

	public AudioClip _sfxOneLifeLeft;

	public AudioClip _sfxOutOfLives;

	[Header("Results")]
	public AudioClip _sfxCongratulations;

	public AudioClip _sfxGameOver;

	public AudioClip _sfxThanksForPlaying;

	public AudioClip _sfxBadCard;
}
