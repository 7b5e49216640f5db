/*
 * Lets the stage's player start the retro game by standing on this object: each physics step casts
 * a short ray down on the Button layer, eases the button toward a pressed offset while it is hit,
 * and starts the game once.
 */
using UnityEngine;

namespace RetroGame
{
	public class RetroGameButton : MonoBehaviour
	{
		public RetroGameController _retroGame;
		public float _pressDistance = 0.125f;
		private bool _gameStarted;
		private Vector3 _initPos;
		private InstantiatedStage _instantiatedStage;

		private void Start()
		{
			_initPos = transform.localPosition;
			_instantiatedStage = GetComponentInParent<InstantiatedStage>();
		}

		private void FixedUpdate()
		{
			if (GameController._controller._gameIsPaused) return;
			
			var player = Player.GetPlayer(_instantiatedStage._playerIndex);
			var targetLocalPos = _initPos;
			if (Physics.Raycast(player.transform.position, Vector3.down, out var hit, player.Radius + 0.2f,
				    LayerMask.GetMask("Button")))
			{
				// A ray that hits some other button ends the step early, so this one neither moves
				// nor springs back that step.
				if (hit.transform != transform) return;
				
				targetLocalPos = _initPos + Vector3.back * _pressDistance;

				if (!_gameStarted)
				{
					_gameStarted = true;
					_retroGame.StartGame();
				}
			}

			transform.localPosition =
				Vector3.Lerp(transform.localPosition, targetLocalPos, 5f * Time.fixedDeltaTime);
		}
	}
}
