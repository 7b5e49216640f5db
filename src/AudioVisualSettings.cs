/*
 * Holds audio, video and control preferences with default values. The copy constructor makes an
 * independent working copy. Apply pushes the values into Unity's screen, quality, frame rate and
 * listener settings, into both post-processing profiles on GameController._controller, and into
 * MusicController. Apply reads both static controllers, so they must exist before it is called.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioVisualSettings : ISavable
{
	public AudioVisualSettings()
	{
	}

	/// <summary>
	/// Copies all eighteen fields one by one. A field added to the class must also be copied here,
	/// or the copy keeps its default.
	/// </summary>
	public AudioVisualSettings(AudioVisualSettings audioVisualSettings)
	{
		this._cameraSensitivity = audioVisualSettings._cameraSensitivity;
		this._invertXAxis = audioVisualSettings._invertXAxis;
		this._invertYAxis = audioVisualSettings._invertYAxis;
		this._spKeyboardCameraType = audioVisualSettings._spKeyboardCameraType;
		this._screenWidth = audioVisualSettings._screenWidth;
		this._screenHeight = audioVisualSettings._screenHeight;
		this._fullScreen = audioVisualSettings._fullScreen;
		this._antiAliasing = audioVisualSettings._antiAliasing;
		this._vSync = audioVisualSettings._vSync;
		this._fps = audioVisualSettings._fps;
		this._motionBlur = audioVisualSettings._motionBlur;
		this._shadows = audioVisualSettings._shadows;
		this._audioVolume = audioVisualSettings._audioVolume;
		this._playBgm = audioVisualSettings._playBgm;
		this._playVoices = audioVisualSettings._playVoices;
		this._announcer = audioVisualSettings._announcer;
		this._motionControls = audioVisualSettings._motionControls;
		this._motionSensitivity = audioVisualSettings._motionSensitivity;
	}

	public void Apply()
	{
		Screen.SetResolution(this._screenWidth, this._screenHeight, this._fullScreen);
		QualitySettings.antiAliasing = this._antiAliasing;
		QualitySettings.vSyncCount = this._vSync;
		// A setting of 150 or more lifts the cap, because -1 makes Unity use the platform default
		// rate. For example, 60 gives a target of 60 and 150 gives -1.
		Application.targetFrameRate = ((this._fps >= 150) ? -1 : this._fps);
		// Maps the 0 to 10 setting onto 0 to one third of the listener's range. 10 gives
		// 10/10*0.33333334, about 0.333, and 5 gives about 0.167.
		AudioListener.volume = this._audioVolume / 10f * 0.33333334f;
		// Only motion blur follows a setting. Ambient occlusion, vignette and chromatic aberration
		// are switched on in both profiles whatever the settings say, and Apply does not read
		// _shadows.
		GameController._controller._combinedPpProfile.motionBlur.enabled = this._motionBlur;
		GameController._controller._combinedPpProfile.ambientOcclusion.enabled = true;
		GameController._controller._combinedPpProfile.vignette.enabled = true;
		GameController._controller._combinedPpProfile.chromaticAberration.enabled = true;
		GameController._controller._stagePpProfile.motionBlur.enabled = this._motionBlur;
		GameController._controller._stagePpProfile.ambientOcclusion.enabled = true;
		GameController._controller._stagePpProfile.vignette.enabled = true;
		GameController._controller._stagePpProfile.chromaticAberration.enabled = true;
		MusicController.SetEnabled(this._playBgm);
	}

	public int _cameraSensitivity = 5;

	public bool _invertXAxis;

	public bool _invertYAxis = true;

	public SpKeyboardCameraType _spKeyboardCameraType;

	public int _screenWidth = 1920;

	public int _screenHeight = 1080;

	public bool _fullScreen = true;

	/// <summary>
	/// Passed straight to QualitySettings.antiAliasing, which takes MSAA sample counts such as 0,
	/// 2, 4 or 8.
	/// </summary>
	public int _antiAliasing = 2;

	/// <summary>
	/// Passed to QualitySettings.vSyncCount, where 0 turns vSync off and 1 waits for every vertical
	/// blank.
	/// </summary>
	public int _vSync;

	public int _fps = 60;

	public bool _motionBlur = true;

	public bool _shadows;

	public int _audioVolume = 10;

	public bool _playBgm = true;

	public bool _playVoices = true;

	public int _announcer;

	public bool _motionControls;

	public int _motionSensitivity = 5;
}
