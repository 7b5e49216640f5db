/*
 * Holds a coroutine while the player for the given index has an inactive GameObject or cannot
 * move, looking the player up on every check.
 */
using UnityEngine;

public class WaitForPlayer : CustomYieldInstruction {
    private PlayerIndex _playerIndex;
    
    public WaitForPlayer(PlayerIndex playerIndex) {
        _playerIndex = playerIndex;
    }

    public override bool keepWaiting {
        get {
            Player player = Player.GetPlayer(_playerIndex);
            return !player.gameObject.activeSelf || !player._canMove;
        }
        
    }
}
