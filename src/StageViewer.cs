using Rewired;
using UnityEngine;

/// <summary>
/// Free-look camera that orbits a separate copy of the current stage, while the live stage is
/// hidden and paused.
/// </summary>
public class StageViewer : MonoBehaviour
{
    [HideInInspector]
    /// <summary>
    /// Whether or not the viewer is on.
    /// </summary>
    public bool _viewingStage;

    /// <summary>
    /// The default distance for the camera.
    /// </summary>
    public float _cameraDistance = 50f;

    /// <summary>
    /// The minimum distance for the camera.
    /// </summary>
    public float _minDistance = 20f;

    /// <summary>
    /// The maximum distance for the camera.
    /// </summary>
    public float _maxDistance = 80f;

    /// <summary>
    /// The rotation speed for the camera.
    /// </summary>
    public float _rotSpeed = 30f;

    /// <summary>
    /// The zoom speed for the camera.
    /// </summary>
    public float _zoomSpeed = 30f;

    /// <summary>
    /// The current distance for the camera.
    /// </summary>
    private float _curDistance;

    /// <summary>
    /// The player index to control with the viewer.
    /// </summary>
    private PlayerIndex _playerIndex;

    /// <summary>
    /// The transform of the main camera.
    /// </summary>
    private Transform _mainCamera;

    /// <summary>
    /// The transform of the stage camera.
    /// </summary>
    private Transform _stageCamera;

    /// <summary>
    /// The cached main camera position.
    /// </summary>
    private Vector3 _cachedCameraPosition;

    /// <summary>
    /// The cached main camera rotation.
    /// </summary>
    private Quaternion _cachedCameraRotation;

    /// <summary>
    /// The cached stage camera rotation.
    /// </summary>
    private Quaternion _cachedStageCameraRotation;

    /// <summary>
    /// The stage that the viewer is viewing.
    /// </summary>
    private InstantiatedStage _viewedStage;

    /// <summary>
    /// The viewed stage's start marker.
    /// </summary>
    private GameObject _viewedStartMarker;

    /// <summary>
    /// The stage's center.
    /// </summary>
    private Vector3 _stageCenter;

    /// <summary>
    /// The camera's angles.
    /// </summary>
    private Vector2 _cameraAngles;

    /// <summary>
    /// The camera's offset.
    /// </summary>
    private Vector3 _cameraOffset;

    private void Update()
    {
        if (_viewedStage != null)   
        {
            // Position and aim use the offset from the previous frame, so new input takes effect
            // one frame later.
            _mainCamera.position = _stageCenter + _cameraOffset;
            _mainCamera.LookAt(_stageCenter, Vector3.up);
            _stageCamera.localRotation = Quaternion.identity;

            Vector2 inputs = new Vector2(
                InputController.GetAxis("Pan Horizontal", _playerIndex),
                InputController.GetAxis("Pan Vertical", _playerIndex)
            );

            _cameraAngles.x += inputs.x * _rotSpeed * Time.deltaTime;
            // Pitch is kept within ±45° so the camera cannot flip over the top; yaw is unbounded.
            _cameraAngles.y = Mathf.Clamp(_cameraAngles.y + inputs.y * _rotSpeed * Time.deltaTime, -45f, 45f);

            Vector3 offset = Vector3.back * _curDistance;
            _cameraOffset = offset.RotatePointAroundPivot(Vector3.zero, Vector3.up * -_cameraAngles.x);
            // Pitch turns about the camera's right axis, so it tilts up or down whichever way the
            // camera faces.
            _cameraOffset = _cameraOffset.RotatePointAroundPivot(Vector3.zero, Quaternion.LookRotation(_stageCenter - _mainCamera.position) * Vector3.right * _cameraAngles.y);

            if (InputController.GetKey("Zoom In", _playerIndex))
            {
                _curDistance = Mathf.Max(_curDistance - _zoomSpeed * Time.deltaTime, _minDistance);
            }

            if (InputController.GetKey("Zoom Out", _playerIndex))
            {
                _curDistance = Mathf.Min(_curDistance + _zoomSpeed * Time.deltaTime, _maxDistance);
            }

            // Check Inputs
            if (InputController.GetKeyPressed("Close", _playerIndex) && !StageController._controller._hud._pauseMenu.gameObject.activeSelf)
            {
                StopViewing();
            }
        }
    }

