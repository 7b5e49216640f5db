/*
 * Holds inspector settings for a camera offset, screen dimensions, medal sets and a bundle name,
 * and declares no methods.
 */
using UnityEngine;

public class StageThumbnailCreator : MonoBehaviour
{
    public Vector3 _cameraOffsetDir;
    public float _cameraOffsetFactor;

    public Vector2 _screenDimensions;

    public MedalSet[] _medalSets;

    public string _bundleName;

    private Camera _mainCamera;
    private InstantiatedStage _instantiatedStage;
}
