/*
 * Lets a coroutine yield until the given player's run controller marks its stage as started, with
 * the condition checked once per frame.
 */
using UnityEngine;

public class WaitForStageStart : CustomYieldInstruction
{
    private PlayerIndex _playerIndex;
    public WaitForStageStart(PlayerIndex playerIndex)
    {
        _playerIndex = playerIndex;
    }

    public override bool keepWaiting
    {
        get
        {
            Player player = Player.GetPlayer(_playerIndex);
            return !player._runController._stageStarted;
        }
    }
}
