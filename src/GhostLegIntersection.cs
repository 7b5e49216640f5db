using UnityEngine;

/// <summary>
/// Position where the ghost leg intersects at.
/// </summary>
public class GhostLegIntersection : MonoBehaviour {

    /// <summary>
    /// Direction 1.
    /// </summary>
    public Vector3 _direction1;
    /// <summary>
    /// Direction 2.
    /// </summary>
    public Vector3 _direction2;

    /// <summary>
    /// Draws the object in gizmos.
    /// </summary>
    private void OnDrawGizmos() {
        // The gizmo colour is saved and restored afterwards, so other gizmos are unaffected.
        Color color = Gizmos.color;

        // A half-height box sits on the floor at the intersection, and the two rays show the
        // directions a bumper can switch between.
        Gizmos.DrawWireCube(transform.position + Vector3.up * 0.25f, new Vector3(1, 0.5f, 1));
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, _direction1);
        Gizmos.DrawRay(transform.position, _direction2);

        Gizmos.color = color;
    }
}
