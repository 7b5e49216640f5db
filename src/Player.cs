/*
 * Drives a player-controlled rolling ball. Update reads input each frame for skip, restart, pause,
 * antigravity and jump, and FixedUpdate turns smoothed axis input into camera-relative force,
 * adjusts drag for the ground beneath, and detects falling below the death height. Fallout and
 * ClearStage freeze the ball, play HUD text animations and set _actUponFadeOut; OnFadedOut then
 * chooses restart, next stage, encore or results. Awake caches components and creates audio
 * sources, Setup registers the instance in a static per-index registry and must supply the camera
 * before Update runs, and OnEnable/OnDisable subscribe and unsubscribe the fade, HUD and
 * pause-check handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Raised once when the ball first drops below _deathHeight while it can still move.
	/// </summary>
	public Action OnFallout;
	public Action OnStageCleared;
	public Action OnStageSkipped;
	/// <summary>
	/// Read from the SphereCollider in Awake; the ground, seesaw, platform and jump raycasts reach
	/// Radius plus a small margin below the centre.
	/// </summary>
	public float Radius { get; private set; }
	public PlayerIndex _playerIndex;
	public LayerMask _collisionMask;
	public ParticleSystem _riseParticles;
	public ParticleSystem _starParticles;
	public AudioClip _sfxRoll;
	public AudioClip _sfxBounce;
	public AudioClip _sfxFallout;
	public AudioClip _sfxGoal;
	public AudioClip _sfxRise;
	public AudioClip _sfxJump;
	public AudioClip _sfxFlip;
	public Material[] _materials;
	[HideInInspector]
	public RunController _runController;
	[HideInInspector]
	public bool _clearedStage;
	[HideInInspector]
	public bool _rise;
	[HideInInspector]
	public Vector2 _movement;
	[HideInInspector]
	public Rigidbody _rigidbody;
	[HideInInspector]
	public bool _canMove = true;
	[HideInInspector]
	public bool _actUponFadeOut;
	[HideInInspector]
	public bool _goToNextStage;
	[HideInInspector]
	public bool _isGrounded;
	[HideInInspector]
	public bool _usedAntigravity;
	/// <summary>
	/// Base force scale, multiplied in FixedUpdate by a factor that depends on ground type and
	/// speed.
	/// </summary>
	public float _acceleration = 5;
	public float _deathHeight = -50;
	/// <summary>
	/// Input source steering this ball; SetControllingPlayer can make it differ from _playerIndex.
	/// </summary>
	PlayerIndex _controllingPlayerIndex;
	/// <summary>
	/// Drag taken from the Rigidbody in Awake, restored whenever the ball is grounded on non-ice
	/// ground.
	/// </summary>
	float _drag;
	/// <summary>
	/// Indices reported disconnected by the last pause check, filtered to this player except in
	/// Flip mode.
	/// </summary>
	int[] _disconnectedControllingPlayers = new int[0];
	Camera _mainCamera;
	Camera _minimapCamera;
	bool _fellOut;
	Vector3 _prevRigidbodyVelocity;
	Quaternion _riseParticlesInitRot;
	GameObject _goalParticles;
	AudioSource _sfxRollSource;
	AudioSource _sfxBounceSource;
	AudioSource _sfxRiseSource;
	AudioSource _sfxJingleSource;
	AudioSource _sfxJumpSource;
	PlayerRender _playerRender;
	Quaternion _renderBaseRotation;
	bool _timeOvered;
	bool _giveUpAfterFallout;
	/// <summary>
	/// Seconds the reset input has been held while skipping is allowed; passing 0.5 skips the
	/// stage.
	/// </summary>
	float _skipTimer;
	bool _enabledAntigravity;
	/// <summary>
	/// Remaining window in which an earlier jump press is still honoured.
	/// </summary>
	float _jumpBuffer;
	float _jumpCooldown;
	bool _shouldPause;
	/// <summary>
	/// Static, so it is shared by every player: in regular modes the first player to handle a
	/// post-clear fade-out sets it and the others do not advance the stage again.
	/// </summary>
	static bool _consumedFadeOutEvent;
	/// <summary>
	/// Filled by Setup and emptied by OnDestroy; indexed lookup throws if no player was registered
	/// under the requested index.
	/// </summary>
	static Dictionary<PlayerIndex, Player> _players = new Dictionary<PlayerIndex, Player>();
	public static Player[] GetPlayers()
	{
		return _players.Values.ToArray();
	}
	public static Player GetPlayer(PlayerIndex index = PlayerIndex.Any)
	{
		return _players[index];
	}
	/// <summary>
	/// Each sound gets its own AudioSource; the roll source loops, and the jingle source gets its
	/// clip assigned per event.
	/// </summary>
	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
		_drag = _rigidbody.drag;
		Radius = GetComponent<SphereCollider>().radius;
		_minimapCamera = transform.Find("Minimap Camera").GetComponent<Camera>();
		_riseParticlesInitRot = _riseParticles.transform.rotation;
		_sfxRollSource = InitAudioSource(_sfxRoll, true);
		_sfxBounceSource = InitAudioSource(_sfxBounce, false);
		_sfxRiseSource = InitAudioSource(_sfxRise, false);
		_sfxJingleSource = InitAudioSource(null, false);
		_sfxJumpSource = InitAudioSource(_sfxJump, false);
		_playerRender = GetComponentInChildren<PlayerRender>();
		_playerRender._player = this;
		_renderBaseRotation = _playerRender.transform.rotation;
	}
	/// <summary>
	/// Requires StageController and its HUD to exist, while the fade controller is optional.
	/// Unparenting the render object lets it follow the ball with its own rotation.
	/// </summary>
	void OnEnable()
	{
		if (FadeController._controller != null)
		{
			FadeController._controller.OnFadedOut += OnFadedOut;
		}
		PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
		// Both fallout texts share one handler, which starts the fade-out once the animation ends.
		playerHUD._falloutText.AniFinished += OnFalloutTextAniFinished;
		playerHUD._outOfLivesText.AniFinished += OnFalloutTextAniFinished;
		StageController._controller._pauseChecker.OnCheckComplete += OnPauseCheckComplete;
		_sfxRollSource.Play();
		_playerRender.gameObject.SetActive(true);
		_playerRender.transform.SetParent(null);
		InputController.ResetTilt(_playerIndex);
	}
	/// <summary>
	/// Mirrors every subscription made in OnEnable, so a disabled player no longer reacts to fades
	/// or pause checks.
	/// </summary>
	void OnDisable()
	{
		if (FadeController._controller != null)
		{
			FadeController._controller.OnFadedOut -= OnFadedOut;
		}
		PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
		playerHUD._falloutText.AniFinished -= OnFalloutTextAniFinished;
		playerHUD._outOfLivesText.AniFinished -= OnFalloutTextAniFinished;
		StageController._controller._pauseChecker.OnCheckComplete -= OnPauseCheckComplete;
		_sfxRollSource.Stop();
		if (_playerRender != null)
		{
			_playerRender.gameObject.SetActive(false);
		}
	}
	void OnDestroy()
	{
		_players.Remove(_playerIndex);
	}
	void Update()
	{
		if (GameController._controller._gameIsPaused)
		{
			if (_sfxRollSource.isPlaying)
			{
				_sfxRollSource.Pause();
			}
			return;
		}
		else if (!_sfxRollSource.isPlaying)
		{
			_sfxRollSource.UnPause();
		}
		// In Speedrun runData stays null, so neither run time nor antigravity use is recorded
		// through it.
		IRunData runData = null;
		if (GameController._controller._gameMode != GameMode.Speedrun)
		{
			runData = GameModeHelper.GetRunData(_playerIndex);
		}
		// The horizontal direction from the main camera to the ball becomes the minimap camera's
		// up vector, so the minimap is turned to match the main view.
		Vector3 normal = transform.position - _mainCamera.transform.position;
		normal.y = 0;
		_minimapCamera.transform.position = transform.position + Vector3.up * 10;
		_minimapCamera.transform.LookAt(transform.position, normal);
		// Resets the rise particles to their initial world rotation every frame, even as the ball
		// spins.
		_riseParticles.transform.rotation = _riseParticlesInitRot;
		if (DebugController.SkipStages && Input.GetKeyDown(KeyCode.F9) && !_clearedStage && !_fellOut)
		{
			ClearStage(false);
			if (OnStageSkipped != null)
			{
				OnStageSkipped();
			}
		}
		// Holding the input accumulates _skipTimer, so at 60 fps about 31 frames pass before it
		// exceeds 0.5 and ClearStage(true) runs. Any frame without the hold, or while the ball
		// cannot move, resets the timer, which also stops a second skip after the first.
		bool showSkipIcon = (InputController.GetKey(InputKeyType.Reset, _controllingPlayerIndex) && _runController._canSkipStage) || (DebugController.Enabled && Input.GetKey(KeyCode.F10));
		if (showSkipIcon)
		{
			if (_canMove)
			{
				_skipTimer += Time.deltaTime;
				if (_skipTimer > 0.5f)
				{
					ClearStage(true);
				}
			}
			else
			{
				_skipTimer = 0;
			}
		}
		else
		{
			_skipTimer = 0;
		}
		// Releasing reset counts as a fallout and restarts the run, except in Shuffle once no
		// lives remain.
		if (InputController.GetKeyReleased(InputKeyType.Reset, _controllingPlayerIndex))
		{
			if (_canMove)
			{
				bool allowRestart = true;
				if (GameController._controller._gameMode == GameMode.Shuffle && ((ShuffleRunData)runData).Lives <= 0)
				{
					allowRestart = false;
				}
				if (allowRestart)
				{
					AddToFalloutStat();
					_runController._gameModeController.OnFallout();
					_runController.RestartRun();
				}
			}
		}
		// _shouldPause is set by a pause check that found an active overlay or a disconnected
		// controller, so the menu opens without a button press.
		if (InputController.GetKeyPressed(InputKeyType.Pause, _controllingPlayerIndex) || _shouldPause)
		{
			if (_canMove)
			{
				_shouldPause = false;
				PlayerIndex potentialDisconnectedPlayerIndex = _controllingPlayerIndex;
				// In Flip mode the pause menu is assigned to the first disconnected controller
				// instead of the one steering the ball.
				if (GameController._controller._gameMode == GameMode.Flip && _disconnectedControllingPlayers.Any())
				{
					int relevantDisconnectedIndex = _disconnectedControllingPlayers.First();
					potentialDisconnectedPlayerIndex = PlayerIndexHelper.IntToPlayerIndex(relevantDisconnectedIndex);
				}
				StageController._controller._hud._pauseMenu.SetPlayerIndex(potentialDisconnectedPlayerIndex);
				StageController._controller._hud._pauseMenu.gameObject.SetActive(true);
				StageController._controller._hud._pauseMenu.ShowControllerDisconnect(_disconnectedControllingPlayers.Any());
			}
		}
		// Antigravity toggles only outside split-screen modes and once unlocked; enabling it marks
		// the run, which later blocks leaderboard submission.
		if (!GameModeHelper.IsSplitScreenMode() && InputController.GetKeyPressed(InputKeyType.Antigravity, _controllingPlayerIndex) && _canMove && GameController._controller.GameData._unlockedAntigravity)
		{
			_enabledAntigravity = !_enabledAntigravity;
			_riseParticles.gameObject.SetActive(_enabledAntigravity);
			if (_enabledAntigravity)
			{
				_usedAntigravity = true;
				if (runData != null)
				{
					runData.UsedAntigravity = true;
				}
			}
		}
		// A press opens a 0.1 s buffer. Once the 0.25 s cooldown has run out, each frame shrinks
		// the buffer and attempts a jump, so a press just before landing still jumps. A successful
		// Jump clears the buffer and restarts the cooldown.
		if (InputController.GetKeyPressed(InputKeyType.Confirm, _controllingPlayerIndex) && GameController._controller._canJump && _canMove)
		{
			_jumpBuffer = 0.1f;
		}
		if (_jumpCooldown > 0)
		{
			_jumpCooldown -= Time.deltaTime;
		}
		if (_jumpBuffer > 0 && _jumpCooldown <= 0)
		{
			_jumpBuffer -= Time.deltaTime;
			Jump();
		}
		if (InputController.GetKeyPressed(InputKeyType.Cancel, _controllingPlayerIndex))
		{
			if (_canMove)
			{
				InputController.ResetTilt(_controllingPlayerIndex);
			}
		}
		// Run time accumulates only while the ball can move, so it stops at fallout, clear or time
		// over.
		if (_canMove)
		{
			if (runData != null)
			{
				runData.Time += Time.deltaTime;
			}
		}
	}
	void FixedUpdate()
	{
		if (GameController._controller._gameIsPaused)
		{
			return;
		}
		Vector2 axisInput = Vector2.zero;
		// While the camera key is held, axis input stays zero and the ball gets no steering input.
		if (!InputController.GetKey(InputKeyType.Camera, _controllingPlayerIndex))
		{
			SpKeyboardCameraType spKeyboardCameraType = GameController._controller.GameSettings._audioVisualSettings._spKeyboardCameraType;
			// In single-player modes with a shared keyboard, mixed input is read from the slot
			// opposite the one the setting names as controlling the camera.
			if (!GameModeHelper.IsMultiplayerMode() && spKeyboardCameraType != SpKeyboardCameraType.CameraKeyOnly)
			{
				switch (spKeyboardCameraType)
				{
					case SpKeyboardCameraType.P2ControlsCamera:
						axisInput = InputController.GetMixedAxisInput(PlayerIndex.One, _controllingPlayerIndex);
						break;
					case SpKeyboardCameraType.P1ControlsCamera:
						axisInput = InputController.GetMixedAxisInput(PlayerIndex.Two, _controllingPlayerIndex);
						break;
				}
			}
			else
			{
				axisInput = InputController.GetAxisInput(_controllingPlayerIndex);
			}
		}
		// The lerp factor 0.25^dt is about 0.97 at a 0.02 s step, so input is only lightly
		// smoothed.
		_movement = Vector2.Lerp(_movement, axisInput, Mathf.Pow(0.25f, Time.fixedDeltaTime));
		RaycastHit hit;
		// This check reaches 0.2 beyond the radius, slightly further than the ground test.
		if (Physics.Raycast(transform.position, Vector3.down, out hit, Radius + 0.2f, LayerMask.GetMask("TrippingHazard")))
		{
			hit.transform.GetComponent<TrippingFix>()._playerIsOn = true;
		}
		float acceleration = 1;
		float volume = 0;
		RaycastHit groundEdgeDetectionHit;
		// Airborne gives a 0.35 force factor and no drag, grounded on ice gives 0.5 and no drag,
		// and other ground gives full force and the stored drag.
		bool isAirborne = !Physics.Raycast(transform.position, Vector3.down, out groundEdgeDetectionHit, Radius + 0.1f, _collisionMask);
		if (isAirborne)
		{
			acceleration = 0.35f;
			_isGrounded = false;
			_rigidbody.drag = 0f;
		}
		else
		{
			// Roll volume grows with squared speed and saturates at 45; for example, speed 3 gives
			// 9/45 = 0.2 volume and pitch 0.45.
			volume = Mathf.Clamp01(_rigidbody.velocity.sqrMagnitude / 45f);
			_isGrounded = true;
			if(!groundEdgeDetectionHit.transform.CompareTag("Ice"))
			{
				_rigidbody.drag = _drag;
			}
			else
			{
				acceleration = 0.5f;
				_rigidbody.drag = 0f;
			}
		}
		_sfxRollSource.volume = volume;
		_sfxRollSource.pitch = Mathf.Lerp(0.25f, 1.25f, volume);
		// Slow balls get up to 1.5x force, and the boost fades out at squared speed 50; for
		// example, speed 5 gives Lerp(1.5, 1, 0.5) = 1.25.
		acceleration *= Mathf.Lerp(1.5f, 1f, _rigidbody.velocity.sqrMagnitude / 50f);
		if (_canMove)
		{
			// The force direction follows only the camera's yaw, so forward input always pushes
			// horizontally away from the camera.
			_rigidbody.AddForce(Quaternion.Euler(0, _mainCamera.transform.eulerAngles.y, 0) * new Vector3(_movement.x, 0, _movement.y) * _acceleration * acceleration);
			// _fellOut makes this fire only once until ResetValues.
			if (transform.position.y < _deathHeight && !_fellOut)
			{
				_fellOut = true;
				_actUponFadeOut = true;
				Fallout();
				if (OnFallout != null)
				{
					OnFallout();
				}
			}
		}

		// Seesaw physics
		if (Physics.Raycast(transform.position, Vector3.down, out hit, Radius + 0.1f, LayerMask.GetMask("Seesaw")))
		{
			Seesaw seesaw = hit.transform.GetComponent<Seesaw>();
			if (seesaw)
			{
				seesaw.SetHotSpot(transform.position);
			}
		}

		//Collapsing ground
		if (Physics.Raycast(transform.position, Vector3.down, out hit, Radius + 0.1f, LayerMask.GetMask("CollapsingPlatform")))
		{
			hit.transform.GetComponent<CollapsingPlatform>().Collapse();
		}

		// Rise and antigravity push the ball up with a constant force, and no bounce sound is
		// checked on those steps.
		if (_rise || _enabledAntigravity)
		{
			_rigidbody.AddForce(Vector3.up * 6, ForceMode.Force);
		}
		else if (!_fellOut)
		{
			// A bounce is a turn of more than 20 degrees or a squared-speed change above 60
			// between steps. A large speed change plays at full volume; for a turn alone, speed 2
			// and 30 degrees give 0.4 * 0.75 = 0.3 volume.
			float angle = Vector3.Angle(_rigidbody.velocity, _prevRigidbodyVelocity);
			bool speedAltered = Mathf.Abs(_rigidbody.velocity.sqrMagnitude - _prevRigidbodyVelocity.sqrMagnitude) > 60f;
			if (angle > 20 || speedAltered)
			{
				float sfxVolume = 1;
				if (!speedAltered)
				{
					sfxVolume = Mathf.Clamp01(_rigidbody.velocity.sqrMagnitude / 10f) * Mathf.Clamp01(angle / 40f);
				}
				_sfxBounceSource.volume = sfxVolume;
				_sfxBounceSource.pitch = Mathf.Lerp(0.75f, 1, sfxVolume);
				_sfxBounceSource.Play();
			}
		}
		// Stored after every unpaused step, so the bounce test always compares consecutive physics
		// steps.
		_prevRigidbodyVelocity = _rigidbody.velocity;
	}
	void OnTriggerEnter(Collider col)
	{
		// Clears the stage at most once, and not at all after a fallout.
		if (col.CompareTag("Goal") || col.CompareTag("Secret Goal"))
		{
			if (!_clearedStage && !_fellOut)
			{
				ClearStage(false);
				if (OnStageCleared != null)
				{
					OnStageCleared();
				}
				Goal goal = col.GetComponentInParent<Goal>();
				// Signed distance of the ball along the goal's forward axis, whose sign tells the
				// goal which side the ball came from.
				float dot = Vector3.Dot(col.transform.forward, col.transform.position - transform.position);
				goal.Clear(dot);
				if (col.CompareTag("Secret Goal"))
				{
					AchievementController._controller.UnlockAchievement(AchievementId.ACH_WARP_GOAL);
					// In modes with an encore, a secret goal skips two extra stages, and the
					// message shows the current index + 4 zero-padded, so index 3 shows 07.
					if (GameModeHelper.ModeHasEncore())
					{
						int delta = 2;
						StageController._controller._skipStageCount = delta;
						GameModeHelper.GetRunData(_playerIndex).StageIndex += delta;
						FloatingText warpMessage = StageController._controller._hud.GetPlayerHUD(_playerIndex)._warpMessage;
						warpMessage.transform.parent.gameObject.SetActive(true);
						string stageNum = (StageController._controller.GetCurrentStageIndex() + 2 + delta).ToString("D2");
						warpMessage.SetText(LocalizationController.LocalizeText("<loc>warpMessage</loc>").Replace("<stageNum>", stageNum));
						warpMessage.Fade(true);
					}
				}
				AudioClip sound = VoiceController._controller.GetGoalSound();
				StageController._controller._voiceAudioSource.TryPlayClip(sound, 0.25f);
			}
		}
	}
	void OnCollisionEnter(Collision collision)
	{
	}
	void OnCollisionStay(Collision collision)
	{
	}
	void OnCollisionExit(Collision collision)
	{
	}
	/// <summary>
	/// Must run before the first Update, which reads _mainCamera; registering replaces any earlier
	/// player with the same index.
	/// </summary>
	public void Setup(PlayerIndex playerIndex, CameraController camera)
	{
		_playerIndex = playerIndex;
		_controllingPlayerIndex = playerIndex;
		_players[_playerIndex] = this;
		_mainCamera = camera._camera;
		ApplyMaterial(playerIndex);
	}
	/// <summary>
	/// The integer from PlayerIndexToInt is used directly as an index into _materials.
	/// </summary>
	public void ApplyMaterial(PlayerIndex playerIndex)
	{
		int index = PlayerIndexHelper.PlayerIndexToInt(playerIndex);
		_playerRender.GetComponent<Renderer>().sharedMaterial = _materials[index];
	}
	public void SetControllingPlayer(PlayerIndex playerIndex)
	{
		_controllingPlayerIndex = playerIndex;
	}
	AudioSource InitAudioSource(AudioClip clip, bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.playOnAwake = false;
		source.loop = loop;
		return source;
	}
	/// <summary>
	/// Jumps along the ground normal when ground lies within Radius + 0.1. It refuses while moving
	/// into a surface that is not yet touched, which keeps the buffer alive so the jump is retried.
	/// </summary>
	void Jump()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit, Radius + 0.1f, _collisionMask))
		{
			if (Vector3.Dot(_rigidbody.velocity.normalized, hit.normal) < -0.1f && hit.distance > Radius)
			{
				return;
			}
			_jumpBuffer = 0;
			_jumpCooldown = 0.25f;
			float jumpStrength = 2.5f;
			Vector3 velocity = _rigidbody.velocity;
			// Downward velocity is zeroed first so the fall does not cancel the impulse, while
			// horizontal and upward motion are kept.
			if (velocity.y < 0)
			{
				velocity.y = 0;
			}
			_rigidbody.velocity = velocity;
			_rigidbody.AddForce(hit.normal * jumpStrength, ForceMode.Impulse);
			_sfxJumpSource.Play();
		}
	}
	void Fallout()
	{
		AddToFalloutStat();
		_canMove = false;
		MusicController.Duck(0.2f, 1, 2, 0.75f);
		_sfxJingleSource.clip = _sfxFallout;
		_sfxJingleSource.Play();
		PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
		TextAniBase textAni = playerHUD._falloutText;
		AudioClip sound = VoiceController._controller.GetFalloutSound();
		// In Shuffle with no lives left, the out-of-lives text and sound are used and the later
		// fade leads to results instead of a restart.
		if (GameController._controller._gameMode == GameMode.Shuffle && ((ShuffleRunData)GameModeHelper.GetRunData(PlayerIndex.Any)).Lives <= 0)
		{
			textAni = playerHUD._outOfLivesText;
			sound = VoiceController._controller.GetOutOfLivesSound();
			_giveUpAfterFallout = true;
		}
		textAni.gameObject.SetActive(true);
		StageController._controller._voiceAudioSource.TryPlayClip(sound, 0.25f);
		textAni.AnimateText();
		_runController._gameModeController.OnFallout();
	}
	void AddToFalloutStat()
	{
		// Adds one to the stored count and passes the unlock flag when the count before the
		// increment is exactly 1000, 10000 or 76000.
		int falloutCount = AchievementController._controller.GetIntStat(IntStatId.Fallouts);
		bool shouldUnlockAchievement = false;
		switch (falloutCount)
		{
			case 1000:
			case 10000:
			case 76000:
				shouldUnlockAchievement = true;
				break;
		}
		AchievementController._controller.SetIntStat(IntStatId.Fallouts, falloutCount + 1, shouldUnlockAchievement);
	}
	/// <summary>
	/// After time over, the fallout texts no longer start a fade; in Versus only this player's HUD
	/// area fades.
	/// </summary>
	void OnFalloutTextAniFinished()
	{
		if (_timeOvered)
		{
			return;
		}
		if (GameController._controller._gameMode == GameMode.Versus)
		{
			PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
			FadeController._controller.FadeOut(playerHUD.GetComponent<RectTransform>());
		}
		else
		{
			FadeController._controller.FadeOut();
		}
	}
	/// <summary>
	/// Shared by goal and skip: it freezes the ball, turns off gravity, parents the render object
	/// back to the ball and hands off to the run controller's clear-stage coroutine.
	/// </summary>
	void ClearStage(bool skipped)
	{
		StageController._controller._hud.GetPlayerHUD(_playerIndex).RemoveSkipIcon();
		_canMove = false;
		_rigidbody.useGravity = false;
		_clearedStage = true;
		_actUponFadeOut = true;
		_enabledAntigravity = false;
		MusicController.Duck(0.2f, 1, 2, 0.2f);
		_sfxJingleSource.clip = _sfxGoal;
		_sfxJingleSource.Play();
		_playerRender.transform.SetParent(transform);
		TextAniBase textAni;
		if (!skipped)
		{
			textAni = StageController._controller._hud.GetPlayerHUD(_playerIndex)._goalText;
		}
		else
		{
			textAni = StageController._controller._hud.GetPlayerHUD(_playerIndex)._skipText;
			AchievementController._controller.UnlockAchievement(AchievementId.ACH_SKIP);
		}
		textAni.gameObject.SetActive(true);
		textAni.AnimateText();
		_runController.StartCoroutine(_runController.ClearStageRoutine(skipped));
	}
	/// <summary>
	/// _rise is cleared only by ResetValues.
	/// </summary>
	public void Rise()
	{
		_rise = true;
		_sfxRiseSource.Play();
		_riseParticles.gameObject.SetActive(true);
	}
	/// <summary>
	/// Ends the stage for this player by stopping motion and gravity; _timeOvered then keeps the
	/// fallout texts from triggering fades.
	/// </summary>
	public void TimeOver()
	{
		MusicController.SetVolume(0);
		AudioClip sound = VoiceController._controller.GetTimeOverSound();
		StageController._controller._voiceAudioSource.TryPlayClip(sound, 0.25f);
		_timeOvered = true;
		PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
		playerHUD._timeOverText.gameObject.SetActive(true);
		playerHUD._timeOverText.AnimateText();
		_runController._stageFinished = true;
		_canMove = false;
		_movement = Vector2.zero;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.useGravity = false;
		CameraController.GetCameraController(_playerIndex).GetComponent<ScreenShake>().Shake(1.5f, 0.25f);
	}
	/// <summary>
	/// Deactivating first triggers OnDisable, so the caller must reactivate the object. Clearing
	/// the static _consumedFadeOutEvent resets it for all players.
	/// </summary>
	public void ResetValues()
	{
		gameObject.SetActive(false);
		transform.position = Vector3.up + _runController.GetStageOffset();
		transform.rotation = Quaternion.identity;
		_playerRender.transform.position = transform.position;
		_playerRender.transform.rotation = _renderBaseRotation;
		_playerRender._cachedRotation = _renderBaseRotation;
		_movement = Vector2.zero;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.useGravity = true;
		_prevRigidbodyVelocity = Vector3.zero;
		_canMove = true;
		_rise = false;
		_fellOut = false;
		_clearedStage = false;
		_actUponFadeOut = false;
		_timeOvered = false;
		_enabledAntigravity = false;
		_usedAntigravity = false;
		_riseParticles.gameObject.SetActive(false);
		_consumedFadeOutEvent = false;
		_goToNextStage = false;
	}
	/// <summary>
	/// Submits the run time truncated to an int (83.9 becomes 83), only if antigravity was never
	/// used and the stage set group maps to a leaderboard.
	/// </summary>
	void SetLeaderboardScore()
	{
		IRunData runData = GameModeHelper.GetRunData(_playerIndex);
		if (runData.UsedAntigravity)
		{
			return;
		}
		if (GameModeHelper.ModeHasLeaderboards())
		{
			LeaderboardId id = LeaderboardId.None;
			switch (GameController._controller._stageSetGroup._index)
			{
				case (int)StageSetGroupId.Novice: id = LeaderboardId.NoviceClearTime; break;
				case (int)StageSetGroupId.Intermediate: id = LeaderboardId.IntermediateClearTime; break;
				case (int)StageSetGroupId.Expert: id = LeaderboardId.ExpertClearTime; break;
				case (int)StageSetGroupId.Champion: id = LeaderboardId.ChampionClearTime; break;
				case (int)StageSetGroupId.SecretSpy: id = LeaderboardId.SecretSpyClearTime; break;
				case (int)StageSetGroupId.DeepSea: id = LeaderboardId.DeepSeaClearTime; break;
				case (int)StageSetGroupId.CherrySky: id = LeaderboardId.CherrySkyClearTime; break;
				case (int)StageSetGroupId.SunflowerFields: id = LeaderboardId.SunflowerFieldsClearTime; break;
			}
			if (id != LeaderboardId.None)
			{
				LeaderboardsController._controller.SetLeaderboardScore(id, (int)runData.Time);
			}
		}
	}
	/// <summary>
	/// A fade with a target scene stops movement. Fades aimed at another player's HUD container, or
	/// arriving with no pending fallout or clear, are otherwise ignored.
	/// </summary>
	void OnFadedOut(FadedArgs args)
	{
		if (!string.IsNullOrEmpty(args._scene))
		{
			_canMove = false;
		}
		RectTransform fadeContainer = args._fadeContainer;
		PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(_playerIndex);
		if (!_actUponFadeOut || (fadeContainer != null && fadeContainer != playerHUD.GetComponent<RectTransform>()))
		{
			return;
		}
		// After a fallout in split screen, only a fade of this player's HUD area acts; it restarts
		// the run, or loads results when out of lives.
		if (_fellOut)
		{
			if (!GameModeHelper.IsSplitScreenMode() || fadeContainer != null)
			{
				if (!_giveUpAfterFallout)
				{
					_runController.RestartRun();
				}
				else
				{
					FadeController._controller.LoadSceneAsync("Results");
				}
				return;
			}
		}
		else if (GameModeHelper.IsRegularMode())
		{
			// In regular modes only the first player to handle the fade advances, to the next
			// stage or, on the final stage, to the encore or results, and then submits the
			// leaderboard score.
			if (!_consumedFadeOutEvent)
			{
				_consumedFadeOutEvent = true;
				if (!StageHelper.IsFinalStage())
				{
					FadeController._controller.PrepareForLagSpike();
					StageController._controller.GoToNextStage();
				}
				else
				{
					IRunData runData = GameModeHelper.GetRunData(PlayerIndex.Any);
					bool allowEncore = !DemoController.Enabled && GameModeHelper.ModeHasEncore();
					// Encore requires an encore-capable mode outside demo and outside an encore,
					// deaths within the allowance, and no skipped stage.
					allowEncore = allowEncore && !GameController._controller._inEncore && runData.DeathCount <= StageHelper.GetAllowedDeaths(GameController._controller._stageSetGroup) && !runData.Skipped;
					if (allowEncore)
					{
						StageController._controller.ShowEncoreTransition();
					}
					else
					{
						FadeController._controller.LoadSceneAsync("Results");
					}
					SetLeaderboardScore();
				}
				return;
			}
		}
		else
		{
			// Shuffle goes to results once every stage is cleared and otherwise starts its current
			// stage index; other modes use _goToNextStage to choose between the next stage and a
			// restart.
			if (GameController._controller._gameMode == GameMode.Shuffle)
			{
				ShuffleRunData shuffleRunData = (ShuffleRunData)GameModeHelper.GetRunData(_playerIndex);
				if (shuffleRunData.ClearedStages.All(o => o))
				{
					FadeController._controller.LoadSceneAsync("Results");
				}
				else
				{
					StageController._controller.StartStage(shuffleRunData.StageIndex);
				}
			}
			else
			{
				if (_goToNextStage)
				{
					StageController._controller.GoToNextStage();
				}
				else
				{
					_runController.RestartRunAfterGoal();
				}
			}
		}
	}
	/// <summary>
	/// Flip keeps every disconnected index, while other modes keep only this player's; either a
	/// disconnect or an active overlay sets _shouldPause, which opens the pause menu in the next
	/// Update.
	/// </summary>
	void OnPauseCheckComplete(PauseCheckResult result)
	{
		if (GameController._controller._gameMode == GameMode.Flip)
		{
			_disconnectedControllingPlayers = result._disconnectedPlayers;
		}
		else
		{
			int playerId = PlayerIndexHelper.PlayerIndexToInt(_playerIndex);
			_disconnectedControllingPlayers = result._disconnectedPlayers.Where(o => o == playerId).ToArray();
		}
		_shouldPause = result._overlayActive || _disconnectedControllingPlayers.Any();
	}
}
