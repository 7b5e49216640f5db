/*
 * Holds a platform at _moveDistance above its parent while the player is on it, and at the same
 * distance below otherwise. It lifts the player by the same change.
 */
using UnityEngine;

public class TrippingFix : MonoBehaviour
{
    public float _moveDistance;
    [HideInInspector] public bool _playerIsOn;

    private float _offset;
    private InstantiatedStage _instantiatedStage;

    private void Start()
    {
        _instantiatedStage = GetComponentInParent<InstantiatedStage>();
    }

    private void FixedUpdate()
    {
        if (_playerIsOn)
        {
            // Only the change in offset is added, so the player rises 2 × _moveDistance on the
            // first step on the platform and not at all on later steps.
            Player.GetPlayer(_instantiatedStage._playerIndex).transform.position += ((_moveDistance - _offset) * Vector3.up);
            _offset = _moveDistance;
        }
        else
        {
            _offset = -_moveDistance;
        }

        transform.position = transform.parent.position + (Vector3.up * _offset);
        // The flag is cleared after every physics step, so it must be set again each step, or the
        // platform drops back below.
        _playerIsOn = false;
    }
}