    /// <summary>
    /// Start viewing the stage that is currently being played.
    /// </summary>
    /// <param name="playerIndex">The player index to control the viewer with.</param>
    public void StartViewing(PlayerIndex playerIndex)
    {
        _playerIndex = playerIndex;
        PlayerIndex usingPlayerIndex = _playerIndex;
        // Flip mode uses the shared camera and player, whatever player index opened the viewer.
        if (GameController._controller._gameMode == GameMode.Flip)
        {
            usingPlayerIndex = PlayerIndex.Any;
        }

        _mainCamera = CameraController.GetCameraController(usingPlayerIndex).transform;
        _stageCamera = _mainCamera.GetChild(0);

        foreach (var controllerIcon in StageController._controller._hud.GetComponentsInChildren<ControllerIcon>(true))
        {
            controllerIcon.UpdateImage(_playerIndex.PlayerIndexToInt());
        }

        _viewingStage = true;

        // Camera state is cached before the camera script is disabled so StopViewing can restore
        // it exactly.
        _cachedCameraPosition = _mainCamera.position;
        _cachedCameraRotation = _mainCamera.rotation;
        _cachedStageCameraRotation = _stageCamera.rotation;

        // Turn off camera script
        _mainCamera.GetComponent<CameraController>().enabled = false;

        RunController runController = Player.GetPlayer(usingPlayerIndex)._runController;

        _viewedStage = runController.CreateStage();
        runController.ApplyWorld(false);

        Bounds bounds = new Bounds();

        foreach (var renderer in _viewedStage.GetComponentsInChildren<Renderer>())
        {
            // The empty default Bounds would pull in the origin, so the first renderer replaces it
            // instead of being encapsulated.
            if (bounds.center == Vector3.zero && bounds.size == Vector3.zero)
            {
                bounds = renderer.bounds;
            } else
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }

        _stageCenter = bounds.center;

        _viewedStartMarker = Instantiate(runController._startMarker).gameObject;
        _viewedStartMarker.transform.position = runController._startMarker.transform.position;
        // The StartMarker script is removed from the copy so only the added RotateMenu animates
        // it.
        Destroy(_viewedStartMarker.GetComponent<StartMarker>());
        _viewedStartMarker.transform.rotation = runController._startMarker.InitRot;
        _viewedStartMarker.transform.localScale = runController._startMarker.InitScale;
        _viewedStartMarker.AddComponent<RotateMenu>()._angles = Vector3.forward * runController._startMarker._rotSpeed;
        _curDistance = _cameraDistance;
        _cameraOffset = Vector3.back * _curDistance;
        _cameraAngles = new Vector2(0f, 22.5f);

        // Runs after the stage copy is created, so only the live stages are moved and paused.
        ActivateObjects(false);

        CameraController._mainCameraPlayerIndex = usingPlayerIndex;
        CameraController.SetSplitScreen(false, false);
    }

    /// <summary>
    /// Stop viewing the stage.
    /// </summary>
    public void StopViewing()
    {
        _viewingStage = false;

        _mainCamera.position = _cachedCameraPosition;
        _mainCamera.rotation = _cachedCameraRotation;
        _stageCamera.rotation = _cachedStageCameraRotation;


        _mainCamera.GetComponent<CameraController>().enabled = true;

        Destroy(_viewedStage.gameObject);
        Destroy(_viewedStartMarker.gameObject);

        ActivateObjects(true);

        // Reopens the pause menu on exit, since viewing starts from it.
        StageController._controller._hud._pauseMenu.gameObject.SetActive(true);

        if (GameModeHelper.IsSplitScreenMode())
        {
            CameraController.SetSplitScreen(true, false);
        }
    }

    /// <summary>
    /// Activate or deactivate objects in the scene, based on whether or not we're viewing the stage.
    /// </summary>
    /// <param name="activate"></param>
    private void ActivateObjects(bool activate)
    {
        foreach (Player player in Player.GetPlayers())
        {
            // Players whose stage has not started stay hidden even when activating.
            player.gameObject.SetActive(activate && player._runController._stageStarted);

            //Hacky method to hide the stage
            var translate = Vector3.up * 1000f * (activate ? -1 : 1);
            // Moves the live stage 1000 units up while viewing and back down afterwards; the calls
            // must stay paired or the stage drifts.
            player._runController._instantiatedStage.transform.position += translate;
            player._runController._startMarker.transform.position += translate;

            // Only started stages are paused or resumed, which keeps calls balanced with the
            // stage's own start.
            if (player._runController._stageStarted)
            {
                foreach (StageMechanic mechanic in player._runController._instantiatedStage.GetComponentsInChildren<StageMechanic>())
                {
                    if (activate)
                    {
                        mechanic.Resume();
                    }
                    else
                    {
                        mechanic.Pause();
                    }
                }
            }
        }

        var hud = StageController._controller._hud;
        var runHUDs = hud.GetPlayerHUDs();

        hud._viewStage.gameObject.SetActive(!activate);
        if (hud._stageCard != null)
        {
            hud._stageCard.gameObject.SetActive(activate);
        }
        foreach (var runHUD in runHUDs)
        {
            runHUD.GetComponent<CanvasGroup>().alpha = activate ? 1 : 0;
            foreach (var particleSystem in runHUD.GetComponentsInChildren<ParticleSystem>())
            {
                // Particle renderers are disabled separately because CanvasGroup alpha does not
                // hide particle systems.
                particleSystem.GetComponent<Renderer>().enabled = activate;
            }
        }
    }
}
