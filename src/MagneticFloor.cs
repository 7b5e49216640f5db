/*
 * Pushes the stage's player upward on every physics step while this object is the first thing hit
 * by a ray cast straight up from the player.
 */
using UnityEngine;

public class MagneticFloor : MonoBehaviour
{
    public float _strength = 12f;

    private Player _player;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -----------------------------------------------------------

    void Start()
    {
        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        _player = Player.GetPlayer(instantiatedStage._playerIndex);
    }

    void FixedUpdate()
    {
        // The ray has no length limit, so height does not matter, but any collider between the
        // player and this object blocks the push.
        if (Physics.Raycast(_player.transform.position, Vector3.up, out RaycastHit hit))
        {
            if (hit.transform == transform)
            {
                // ForceMode.Force applies the force over the fixed step with mass taken into
                // account, so it acts as a steady pull rather than a jolt.
                _player._rigidbody.AddForce(Vector3.up * _strength, ForceMode.Force);
            }
        }
    }

    #endregion
}
