/*
 * Counts seconds down like a timed wait, but subtracts frame time only while GameController
 * reports the game unpaused.
 */
using UnityEngine;

public class WaitForSecondsUnpaused : CustomYieldInstruction {
    private float _timer;

    public WaitForSecondsUnpaused(float seconds) {
        _timer = seconds;
    }

    public override bool keepWaiting
    {
        get {
            if (!GameController._controller._gameIsPaused) {
                _timer -= Time.deltaTime;
            }
            return _timer > 0;
        }
    }
}
