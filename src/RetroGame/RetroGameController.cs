/*
 * Runs a small in-world retro minigame. The button calls StartGame, which fills the hearts bar,
 * shows the logo for three seconds and then sets GameIsRunning so the player and enemies start
 * moving. The player reports hits and pickups through SetHearts and SetStars, which resize bar
 * widths and call EndGame once hearts reach zero or stars reach the goal. EndGame shows the win or
 * lose screen and hides the canvas after two seconds. It then tilts the top console on a win or
 * tips the bottom console on a loss, and all its coroutines pause and resume with the stage.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RetroGame
{
	public class RetroGameController : StageMechanic
	{
		/// <summary>
		/// GRID_SIZE is one cell in canvas units; FIELD_SIZE is six cells, 96, the square field the
		/// player is clamped to and the star is placed in.
		/// </summary>
		public const int GRID_SIZE = 16;
		public const int FIELD_SIZE = GRID_SIZE * 6;

		[Header("Main")]
		public int _maxHp;
		public int _starsRequired;
		public float _rotDuration;
		public Transform _bottomConsole;
		public Transform _topConsole;
		public GameObject _canvas;
		public GameObject _logo;
		public GameObject _gameplay;
		public GameObject _youWin;
		public GameObject _gameOver;
		public RectTransform _hearts;
		public RectTransform _stars;
		public RectTransform _starsCollected;
		public GameObject _dpad;
		public Camera _gameCamera;
		public MeshRenderer _screen;

		[Header("Resources")]
		public AudioClip _sfxStart;
		public AudioClip _sfxWin;
		public AudioClip _sfxLose;

		private SafeCoroutine _startGameRoutine;
		private SafeCoroutine _endGameRoutine;
		private SafeCoroutine _rotateConsoleRoutine;

		public bool GameIsRunning { get; private set; }
		public AudioSource AudioSource { get; private set; }
		public RandomHelper RandomHelper { get; private set; }

		private void Awake()
		{
			_canvas.SetActive(false);

			// FIX RENDER TEXTURE
			var screen = new RenderTexture(_gameCamera.targetTexture);
			_gameCamera.targetTexture = screen;
			_screen.material.SetTexture("_MainTex", screen);
			_screen.material.SetTexture("_EmissionMap", screen);

			AudioSource = _topConsole.GetComponentInChildren<AudioSource>();
			RandomHelper = new RandomHelper(0);
		}

		public void StartGame()
		{
			SetHearts(_maxHp);
			SetStars(0);
			_startGameRoutine = this.StartSafeCoroutine(StartGameRoutine());
			AudioSource.clip = _sfxStart;
			AudioSource.Play();
		}

		public void EndGame(bool success)
		{
			_endGameRoutine = this.StartSafeCoroutine(EndGameRoutine(success));
		}

		private IEnumerator StartGameRoutine()
		{
			_canvas.SetActive(true);
			_logo.SetActive(true);
			_gameplay.SetActive(false);
			yield return new WaitForSecondsStageMechanic(this, 3f);
			_logo.SetActive(false);
			_gameplay.SetActive(true);
			GameIsRunning = true;
		}

		private IEnumerator EndGameRoutine(bool success)
		{
			GameIsRunning = false;
			_gameplay.SetActive(false);

			if (success)
			{
				_youWin.SetActive(true);
				AudioSource.clip = _sfxWin;
				AudioSource.Play();
			}
			else
			{
				_gameOver.SetActive(true);
				AudioSource.clip = _sfxLose;
				AudioSource.Play();
			}

			yield return new WaitForSecondsStageMechanic(this, 2f);
			_canvas.SetActive(false);

			if (success)
			{
				_rotateConsoleRoutine = this.StartSafeCoroutine(RotateConsole(_topConsole, _topConsole.rotation, 
					_topConsole.rotation * Quaternion.Euler(45, 0, 0)));
			}
			else
			{
				Destroy(_dpad.GetComponent<Seesaw>());
				_rotateConsoleRoutine = this.StartSafeCoroutine(RotateConsole(_bottomConsole, _bottomConsole.rotation,
					_bottomConsole.rotation * Quaternion.Euler(-90, 0, 0)));
			}
		}

		public void SetHearts(int count)
		{
			// Each heart is half a cell wide, so the bar width is count times 8; for example, 3
			// hearts gives 24. Zero or below ends the game as a loss.
			_hearts.sizeDelta = new Vector2(count * GRID_SIZE / 2f, _hearts.sizeDelta.y);
			if (count <= 0) EndGame(false);
		}

		public void SetStars(int count)
		{
			// The background bar is sized for all required stars and the filled bar over it for
			// the collected ones. Reaching the required count ends the game as a win, so with a
			// required count of zero the SetStars(0) call in StartGame ends it at once.
			_stars.sizeDelta = new Vector2(_starsRequired * GRID_SIZE / 2f, _stars.sizeDelta.y);
			_starsCollected.sizeDelta = new Vector2(count * GRID_SIZE / 2f, _starsCollected.sizeDelta.y);
			if (count >= _starsRequired) EndGame(true);
		}

		private IEnumerator RotateConsole(Transform trans, Quaternion initRot, Quaternion endRot)
		{
			float timer = 0;
			
			while (timer < _rotDuration)
			{
				// The timer is clamped to the duration so the last step lands exactly on endRot;
				// it advances by the fixed step and yields to the next physics update.
				timer = Mathf.Min(timer + Time.fixedDeltaTime, _rotDuration);
				float t = timer / _rotDuration;
				trans.rotation = Quaternion.Lerp(initRot, endRot, t);
				
				yield return new WaitForFixedUpdate();
			}
		}

		/// <summary>
		/// Routines are paused or resumed only if they exist and are in the matching state, because
		/// any of the three may not have started yet or may already have finished.
		/// </summary>
		protected override void PauseImplementation()
		{
			if (_startGameRoutine != null && _startGameRoutine.IsRunning) _startGameRoutine.Pause();
			if (_endGameRoutine != null && _endGameRoutine.IsRunning) _endGameRoutine.Pause();
			if (_rotateConsoleRoutine != null && _rotateConsoleRoutine.IsRunning) _rotateConsoleRoutine.Pause();
		}

		protected override void ResumeImplementation()
		{
			if (_startGameRoutine != null && _startGameRoutine.IsPaused) _startGameRoutine.Resume();
			if (_endGameRoutine != null && _endGameRoutine.IsPaused) _endGameRoutine.Resume();
			if (_rotateConsoleRoutine != null && _rotateConsoleRoutine.IsPaused) _rotateConsoleRoutine.Resume();
		}
	}
}
