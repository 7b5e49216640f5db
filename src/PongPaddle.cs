/*
 * Makes a paddle follow a PongBall along one axis while the ball is near and heading toward it. In
 * Horizontal mode the paddle tracks the ball's X, and in Vertical mode its Z. Tracking only
 * happens while the ball is within 5 units on the other axis and its velocity there points toward
 * the paddle. The target is clamped to `_maxMoveDistance` either side of the start, and each fixed
 * step eases the paddle toward it. Start records positions and holds `_paused` until the
 * stage-start wait completes.
 */
using System.Collections;
using UnityEngine;

public class PongPaddle : StageMechanic
{
    //===========================================================================
    //  Public enums
    //===========================================================================

    public enum MoveDirection
    {
        Horizontal, 
        Vertical
    }

    //===========================================================================
    //  Public fields
    //===========================================================================

    public MoveDirection _moveDirection;

    public PongBall _pongBall;

    public float _maxMoveDistance;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Rigidbody _rigidbody;

	private Vector3  _initPosition;
	private Vector3  _destPosition;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    IEnumerator Start()
    {
        _paused = true;
        _rigidbody = GetComponent<Rigidbody>();
        _initPosition = transform.position;
        // The target starts at the current position, and its untracked components never change.
        _destPosition = transform.position;
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);
        _paused = false;
	}

    private void FixedUpdate()
    {
        if (_paused) return;

        int range = 5;

        Vector3 diff = transform.position - _pongBall.transform.position;

		switch (_moveDirection)
		{
			case MoveDirection.Horizontal:
                // `diff` points from the ball to the paddle, so matching signs mean the ball is
                // approaching. For example, paddle z 4, ball z 1 and ball speed z +2 all give +1,
                // and the paddle tracks.
                if (Mathf.Abs(diff.z) < range && Mathf.Sign(_pongBall._speed.z) == Mathf.Sign(diff.z))
                {
                    // With a start x of 0 and `_maxMoveDistance` 3, a ball at x 4.5 sets the
                    // target to 3.
                    _destPosition.x = Mathf.Clamp(_pongBall.transform.position.x, _initPosition.x - _maxMoveDistance, _initPosition.x + _maxMoveDistance);
                }
				break;

			case MoveDirection.Vertical:
                if (Mathf.Abs(diff.x) < range && Mathf.Sign(_pongBall._speed.x) == Mathf.Sign(diff.x))
                {
                    _destPosition.z = Mathf.Clamp(_pongBall.transform.position.z, _initPosition.z - _maxMoveDistance, _initPosition.z + _maxMoveDistance);
                }
                break;
		}

        // When the ball is out of range, the target keeps its last value. With a 0.02 s step, each
        // step closes 10% of the remaining gap, so the paddle slows as it nears the target.
        Vector3 pos = Vector3.Lerp(transform.position, _destPosition, 5f * Time.fixedDeltaTime);

		_rigidbody.MovePosition(pos);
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
