/*
 * Moves the player sprite with the d-pad direction at one cell per second, clamped to the field. A
 * trigger contact with a Gimmick-tagged object that carries RetroGameEnemy costs a heart and sends
 * the enemy to a new edge. Any other Gimmick contact is a star pickup that moves the star. Both
 * counts go to the controller, which ends the game.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

namespace RetroGame
{
	public class RetroGamePlayer : StageMechanic
	{
		public RetroGameController _controller;
		public RetroGameDpad _dpad;
		public RectTransform _star;
		public AudioClip _sfxStar, _sfxHit;
		private int _hp;
		private int _stars;
		private RectTransform _rectTransform;
		private SafeCoroutine _rotateRoutine;

		private void Start()
		{
			_hp = _controller._maxHp;
			_rectTransform = GetComponent<RectTransform>();
			MoveStar();
			_rotateRoutine = this.StartSafeCoroutine(Rotate());
		}

		private void FixedUpdate()
		{
			if (_controller.GameIsRunning && !_controller._paused)
			{
				_rectTransform.anchoredPosition += _dpad.GetMovement() * RetroGameController.GRID_SIZE * Time.fixedDeltaTime;
				// The result of 40 keeps the sprite fully inside the field.
				int bounds = RetroGameController.FIELD_SIZE / 2 - RetroGameController.GRID_SIZE / 2;
				float x = Mathf.Clamp(_rectTransform.anchoredPosition.x, -bounds, bounds);
				float y = Mathf.Clamp(_rectTransform.anchoredPosition.y, -bounds, bounds);
				_rectTransform.anchoredPosition = new Vector2(x, y);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Gimmick"))
			{
				var enemy = other.GetComponent<RetroGameEnemy>();

				if (enemy != null)
				{
					_controller.AudioSource.clip = _sfxHit;
					_controller.AudioSource.Play();
					_hp--;
					_controller.SetHearts(_hp);
					enemy.Move();

					// By the time the sprite is removed at zero hearts, SetHearts above has
					// already started the loss ending.
					if (_hp <= 0) Destroy(gameObject);
				}
				else
				{
					_controller.AudioSource.clip = _sfxStar;
					_controller.AudioSource.Play();
					_stars++;
					_controller.SetStars(_stars);
					MoveStar();
				}
			}
		}

		public void MoveStar()
		{
			// Rerolls until the star lands at least two cells (32 units) from the player, each
			// roll drawn in -40..40 per axis.
			float dist;
			float posX, posY;
			var bounds = RetroGameController.FIELD_SIZE / 2 - RetroGameController.GRID_SIZE / 2;
			do
			{
				var rng = _controller.RandomHelper;
				posX = rng.Range(-bounds, bounds);
				posY = rng.Range(-bounds, bounds);
				_star.anchoredPosition = new Vector3(posX, posY);
				var vec = _star.anchoredPosition - _rectTransform.anchoredPosition;
				dist = vec.magnitude;
			} while (dist < 2 * RetroGameController.GRID_SIZE);
		}

		private IEnumerator Rotate()
		{
			while (true)
			{
				// Turns the sprite a quarter turn every second.
				transform.Rotate(Vector3.forward * 90);
				yield return new WaitForSecondsStageMechanic(this, 1);
			}
		}

		protected override void PauseImplementation()
		{
			_rotateRoutine.Pause();
		}

		protected override void ResumeImplementation()
		{
			_rotateRoutine.Resume();
		}
	}
}
