/*
 * Slides this object along `_moveDir` in response to the player's movement input, taken relative
 * to the camera's heading. A hot spot kept within -1..1 on X and Z is driven by a damped velocity
 * that the input accelerates. It bounces back at the limits, and its projection onto `_moveDir`,
 * scaled by `_moveDist`, offsets the starting position. Start caches the stage and holds `_paused`
 * until the stage-start wait completes.
 */
using System.Collections;
using UnityEngine;

public class MoveWithStage : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public float    _moveDist;
    public Vector3  _moveDir;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Vector3 _initPos;
    private Vector3 _hotSpot;
    private Vector3 _moveSpeed;
    private InstantiatedStage _instantiatedStage;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -----------------------------------------------------------

    IEnumerator Start()
    {
        _paused = true;
        _instantiatedStage = GetComponentInParent<InstantiatedStage>();
        _initPos = transform.position;
        yield return new WaitForStageStart(_instantiatedStage._playerIndex);
        _paused = false;
	}

    private void FixedUpdate()
    {
        if (_paused) return;

        Player player = Player.GetPlayer(_instantiatedStage._playerIndex);
        Camera camera = CameraController.GetCameraController(_instantiatedStage._playerIndex)._camera;

        Vector2 playerInput = player._movement;

		// Only the camera's yaw is used, so input maps onto the ground plane relative to the view.
		// Input (0,1) with a yaw of 90 points along world +X.
		Quaternion headingRot = Quaternion.Euler(0, camera.transform.eulerAngles.y, 0);
		Vector3    headingDir = headingRot * new Vector3(playerInput.x, 0, playerInput.y);

        // Full input accelerates the hot spot at 5 units per second squared.
        _moveSpeed += headingDir * 5f * Time.fixedDeltaTime;
        // This halves the speed every second, whatever the fixed step length.
        _moveSpeed *= Mathf.Pow(0.5f, Time.fixedDeltaTime);
        _hotSpot   += _moveSpeed * Time.fixedDeltaTime;

		// On an axis where `_moveDir` is exactly -1 or 1, crossing that limit fully reverses the
		// velocity. Any other crossing reverses it at a quarter of its size, so `_moveSpeed.x` 2
		// past +1 with `_moveDir.x` 0 becomes -0.5.
		if (_hotSpot.x < -1f && _moveDir.x == -1f || _hotSpot.x > 1f && _moveDir.x == 1f)
        {
            _moveSpeed.x *= -1f;
        }
        else if (_hotSpot.x < -1f || _hotSpot.x > 1f)
        {
			_moveSpeed.x *= -0.25f;
		}

		if (_hotSpot.z < -1f && _moveDir.z == -1f || _hotSpot.z > 1f && _moveDir.z == 1f)
        {
            _moveSpeed.z *= -1f;
        }
        else if (_hotSpot.z < -1f || _hotSpot.z > 1f)
        {
			_moveSpeed.z *= -0.25f;
		}

        // Clamping comes after the bounce, so the velocity already points back inward when the hot
        // spot is pinned to the edge.
        _hotSpot.x = Mathf.Clamp(_hotSpot.x, -1f, 1f);
        _hotSpot.z = Mathf.Clamp(_hotSpot.z, -1f, 1f);

        // With `_moveDir` (1,0,0), `_moveDist` 3 and a hot spot x of 0.5, the object sits 1.5
        // units along +X from `_initPos`.
        transform.position = _initPos + Vector3.Dot(_hotSpot, _moveDir) * _moveDist * _moveDir;
    }

	#endregion



	#region Stage Mechanic -----------------------------------------------------

	protected override void PauseImplementation()
	{
		
	}

	protected override void ResumeImplementation()
	{
		
	}

	#endregion
}
