/*
 * Holds target render sizes for docked and undocked single-player and multiplayer play, along with
 * camera and render texture fields.
 */
using UnityEngine;

public class CameraResolutionController : MonoBehaviour
{
    public Vector2Int _dockedSinglePlayerSize;
    public Vector2Int _undockedSinglePlayerSize;
    public Vector2Int _dockedMultiplayerSize;
    public Vector2Int _undockedMultiplayerSize;
    private Camera _camera;
    private RenderTexture _renderTexture;
    private Vector2Int _renderTextureSize;
}
