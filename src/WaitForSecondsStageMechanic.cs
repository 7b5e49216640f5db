/*
 * A timed wait that subtracts frame time only on checks where the given stage mechanic is not
 * paused, so paused frames lengthen the real delay. It ends on the first check where the remaining
 * time is 0 or less.
 */
using UnityEngine;

public class WaitForSecondsStageMechanic : CustomYieldInstruction {
    private StageMechanic _stageMechanic;
    private float _timer;

    public WaitForSecondsStageMechanic(StageMechanic stageMechanic, float seconds) {
        _stageMechanic = stageMechanic;
        _timer = seconds;
    }

    public override bool keepWaiting
    {
        get {
            if (!_stageMechanic._paused) {
                _timer -= Time.deltaTime;
            }
            return _timer > 0;
        }
    }
}
