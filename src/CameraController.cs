using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gameplay camera of one player, on the run's camera prefab. Once PrepareForGameplay runs it
/// follows its ball at _offset, turns around it with the camera input and adds the screen shake;
/// it holds still while the game is paused and keeps a fixed view while locked.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// The player whose camera fills the screen while split screen is off.
    /// </summary>
    public static PlayerIndex _mainCameraPlayerIndex = PlayerIndex.One;

    private static Dictionary<PlayerIndex, CameraController> _cameraControllers = new Dictionary<PlayerIndex, CameraController>();
    private static bool _splitScreen;

    public Camera _camera;
    public Vector3 _offset = new Vector3(0f, 3f, -6f);
    /// <summary>
    /// Degrees per second at full input for each step of the camera sensitivity setting (0 to 10).
    /// </summary>
    public float _turnSpeedPerStep = 20f;
    public float _minPitch = -20f;
    public float _maxPitch = 45f;
    public float _splitScreenDuration = 0.5f;

    private PlayerIndex _playerIndex;
    private PlayerIndex _controllingPlayerIndex;
    private Player _player;
    private ScreenShake _screenShake;
    private Coroutine _viewportRoutine;
    private bool _following;
    /// <summary>
    /// Turn around the ball in degrees: x is the yaw, y the pitch.
    /// </summary>
    private Vector2 _angles;
    private bool _locked;
    private Vector3 _lockPosition;
    private Transform _lockTarget;
    private Vector3 _lockOffset;

    public static CameraController GetCameraController(PlayerIndex playerIndex)
    {
        CameraController cameraController;
        _cameraControllers.TryGetValue(playerIndex, out cameraController);
        return cameraController;
    }

    /// <summary>
    /// Side by side halves for players one and two, or the main player's camera on the full
    /// screen.
    /// </summary>
    public static void SetSplitScreen(bool splitScreen, bool animate)
    {
        _splitScreen = splitScreen;
        foreach (CameraController cameraController in _cameraControllers.Values)
        {
            if (cameraController != null)
            {
                cameraController.ApplyViewport(animate);
            }
        }
    }

    public static bool GetSplitScreen()
    {
        return _splitScreen;
    }

    private void Awake()
    {
        _screenShake = GetComponent<ScreenShake>();
    }

    private void OnDestroy()
    {
        if (GetCameraController(_playerIndex) == this)
        {
            _cameraControllers.Remove(_playerIndex);
        }
    }

    public void Setup(PlayerIndex playerIndex, Player player)
    {
        _playerIndex = playerIndex;
        _controllingPlayerIndex = playerIndex;
        _player = player;
        _cameraControllers[playerIndex] = this;
        ApplyViewport(false);
    }

    public void SetControllingPlayer(PlayerIndex playerIndex)
    {
        _controllingPlayerIndex = playerIndex;
    }

    /// <summary>
    /// Stops following, so the start marker's intro can move the camera.
    /// </summary>
    public void ResetValues()
    {
        _following = false;
        _locked = false;
        _angles = Vector2.zero;
    }

    public void PrepareForGameplay()
    {
        _following = true;
    }

    public void LockCamera(Vector3 position, Transform target, Vector3 offset)
    {
        _locked = true;
        _lockPosition = position;
        _lockTarget = target;
        _lockOffset = offset;
    }

    public void UnlockCamera()
    {
        _locked = false;
    }

    private void LateUpdate()
    {
        if (GameController._controller._gameIsPaused)
        {
            return;
        }

        Vector3 shake = _screenShake != null ? _screenShake._shakeAmount : Vector3.zero;

        if (_locked)
        {
            transform.position = _lockPosition + shake;
            transform.LookAt(_lockTarget.position + _lockOffset, Vector3.up);
            return;
        }

        if (!_following || _player == null)
        {
            return;
        }

        float speed = GameController._controller.GameSettings._audioVisualSettings._cameraSensitivity * _turnSpeedPerStep;
        _angles += GetTurnInput() * speed * Time.deltaTime;
        _angles.y = Mathf.Clamp(_angles.y, _minPitch, _maxPitch);

        Vector3 target = _player.transform.position;
        transform.position = target + Quaternion.Euler(_angles.y, _angles.x, 0f) * _offset + shake;
        transform.LookAt(target, Vector3.up);
    }

    /// <summary>
    /// The controlling player's stick while the camera key is held; in single player the keyboard
    /// that the settings give the camera turns it too, while the other keyboard moves the ball.
    /// </summary>
    private Vector2 GetTurnInput()
    {
        AudioVisualSettings settings = GameController._controller.GameSettings._audioVisualSettings;
        Vector2 input = Vector2.zero;

        if (InputController.GetKey(InputKeyType.Camera, _controllingPlayerIndex))
        {
            input = InputController.GetAxisInput(_controllingPlayerIndex);
        }
        else if (!GameModeHelper.IsMultiplayerMode())
        {
            switch (settings._spKeyboardCameraType)
            {
                case SpKeyboardCameraType.P2ControlsCamera:
                    input = GetKeyboardInput(PlayerIndex.Two);
                    break;
                case SpKeyboardCameraType.P1ControlsCamera:
                    input = GetKeyboardInput(PlayerIndex.One);
                    break;
            }
        }

        if (settings._invertXAxis)
        {
            input.x = -input.x;
        }
        if (settings._invertYAxis)
        {
            input.y = -input.y;
        }
        return input;
    }

    private Vector2 GetKeyboardInput(PlayerIndex playerIndex)
    {
        return new Vector2(InputController.GetKeyboardAxisValue(InputAxisType.X, playerIndex), InputController.GetKeyboardAxisValue(InputAxisType.Y, playerIndex));
    }

    private Rect GetViewport()
    {
        if (_splitScreen)
        {
            return new Rect(PlayerIndexHelper.PlayerIndexToInt(_playerIndex) * 0.5f, 0f, 0.5f, 1f);
        }
        bool main = _playerIndex == PlayerIndex.Any || _playerIndex == _mainCameraPlayerIndex;
        return main ? new Rect(0f, 0f, 1f, 1f) : new Rect(0f, 0f, 0f, 0f);
    }

    private void ApplyViewport(bool animate)
    {
        if (_viewportRoutine != null)
        {
            StopCoroutine(_viewportRoutine);
        }
        if (animate && gameObject.activeInHierarchy)
        {
            _viewportRoutine = StartCoroutine(ViewportRoutine(GetViewport()));
            return;
        }
        foreach (Camera camera in GetComponentsInChildren<Camera>(true))
        {
            camera.rect = GetViewport();
        }
    }

    private IEnumerator ViewportRoutine(Rect viewport)
    {
        Camera[] cameras = GetComponentsInChildren<Camera>(true);
        Rect start = _camera.rect;
        float timer = 0;
        while (timer < _splitScreenDuration)
        {
            timer = Mathf.Min(timer + Time.unscaledDeltaTime, _splitScreenDuration);
            float value = MathHelper.SmoothLerpAmount(timer / _splitScreenDuration);
            Rect rect = new Rect(Mathf.Lerp(start.x, viewport.x, value), Mathf.Lerp(start.y, viewport.y, value), Mathf.Lerp(start.width, viewport.width, value), Mathf.Lerp(start.height, viewport.height, value));
            foreach (Camera camera in cameras)
            {
                camera.rect = rect;
            }
            yield return null;
        }
    }
}
