/*
 * Keeps one persistent input object that, every frame, refreshes the axis and key bindings in each
 * player's ControllerConfig from that player's Rewired player and answers static queries about
 * them. The configs come from the game settings through UpdateControllerConfigs, which must run
 * before the first Update reads them. A query for one player reads that player's binding;
 * PlayerIndex.Any either becomes player one or combines all players, summed for axes and any-match
 * for states, as _playerIndexBehavior decides. Movement input is doubled, clamped, optionally
 * tilted by motion data and mapped from disc to square. Rewired controller changes are passed on
 * as connect and disconnect events.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// The single live instance; every static method reads its fields, so none may run before Awake
    /// has set it.
    /// </summary>
    private static InputController _controller;

    /// <summary>
    /// Both events carry the zero-based Rewired player id, not a PlayerIndex value.
    /// </summary>
    public static Action<int> OnPlayerConnected;
    public static Action<int> OnPlayerDisconnected;

    /// <summary>
    /// Per-player calibration angle in degrees, filled by ResetTilt; a player with no entry gets no
    /// rotation in GetMotionTilt.
    /// </summary>
    private Dictionary<PlayerIndex, float> _deviceAngles = new Dictionary<PlayerIndex, float>();

    private ControllerConfig _stageViewConfig;
    /// <summary>
    /// When set, both movement queries return this value as is, skipping doubling, tilt and
    /// mapping.
    /// </summary>
    private Vector2? _overrideInput;

    /// <summary>
    /// Holds the same ControllerConfig objects as the game settings, so binding edits made there
    /// show up here without copying.
    /// </summary>
    private Dictionary<PlayerIndex, ControllerConfig> _controllerConfigs;

    private Dictionary<PlayerIndex, Rewired.Player> _inputPlayers;

    private PlayerIndexBehavior _playerIndexBehavior;

    /// <summary>
    /// Keeps the first instance across scene loads; a later copy destroys its whole game object and
    /// never reaches Start.
    /// </summary>
    private void Awake()
    {
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        _inputPlayers = new Dictionary<PlayerIndex, Rewired.Player>();
        // Rewired player id i is stored under the PlayerIndex value i + 1, so with two players ids
        // 0 and 1 land on values 1 and 2.
        for (int i = 0; i < GameController.MAX_PLAYER_COUNT; ++i)
        {
            PlayerIndex index = (PlayerIndex)(i + 1);
            _inputPlayers[index] = ReInput.players.GetPlayer(i);
        }

        foreach (Rewired.Player player in _inputPlayers.Values)
        {
            // Every stored player is subscribed so connect and disconnect events fire for any of
            // them; OnDestroy removes the same handlers.
            player.controllers.ControllerAddedEvent += OnControllerAdded;
            player.controllers.ControllerRemovedEvent += OnControllerRemoved;
        }

        // With AnyIteratesAll, a query for PlayerIndex.Any combines every player instead of
        // reading player one.
        _playerIndexBehavior = PlayerIndexBehavior.AnyIteratesAll;
    }

    private void OnDestroy()
    {
        // A copy that destroyed itself in Awake never ran Start and has no players.
        if (_inputPlayers == null)
        {
            return;
        }

        foreach (Rewired.Player player in _inputPlayers.Values)
        {
            player.controllers.ControllerAddedEvent -= OnControllerAdded;
            player.controllers.ControllerRemovedEvent -= OnControllerRemoved;
        }
    }

    private void Update()
    {
        for (int i = 0; i < GameController.MAX_PLAYER_COUNT; ++i)
        {
            PlayerIndex playerIndex = (PlayerIndex)(i + 1);

            // Reads _controllerConfigs every frame, so UpdateControllerConfigs must have run first
            // or the lookup throws.
            foreach (InputAxis axis in _controllerConfigs[playerIndex]._axisConfigs)
            {
                // The axis value is taken from Rewired before the positive and negative states are
                // updated, and those states are what the Pressed, Held and Released queries
                // compare against.
                axis.UpdateValue(_inputPlayers[playerIndex]);
                axis.UpdateStates();
            }
            foreach (InputKey key in _controllerConfigs[playerIndex]._keyConfigs)
            {
                key.UpdateState(_inputPlayers[playerIndex]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the dictionary from the current settings objects; call it again whenever the
    /// settings swap in new config objects, or the old ones stay in use.
    /// </summary>
    public static void UpdateControllerConfigs()
    {
        _controller._controllerConfigs = new Dictionary<PlayerIndex, ControllerConfig>();
        _controller._controllerConfigs[PlayerIndex.One] = GameController._controller.GameSettings._p1Config;
        _controller._controllerConfigs[PlayerIndex.Two] = GameController._controller.GameSettings._p2Config;
    }

    /// <summary>
    /// PlayerIndex.Any returns player one's config whatever _playerIndexBehavior says.
    /// </summary>
    public static ControllerConfig GetControllerConfig(PlayerIndex playerIndex)
    {
        if (playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }
        return _controller._controllerConfigs[playerIndex];
    }

    /// <summary>
    /// Clears every joystick, caps each player at one, marks Rewired player id 1 as playing and
    /// reassigns, so auto-assignment can give each playing player its own joystick.
    /// </summary>
    public static void StartMultiplayer()
    {
        foreach (Rewired.Player player in ReInput.players.Players)
        {
            player.controllers.ClearControllersOfType<Joystick>();
        }
        ReInput.configuration.maxJoysticksPerPlayer = 1;
        ReInput.players.GetPlayer(1).isPlaying = true;
        ReInput.controllers.AutoAssignJoysticks();
    }

    /// <summary>
    /// Reverses StartMultiplayer: the cap goes to 100 and player id 1 stops playing before
    /// joysticks are reassigned. Nothing happens while Rewired is not ready.
    /// </summary>
    public static void EndMultiplayer()
    {
        if (ReInput.isReady)
        {
            foreach (Rewired.Player player in ReInput.players.Players)
            {
                player.controllers.ClearControllersOfType<Joystick>();
            }
            ReInput.configuration.maxJoysticksPerPlayer = 100;
            ReInput.players.GetPlayer(1).isPlaying = false;
            ReInput.controllers.AutoAssignJoysticks();
        }
    }

    /// <summary>
    /// Each axis is doubled and clamped, so half deflection already counts as full: 0.5 becomes 1
    /// and 0.3 becomes 0.6. Motion tilt is added only with motion controls on, then the pair goes
    /// through MapAxisValues.
    /// </summary>
    public static Vector2 GetAxisInput(PlayerIndex playerIndex = PlayerIndex.Any)
    {
        if (_controller._overrideInput != null)
        {
            return _controller._overrideInput.Value;
        }

        int multiplier = 2;
        float x = Mathf.Clamp(GetAxisValue(InputAxisType.X, playerIndex) * multiplier, -1f, 1f);
        float y = Mathf.Clamp(GetAxisValue(InputAxisType.Y, playerIndex) * multiplier, -1f, 1f);

        if (GameController._controller.GameSettings._audioVisualSettings._motionControls)
        {
            Vector2 tilt = GetMotionTilt(playerIndex);
            x = Mathf.Clamp(x + tilt.x, -1f, 1f);
            y = Mathf.Clamp(y + tilt.y, -1f, 1f);
        }

        return MapAxisValues(new Vector2(x, y));
    }

    /// <summary>
    /// Sums one player's keyboard axes and another's gamepad axes; a null index drops that source.
    /// Both are doubled first, so keyboard 0.5 and gamepad -0.2 give 1 - 0.4 = 0.6. No motion tilt
    /// is added here.
    /// </summary>
    public static Vector2 GetMixedAxisInput(PlayerIndex? keyboardPlayer, PlayerIndex? gamepadPlayer)
    {
        if (_controller._overrideInput != null)
        {
            return _controller._overrideInput.Value;
        }

        int multiplier = 2;
        float x = 0f;
        float y = 0f;

        if (keyboardPlayer != null)
        {
            x += GetKeyboardAxisValue(InputAxisType.X, keyboardPlayer.Value) * multiplier;
            y += GetKeyboardAxisValue(InputAxisType.Y, keyboardPlayer.Value) * multiplier;
        }
        if (gamepadPlayer != null)
        {
            x += GetGamepadAxisValue(InputAxisType.X, gamepadPlayer.Value) * multiplier;
            y += GetGamepadAxisValue(InputAxisType.Y, gamepadPlayer.Value) * multiplier;
        }

        return MapAxisValues(new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f)));
    }

    private static float _sqrt2 = Mathf.Sqrt(2f);
    /// <summary>
    /// Maps the unit disc onto the square so a full diagonal reaches the corner; input outside the
    /// disc is normalized first. For (1, 0): d = 3, f = 5.83, g = 0.17, so mappedX = 0.5 * (2.414 -
    /// 0.414) = 1 and mappedY = 0. For (0.707, 0.707): d = e = 2, f = h = 4, g = i = 0, giving (1,
    /// 1).
    /// </summary>
    private static Vector2 MapAxisValues(Vector2 rawValues)
    {
        Vector2 mappedValues = rawValues;
        if (mappedValues.sqrMagnitude > 1f)
        {
            mappedValues = mappedValues.normalized;
        }

        float x = mappedValues.x;
        float y = mappedValues.y;

        float c = 2f * _sqrt2;
        float d = 2f + x * x - y * y;
        float e = 2f - x * x + y * y;
        // Max(0, ...) keeps a slightly negative rounding result out of Sqrt, which would return
        // NaN.
        float f = Mathf.Max(0f, d + x * c);
        float g = Mathf.Max(0f, d - x * c);
        float h = Mathf.Max(0f, e + y * c);
        float i = Mathf.Max(0f, e - y * c);
        float mappedX = Mathf.Clamp(0.5f * Mathf.Sqrt(f) - 0.5f * Mathf.Sqrt(g), -1f, 1f);
        float mappedY = Mathf.Clamp(0.5f * Mathf.Sqrt(h) - 0.5f * Mathf.Sqrt(i), -1f, 1f);
        return new Vector2(mappedX, mappedY);
    }

    /// <summary>
    /// For one player, reads that player's first axis of this type; the config must hold one, since
    /// FirstOrDefault gives null and the call then throws. For Any under AnyIteratesAll, all
    /// matching axes are summed and clamped, so 1 from player one and -1 from player two give 0.
    /// </summary>
    public static float GetAxisValue(InputAxisType axisType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._controllerConfigs[playerIndex]._axisConfigs.FirstOrDefault(o => o._type == axisType).GetAxisValue();
        }

        return Mathf.Clamp(_controller._controllerConfigs.Values.SelectMany(o => o._axisConfigs).Where(o => o._type == axisType).Sum(o => o.GetAxisValue()), -1, 1);
    }

    /// <summary>
    /// Same player rules as GetAxisValue, reading only the keyboard part of each binding.
    /// </summary>
    public static float GetKeyboardAxisValue(InputAxisType axisType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._controllerConfigs[playerIndex]._axisConfigs.FirstOrDefault(o => o._type == axisType).GetKeyboardAxisValue();
        }

        return Mathf.Clamp(_controller._controllerConfigs.Values.SelectMany(o => o._axisConfigs).Where(o => o._type == axisType).Sum(o => o.GetKeyboardAxisValue()), -1, 1);
    }

    /// <summary>
    /// Same player rules as GetAxisValue, reading only the gamepad part of each binding.
    /// </summary>
    public static float GetGamepadAxisValue(InputAxisType axisType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._controllerConfigs[playerIndex]._axisConfigs.FirstOrDefault(o => o._type == axisType).GetGamepadAxisValue();
        }

        return Mathf.Clamp(_controller._controllerConfigs.Values.SelectMany(o => o._axisConfigs).Where(o => o._type == axisType).Sum(o => o.GetGamepadAxisValue()), -1, 1);
    }

    //	If a key is pressed this frame, returns true.
    public static bool GetAxisPressed(InputAxisType axisType, bool positive, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return AxisIsState(axisType, positive, playerIndex, InputKeyState.Pressed);
    }

    //	If a key is down either this frame or any previous frame, returns true.
    public static bool GetAxisHeld(InputAxisType axisType, bool positive, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return AxisIsState(axisType, positive, playerIndex, InputKeyState.Held);
    }

    //	If a key was pressed in a previous frame and is released this frame, returns true.
    public static bool GetAxisReleased(InputAxisType axisType, bool positive, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return AxisIsState(axisType, positive, playerIndex, InputKeyState.Released);
    }

    /// <summary>
    /// Takes the positive or negative direction state and tests it for equality with the requested
    /// one; for Any under AnyIteratesAll, one matching player is enough.
    /// </summary>
    private static bool AxisIsState(InputAxisType axisType, bool positive, PlayerIndex playerIndex, InputKeyState state)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            InputAxis axis = _controller._controllerConfigs[playerIndex]._axisConfigs.FirstOrDefault(o => o._type == axisType);
            return (positive ? axis.GetPositiveState() : axis.GetNegativeState()) == state;
        }

        return _controller._controllerConfigs.Values.SelectMany(o => o._axisConfigs.Where(p => p._type == axisType)).Any(o => (positive ? o.GetPositiveState() : o.GetNegativeState()) == state);
    }

    /// <summary>
    /// A vector freezes movement input at that value; null returns to live input.
    /// </summary>
    public static void OverrideAxisInput(Vector2? input)
    {
        _controller._overrideInput = input;
    }

    //	If a key is pressed this frame, returns true.
    public static bool GetKeyPressed(InputKeyType keyType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return KeyIsState(keyType, playerIndex, InputKeyState.Pressed);
    }

    //	If a key is down either this frame or any previous frame, returns true.
    public static bool GetKey(InputKeyType keyType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return KeyIsState(keyType, playerIndex, InputKeyState.Held);
    }

    //	If a key was pressed in a previous frame and is released this frame, returns true.
    public static bool GetKeyReleased(InputKeyType keyType, PlayerIndex playerIndex = PlayerIndex.Any)
    {
        return KeyIsState(keyType, playerIndex, InputKeyState.Released);
    }

    /// <summary>
    /// A single player's config must contain a key of this type, or key is null and GetState
    /// throws; for Any, one matching player is enough.
    /// </summary>
    private static bool KeyIsState(InputKeyType keyType, PlayerIndex playerIndex, InputKeyState state)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            InputKey key = _controller._controllerConfigs[playerIndex]._keyConfigs.FirstOrDefault(o => o._type == keyType);
            return key.GetState() == state;
        }

        return _controller._controllerConfigs.Values.SelectMany(o => o._keyConfigs.Where(p => p._type == keyType)).Any(o => o.GetState() == state);
    }

    /// <summary>
    /// Reads a named Rewired action directly, ignoring ControllerConfig bindings; for Any, all
    /// stored players are summed and clamped to [-1, 1].
    /// </summary>
    public static float GetAxis(string action, PlayerIndex playerIndex)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._inputPlayers[playerIndex].GetAxis(action);
        }
        else
        {
            return Mathf.Clamp(_controller._inputPlayers.Values.Sum(o => o.GetAxis(action)), -1, 1);
        }
    }

    /// <summary>
    /// Rewired button-down test for the named action; for Any, true if any stored player pressed
    /// it.
    /// </summary>
    public static bool GetKeyPressed(string action, PlayerIndex playerIndex)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._inputPlayers[playerIndex].GetButtonDown(action);
        }
        else
        {
            return _controller._inputPlayers.Values.Any(o => o.GetButtonDown(action));
        }
    }

    public static bool GetKey(string action, PlayerIndex playerIndex)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._inputPlayers[playerIndex].GetButton(action);
        }
        else
        {
            return _controller._inputPlayers.Values.Any(o => o.GetButton(action));
        }
    }

    public static bool GetKeyReleased(string action, PlayerIndex playerIndex)
    {
        if (_controller._playerIndexBehavior == PlayerIndexBehavior.AnyIsOne && playerIndex == PlayerIndex.Any)
        {
            playerIndex = PlayerIndex.One;
        }

        if (playerIndex != PlayerIndex.Any)
        {
            return _controller._inputPlayers[playerIndex].GetButtonUp(action);
        }
        else
        {
            return _controller._inputPlayers.Values.Any(o => o.GetButtonUp(action));
        }
    }

    /// <summary>
    /// Stores the current pose as neutral: the angle of the (z, y) acceleration plus 90 degrees.
    /// With motion controls off nothing is stored, so an earlier calibration stays.
    /// </summary>
    public static void ResetTilt(PlayerIndex playerIndex)
    {
        if (GameController._controller.GameSettings._audioVisualSettings._motionControls)
        {
            Vector3 acceleration = GetAcceleration(playerIndex);
            _controller._deviceAngles[playerIndex] = MathHelper.Vector2ToDegrees(acceleration.z, acceleration.y) + 90f;
        }
    }

    /// <summary>
    /// Rotates the acceleration about X by the stored angle, then scales x and z into tilt.
    /// Sensitivity 0 to 10 becomes a factor through Lerp from 0.25 to 9.75, so 5 gives 5.0; values
    /// past 10 stay at 9.75 because Lerp clamps its fraction.
    /// </summary>
    public static Vector2 GetMotionTilt(PlayerIndex playerIndex)
    {
        Vector3 acceleration = GetAcceleration(playerIndex);

        Quaternion rotation = Quaternion.identity;
        if (_controller._deviceAngles.ContainsKey(playerIndex))
        {
            rotation = Quaternion.Euler(_controller._deviceAngles[playerIndex], 0, 0);
        }
        acceleration = rotation * acceleration;

        float multiplier = Mathf.Lerp(0.25f, 9.75f, GameController._controller.GameSettings._audioVisualSettings._motionSensitivity / 10f);
        return new Vector2(Mathf.Clamp(acceleration.x * multiplier, -1f, 1f), Mathf.Clamp(acceleration.z * multiplier, -1f, 1f));
    }

    private static Vector3 GetAcceleration(PlayerIndex playerIndex)
    {
        return Vector3.zero;
    }

    /// <summary>
    /// Only ids below GameController.MAX_PLAYER_COUNT raise OnPlayerConnected; higher Rewired ids
    /// are ignored.
    /// </summary>
    private void OnControllerAdded(ControllerAssignmentChangedEventArgs args)
    {
        if (args.player.id < GameController.MAX_PLAYER_COUNT)
        {
            OnPlayerConnected?.Invoke(args.player.id);
        }
    }

    private void OnControllerRemoved(ControllerAssignmentChangedEventArgs args)
    {
        if (args.player.id < GameController.MAX_PLAYER_COUNT)
        {
            OnPlayerDisconnected?.Invoke(args.player.id);
        }
    }
}
