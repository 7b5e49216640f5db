/*
 * The first Player-tagged collider to enter the trigger lowers the platform 2 units over 0.1
 * seconds. Later entries do nothing, because _triggered is never reset.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

// A switch that lowers a linked platform when the player enters it
public class Switch : StageMechanic {
	public Transform _platform; // The platform to lower

	private bool _triggered;
	
	private SafeCoroutine _coroutine;

	private void OnTriggerEnter(Collider collider) {
		if (!_triggered && collider.gameObject.CompareTag("Player")) {
			_triggered = true;
			_coroutine = StartSafeCoroutine(MovePlatformRoutine());
		}
	}

	private IEnumerator MovePlatformRoutine() {
		float timer = 0, duration = 0.1f;
		var initPos = _platform.position;
		while (timer < duration) {
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float lerpAmount = timer / duration;
			// The offset is measured from the position captured at the start, so the platform ends
			// exactly 2 units below it in world space.
			_platform.position = initPos + Vector3.down * 2 * lerpAmount;
			yield return null;
		}
	}

	#region StageMechanic Implementation

	/// <summary>
	/// _coroutine stays null until the switch is triggered, so both methods check it first.
	/// </summary>
	protected override void PauseImplementation() {
		if (_coroutine != null && _coroutine.IsRunning)
			_coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		if (_coroutine != null && _coroutine.IsPaused)
			_coroutine.Resume();
	}
	#endregion
}
