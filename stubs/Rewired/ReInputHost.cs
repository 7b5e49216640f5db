// Host side of the Rewired stand-in, used only by the tests and the example (not part of Rewired): sets buttons and axes, steps the input frame, connects joysticks.
using System;

namespace Rewired
{
    /// <summary>
    /// Plays the part of the devices and of Rewired's once-per-frame input update. The engine
    /// stand-in's frame loop calls Tick once at the start of each frame, before any script runs, so
    /// a button set with SetButton and followed by one frame step reads GetButtonDown during that
    /// frame's Update, GetButton in every frame it stays held, and GetButtonUp in the first frame
    /// after SetButton(..., false). A press and release between two ticks is not seen.
    /// </summary>
    public static class ReInputHost
    {
        /// <summary>
        /// Moves this frame's button and axis state to the previous frame and takes what the host
        /// set as this frame's state, for every player.
        /// </summary>
        public static void Tick()
        {
            foreach (Player player in ReInput.players.Players)
            {
                player.Tick();
            }
        }

        /// <summary>
        /// Holds or releases the action's button for the player (0 or 1), seen from the next Tick.
        /// </summary>
        public static void SetButton(int playerId, string action, bool held)
        {
            GetPlayer(playerId).SetButton(CheckAction(action), held);
        }

        /// <summary>
        /// Sets the action's axis value for the player (0 or 1), seen from the next Tick. The value
        /// is returned as given (not clamped).
        /// </summary>
        public static void SetAxis(int playerId, string action, float value)
        {
            GetPlayer(playerId).SetAxis(CheckAction(action), value);
        }

        /// <summary>
        /// Connects a joystick with this name (e.g. "DualShock 4") and at once auto-assigns it like
        /// ReInput.controllers.AutoAssignJoysticks, raising ControllerAddedEvent on the player that
        /// takes it.
        /// </summary>
        public static Joystick ConnectJoystick(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            return ReInput.controllers.Connect(name);
        }

        /// <summary>
        /// Disconnects the joystick: it leaves the player that held it, which raises
        /// ControllerRemovedEvent on that player. Nothing happens if it is not connected.
        /// </summary>
        public static void DisconnectJoystick(Joystick joystick)
        {
            if (joystick == null)
            {
                throw new ArgumentNullException(nameof(joystick));
            }
            ReInput.controllers.Disconnect(joystick);
        }

        /// <summary>
        /// Back to the start state, raising no events: new players 0 (playing) and 1 (not playing)
        /// with no input and no event subscribers, no joysticks, maxJoysticksPerPlayer 100.
        /// </summary>
        public static void Reset()
        {
            ReInput.Reset();
        }

        private static Player GetPlayer(int playerId)
        {
            Player player = ReInput.players.GetPlayer(playerId);
            if (player == null)
            {
                throw new ArgumentOutOfRangeException(nameof(playerId), playerId, "Rewired players are 0 and 1.");
            }
            return player;
        }

        private static string CheckAction(string action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return action;
        }
    }
}
