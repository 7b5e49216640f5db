/*
 * Moves a spring rigidbody back and forth along its forward axis by a looping curve, and rescales
 * a screw to match. Start places the spring at the curve's first value and keeps _paused set until
 * the stage starts. FixedUpdate then does the motion.
 */
using System.Collections;
using UnityEngine;

public class Spring : StageMechanic {
	public float _duration;
	public AnimationCurve _curve;
	public float _screwLength = 6;
	public Rigidbody _spring;
	public Transform _screw;
	
	private float _timer;

	private Vector3 _springInitPosition;
	private float _screwInitScale;

	IEnumerator Start() {
		_paused = true;

		_springInitPosition = _spring.position;
		_screwInitScale = _screw.transform.localScale.y;

		_spring.position = _springInitPosition + _curve.Evaluate(0) * _spring.transform.forward;
		ApplyScrewScale();

		var iso = GetComponentInParent<InstantiatedStage>();
		PlayerIndex playerIndex = iso._playerIndex;
		yield return new WaitForStageStart(playerIndex);
		_paused = false;
	}
	
	private void FixedUpdate() {
		if (_paused) return;
		// The modulo wraps the timer so the curve repeats every _duration seconds; with a duration
		// of 2, a timer of 1.99 plus 0.02 becomes 0.01.
		_timer = (_timer + Time.fixedDeltaTime) % _duration;
		float pct = _curve.Evaluate(_timer / _duration);

		_spring.MovePosition(_springInitPosition + pct * _spring.transform.forward);

		ApplyScrewScale();
	}

	void ApplyScrewScale() {
		// The scale is (1 - (distance - 1) / _screwLength) times the initial Y scale; a distance
		// of 4 with a length of 6 gives half the initial scale.
		float scale = (1 - ((_spring.position - _screw.transform.position).magnitude - 1) / _screwLength) * _screwInitScale;
		_screw.transform.localScale = new Vector3(1, scale, 1);
	}

	#region StageMechanic Implementation

	protected override void PauseImplementation() {
	}

	protected override void ResumeImplementation() {
	}

	#endregion
}
