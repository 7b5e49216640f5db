/*
 * Moves this body at a constant `_speed` and bounces it inside a rectangle centred on its start
 * position. `_areaSize.x` sets the width along X and `_areaSize.y` the depth along Z. Start
 * records the centre and holds `_paused` until the stage-start wait completes. FixedUpdate flips
 * the X or Z velocity when the body is past the matching edge, then moves it with MovePosition.
 */
using System.Collections;
using UnityEngine;

public class PongBall : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public Vector2 _areaSize;

	/// <summary>
	/// Public, and PongPaddle reads its direction to decide whether the ball is approaching.
	/// </summary>
	public Vector3 _speed;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Rigidbody _rigidbody;

    private Vector3  _initPos;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    private void Awake()
    {
		// The body is fetched in Awake so it is ready before Start runs.
		_rigidbody = GetComponent<Rigidbody>();
    }

    IEnumerator Start()
    {
        _paused = true;
        _initPos = transform.position;
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        _paused = false;
    }

    private void FixedUpdate()
    {
        if (_paused) return;

        // With `_areaSize.x` 10 and a start x of 0, the edges are at ±5. The check runs before the
        // move, so the ball can pass an edge by one step before it turns back.
        if (transform.position.x > _initPos.x + _areaSize.x * 0.5f || transform.position.x < _initPos.x - _areaSize.x * 0.5f) _speed.x *= -1f;
		if (transform.position.z > _initPos.z + _areaSize.y * 0.5f || transform.position.z < _initPos.z - _areaSize.y * 0.5f) _speed.z *= -1f;

        _rigidbody.MovePosition(transform.position + _speed * Time.fixedDeltaTime);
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
