/*
 * Drives an enemy sprite across the minigame canvas. After its start delay, Move places it on one
 * edge in a random lane and it travels straight across; once it passes the limit, Move places it
 * again. Each placement also starts a routine that lets it move for one second, stop for two and
 * then resume. It moves only while the controller's game is running and unpaused, and the player
 * calls Move on contact.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

namespace RetroGame
{
	public class RetroGameEnemy : StageMechanic
	{
		private const int _gridSize = RetroGameController.GRID_SIZE;

		public RetroGameController _controller;
		public float _speed;
		public float _delay;
		private bool _started;
		private Vector2 _direction;
		private SafeCoroutine _moveRoutine;
		private Vector2 _areaSize;
		private RectTransform _rectTransform;
		private SafeCoroutine _startRoutine;
		private float _moveSpeed;

		private void Start()
		{
			_moveSpeed = _speed;
			_startRoutine = this.StartSafeCoroutine(StartRoutine());
		}

		private IEnumerator StartRoutine()
		{
			_rectTransform = GetComponent<RectTransform>();
			var canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
			_areaSize = canvas.sizeDelta;
			// Parked 1000 units below the centre until the delay has passed, so it sits away from
			// the field until its first placement.
			_rectTransform.anchoredPosition = -Vector3.up * 1000;
			yield return new WaitForSecondsStageMechanic(this, _delay);
			_started = true;
			Move();
		}

		private void FixedUpdate()
		{
			if (!_controller.GameIsRunning || _controller._paused || !_started)
				return;
			// Speed is in cells per second; a speed of 2 covers 32 canvas units per second.
			_rectTransform.anchoredPosition += _direction * _speed * _gridSize * Time.fixedDeltaTime;

			float area = _areaSize.x / 2f + _gridSize / 2f;

			if (_rectTransform.anchoredPosition.x < -area || _rectTransform.anchoredPosition.x > area ||
			    _rectTransform.anchoredPosition.y < -area || _rectTransform.anchoredPosition.y > area)
				Move();
		}

		public void Move()
		{
			float posX;
			float posY;
			var rng = _controller.RandomHelper;

			// bounds is 96/2 - 8 = 40, the lane range that keeps the sprite inside the field. The
			// sprite starts on the side opposite its travel, so dir 1 starts it on the left or
			// bottom edge moving right or up.
			int bounds = RetroGameController.FIELD_SIZE / 2 - _gridSize / 2;
			int dir = rng.GetValue() >= 0.5f ? 1 : -1;
			bool isHorizontal = rng.GetValue() >= 0.5f;

			if (isHorizontal)
			{
				posX = (_areaSize.x / 2f + _gridSize / 2) * -dir;
				posY = rng.Range(-bounds, bounds);
			}
			else
			{
				posX = rng.Range(-bounds, bounds);
				posY = (_areaSize.y / 2f + _gridSize / 2) * -dir;
			}

			GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);
			_direction = new Vector2(isHorizontal ? dir : 0, !isHorizontal ? dir : 0);
			_moveRoutine = this.StartSafeCoroutine(MoveRoutine());
		}

		/// <summary>
		/// Moves for one second, stops for two, then resumes at the speed it was set up with; a Move
		/// call during the stop overlaps this cycle with another.
		/// </summary>
		private IEnumerator MoveRoutine()
		{
			yield return new WaitForSecondsStageMechanic(this, 1f);
			_speed = 0;
			yield return new WaitForSecondsStageMechanic(this, 2f);
			_speed = _moveSpeed;
		}

		protected override void PauseImplementation()
		{
			if (_startRoutine != null && _startRoutine.IsRunning) _startRoutine.Pause();
			if (_moveRoutine != null && _moveRoutine.IsRunning) _moveRoutine.Pause();
		}

		protected override void ResumeImplementation()
		{
			if (_startRoutine != null && _startRoutine.IsPaused) _startRoutine.Resume();
			if (_moveRoutine != null && _moveRoutine.IsPaused) _moveRoutine.Resume();
		}
	}
}
