/*
 * Keeps the object at a fixed offset from the chosen player's camera, looking up the camera
 * controller every frame.
 */
using UnityEngine;

public class MoveWithCamera : MonoBehaviour
{
    public Vector3 _offset;
    public PlayerIndex _playerIndex;

    void Update()
    {
        CameraController cameraController = CameraController.GetCameraController(_playerIndex);
        transform.position = cameraController.transform.position + _offset;
    }
}
