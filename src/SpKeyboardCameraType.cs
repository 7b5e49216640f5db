/// <summary>
/// The camera settings menu steps through these in order, from CameraKeyOnly to P1ControlsCamera.
/// </summary>
public enum SpKeyboardCameraType
{
    CameraKeyOnly,
    P2ControlsCamera,
    P1ControlsCamera
}
