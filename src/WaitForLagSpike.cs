/*
 * Keeps a coroutine waiting for two checks: the post-decrement gives 2>0 and 1>0 as true, then 0>0
 * as false.
 */
using UnityEngine;

public class WaitForLagSpike : CustomYieldInstruction {
    private int _framesToWait;

    public WaitForLagSpike() {
        _framesToWait = 2;
    }

    public override bool keepWaiting {
        get {
            return _framesToWait-- > 0;
        }
    }
}
