// Stands in for Rewired's ReInput (the input manager's entry point: players, connected controllers, configuration).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Rewired
{
    /// <summary>
    /// Always ready. Two players: 0 (playing) and 1 (not playing until the game sets it). No joystick
    /// is connected until the host side connects one.
    /// </summary>
    public static class ReInput
    {
        private static readonly PlayerHelper _players = new PlayerHelper();
        private static readonly ControllerHelper _controllers = new ControllerHelper();
        private static readonly ConfigHelper _configuration = new ConfigHelper();

        public static bool isReady { get { return true; } }

        public static PlayerHelper players { get { return _players; } }

        public static ControllerHelper controllers { get { return _controllers; } }

        public static ConfigHelper configuration { get { return _configuration; } }

        /// <summary>
        /// Back to the start state: fresh players (so earlier event subscriptions are gone), no
        /// joysticks, default configuration.
        /// </summary>
        internal static void Reset()
        {
            _players.Reset();
            _controllers.Reset();
            _configuration.Reset();
        }

        /// <summary>
        /// The players, by id.
        /// </summary>
        public sealed class PlayerHelper
        {
            private readonly List<Player> _list = new List<Player>();
            private readonly ReadOnlyCollection<Player> _readOnly;

            internal PlayerHelper()
            {
                _readOnly = _list.AsReadOnly();
                Reset();
            }

            public IList<Player> Players { get { return _readOnly; } }

            /// <summary>
            /// The player with this id, or null if there is none.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0 || playerId >= _list.Count)
                {
                    return null;
                }
                return _list[playerId];
            }

            internal void Reset()
            {
                _list.Clear();
                _list.Add(new Player(0, true));
                _list.Add(new Player(1, false));
            }
        }

        /// <summary>
        /// The connected joysticks and their assignment to players.
        /// </summary>
        public sealed class ControllerHelper
        {
            private readonly List<Joystick> _joysticks = new List<Joystick>();

            internal ControllerHelper()
            {
            }

            /// <summary>
            /// Hands every connected joystick that no player holds, in connection order, to the
            /// first playing player (by id) that holds fewer than configuration.maxJoysticksPerPlayer
            /// joysticks, raising ControllerAddedEvent on that player. A joystick no one can take
            /// stays unassigned.
            /// </summary>
            public void AutoAssignJoysticks()
            {
                foreach (Joystick joystick in _joysticks.ToArray())
                {
                    Assign(joystick);
                }
            }

            private void Assign(Joystick joystick)
            {
                if (FindOwner(joystick) != null)
                {
                    return;
                }
                foreach (Player player in _players.Players)
                {
                    if (player.isPlaying && player.controllers.JoystickCount < _configuration.maxJoysticksPerPlayer)
                    {
                        player.controllers.Add(joystick);
                        return;
                    }
                }
            }

            private static Player FindOwner(Joystick joystick)
            {
                foreach (Player player in _players.Players)
                {
                    if (player.controllers.Contains(joystick))
                    {
                        return player;
                    }
                }
                return null;
            }

            internal Joystick Connect(string name)
            {
                Joystick joystick = new Joystick(name);
                _joysticks.Add(joystick);
                Assign(joystick);
                return joystick;
            }

            internal void Disconnect(Joystick joystick)
            {
                if (!_joysticks.Remove(joystick))
                {
                    return;
                }
                foreach (Player player in _players.Players)
                {
                    player.controllers.Remove(joystick);
                }
            }

            internal void Reset()
            {
                _joysticks.Clear();
            }
        }

        /// <summary>
        /// Settings that steer joystick assignment.
        /// </summary>
        public sealed class ConfigHelper
        {
            private const int DefaultMaxJoysticksPerPlayer = 100;

            private int _maxJoysticksPerPlayer = DefaultMaxJoysticksPerPlayer;

            internal ConfigHelper()
            {
            }

            /// <summary>
            /// At most this many joysticks go to one player when joysticks are auto-assigned. Starts
            /// at 100, the single-player setting the game restores in EndMultiplayer.
            /// </summary>
            public int maxJoysticksPerPlayer
            {
                get { return _maxJoysticksPerPlayer; }
                set { _maxJoysticksPerPlayer = value; }
            }

            internal void Reset()
            {
                _maxJoysticksPerPlayer = DefaultMaxJoysticksPerPlayer;
            }
        }
    }
}
