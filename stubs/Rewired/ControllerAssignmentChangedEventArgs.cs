// Stands in for Rewired's ControllerAssignmentChangedEventArgs (argument of a player's controller added/removed events).
using System;

namespace Rewired
{
    /// <summary>
    /// Passed to Player.ControllerHelper's ControllerAddedEvent and ControllerRemovedEvent.
    /// </summary>
    public class ControllerAssignmentChangedEventArgs : EventArgs
    {
        private readonly Player _player;

        internal ControllerAssignmentChangedEventArgs(Player player)
        {
            _player = player;
        }

        /// <summary>
        /// The player that got or lost the controller.
        /// </summary>
        public Player player { get { return _player; } }
    }
}
