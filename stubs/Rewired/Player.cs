// Stands in for Rewired's Player (one player's actions by name and the controllers assigned to it).
using System;
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// One input player. Buttons and axes are read by action name from the state the host side set
    /// (ReInputHost.SetButton / SetAxis), as it stood at the last ReInputHost.Tick. An action the
    /// host never set reads as not held and 0.
    /// </summary>
    public class Player
    {
        private sealed class ActionState
        {
            public bool _pendingHeld;
            public float _pendingAxis;
            public bool _held;
            public bool _wasHeld;
            public float _axis;
        }

        private readonly int _id;
        private bool _isPlaying;
        private readonly ControllerHelper _controllers;
        private readonly Dictionary<string, ActionState> _actions = new Dictionary<string, ActionState>();

        internal Player(int id, bool isPlaying)
        {
            _id = id;
            _isPlaying = isPlaying;
            _controllers = new ControllerHelper(this);
        }

        public int id { get { return _id; } }

        /// <summary>
        /// Only playing players receive joysticks from ReInput.controllers.AutoAssignJoysticks.
        /// </summary>
        public bool isPlaying
        {
            get { return _isPlaying; }
            set { _isPlaying = value; }
        }

        public ControllerHelper controllers { get { return _controllers; } }

        /// <summary>
        /// True while the action is held this frame.
        /// </summary>
        public bool GetButton(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && state._held;
        }

        /// <summary>
        /// True only in the first frame the action is held.
        /// </summary>
        public bool GetButtonDown(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && state._held && !state._wasHeld;
        }

        /// <summary>
        /// True only in the first frame after the action was released.
        /// </summary>
        public bool GetButtonUp(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && !state._held && state._wasHeld;
        }

        public float GetAxis(string actionName)
        {
            ActionState state = Find(actionName);
            return state == null ? 0f : state._axis;
        }

        private ActionState Find(string actionName)
        {
            ActionState state;
            if (actionName != null && _actions.TryGetValue(actionName, out state))
            {
                return state;
            }
            return null;
        }

        private ActionState GetOrAdd(string actionName)
        {
            ActionState state = Find(actionName);
            if (state == null)
            {
                state = new ActionState();
                _actions[actionName] = state;
            }
            return state;
        }

        internal void SetButton(string actionName, bool held)
        {
            GetOrAdd(actionName)._pendingHeld = held;
        }

        internal void SetAxis(string actionName, float value)
        {
            GetOrAdd(actionName)._pendingAxis = value;
        }

        /// <summary>
        /// This frame becomes the previous frame, and what the host set becomes this frame.
        /// </summary>
        internal void Tick()
        {
            foreach (ActionState state in _actions.Values)
            {
                state._wasHeld = state._held;
                state._held = state._pendingHeld;
                state._axis = state._pendingAxis;
            }
        }

        /// <summary>
        /// The controllers assigned to one player, and the events raised when one is added or removed.
        /// </summary>
        public sealed class ControllerHelper
        {
            private readonly Player _player;
            private readonly List<Controller> _controllers = new List<Controller>();

            internal ControllerHelper(Player player)
            {
                _player = player;
            }

            /// <summary>
            /// Raised on this player each time a controller is assigned to it.
            /// </summary>
            public event Action<ControllerAssignmentChangedEventArgs> ControllerAddedEvent;

            /// <summary>
            /// Raised on this player each time a controller is taken from it (cleared or disconnected).
            /// </summary>
            public event Action<ControllerAssignmentChangedEventArgs> ControllerRemovedEvent;

            /// <summary>
            /// The assigned controllers, in the order they were assigned.
            /// </summary>
            public IEnumerable<Controller> Controllers { get { return _controllers.AsReadOnly(); } }

            /// <summary>
            /// Unassigns every controller of type T from this player (they stay connected and can be
            /// auto-assigned again), raising ControllerRemovedEvent once per controller.
            /// </summary>
            public void ClearControllersOfType<T>() where T : Controller
            {
                List<Controller> removed = _controllers.FindAll(o => o is T);
                _controllers.RemoveAll(o => o is T);
                foreach (Controller controller in removed)
                {
                    ControllerRemovedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(_player));
                }
            }

            internal bool Contains(Controller controller)
            {
                return _controllers.Contains(controller);
            }

            internal int JoystickCount
            {
                get { return _controllers.FindAll(o => o is Joystick).Count; }
            }

            internal void Add(Controller controller)
            {
                _controllers.Add(controller);
                ControllerAddedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(_player));
            }

            internal void Remove(Controller controller)
            {
                if (_controllers.Remove(controller))
                {
                    ControllerRemovedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(_player));
                }
            }
        }
    }
}
