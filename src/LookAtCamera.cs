/*
 * Turns the object every frame so its forward axis points at the camera of the player whose stage
 * contains it, which is looked up once in Start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    CameraController _camera;

    void Start()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        _camera = CameraController.GetCameraController(playerIndex);
    }

    void Update()
    {
        transform.rotation = Quaternion.LookRotation(_camera.transform.position - transform.position);
    }
}
