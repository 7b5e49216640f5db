/*
 * A coroutine yield that holds while the global game pause flag is set.
 */
using UnityEngine;

public class WaitWhilePaused : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            return GameController._controller._gameIsPaused;
        }
    }
}
