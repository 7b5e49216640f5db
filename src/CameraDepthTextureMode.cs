using UnityEngine;

/// <summary>
/// Copies the serialized depth texture mode onto the Camera on the same object, which must exist.
/// </summary>
public class CameraDepthTextureMode : MonoBehaviour {
    #region Variables

    [SerializeField]
    private DepthTextureMode depthTextureMode;

    #endregion

    #region MonoBehaviour Implementation

    /** Editor function, called when a value changes by the editor.
     *
     *  @ Variables are primitives meaning they have no Update function, meaning that the changes generates
     *  @ by the editor need to be checked (Else one would need in depth profiling to see changes.)
     */
    private void OnValidate() {
        // Reapplies in the editor so inspector changes take effect without entering play mode.
        SetCameraDepthTextureMode();
    }
    private void Awake() {
        SetCameraDepthTextureMode();
    }

    #endregion

    #region Main Implementation

    // Force the camera used to render depthTextureMode.
    private void SetCameraDepthTextureMode() {
        GetComponent<Camera>().depthTextureMode = depthTextureMode;
    }

    #endregion
}
