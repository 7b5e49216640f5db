/*
 * Turns the tilting d-pad into a direction input. While the stage's player stands on it, that
 * player's camera is locked at an offset looking at a target, and GetMovement reads where the
 * Seesaw's hot spot sits relative to the pad's centre.
 */
using UnityEngine;

namespace RetroGame
{
	public class RetroGameDpad : MonoBehaviour
	{
		public Transform _cameraTarget;
		public Vector3 _cameraOffset = new Vector3(0, 2, -4);
		private bool _lockedCamera;
		private Seesaw _seesaw;
		private InstantiatedStage _instantiatedStage;

		private void Start()
		{
			_instantiatedStage = GetComponentInParent<InstantiatedStage>();
			_seesaw = GetComponent<Seesaw>();
		}

		private void Update()
		{
			var player = Player.GetPlayer(_instantiatedStage._playerIndex);
			var camCtrl = CameraController.GetCameraController(_instantiatedStage._playerIndex);
			if (Physics.Raycast(player.transform.position, Vector3.down, out var hit, player.Radius + 0.2f, 
				    LayerMask.GetMask("Seesaw")) && hit.transform == transform)
			{
				if (!_lockedCamera)
				{
					_lockedCamera = true;
					camCtrl.LockCamera(transform.position + _cameraOffset, _cameraTarget, Vector3.down * 2f);
				}
			}
			else if (_lockedCamera)
			{
				_lockedCamera = false;
				camCtrl.UnlockCamera();
			}
		}

		public Vector2 GetMovement()
		{
			// The offset is rounded per axis and clamped to -1..1, so a hot spot 0.6 right and 0.3
			// forward gives (1, 0).
			var vec = _seesaw.GetHotSpot() - transform.position;
			vec.x = Mathf.Round(vec.x);
			vec.z = Mathf.Round(vec.z);
			return new Vector2(Mathf.Clamp(vec.x, -1, 1), Mathf.Clamp(vec.z, -1, 1));
		}
	}
}
