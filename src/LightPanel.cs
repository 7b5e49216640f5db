using UnityEngine;

/// <summary>
/// Panel that lights up when you are on it.
/// </summary>
public class LightPanel : MonoBehaviour {

    /// <summary>
    /// Mesh collider.
    /// </summary>
    private MeshCollider _meshCollider;
    /// <summary>
    /// Player.
    /// </summary>
    private Player _player;
    /// <summary>
    /// Memorization.
    /// </summary>
    private Memorization _memorization;

    /// <summary>
    /// Get the component.
    /// </summary>
    private void Start() {
        _meshCollider = GetComponent<MeshCollider>();

        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        _player = Player.GetPlayer(instantiatedStage._playerIndex);
        _memorization = GetComponentInParent<Memorization>();
    }

    /// <summary>
    /// Raycast beneath to see if the player is still on this.
    /// </summary>
    private void Update() {
        // Casts from the player's centre to just below their radius, so only standing on this
        // panel counts.
        if (Physics.Raycast(_player.transform.position, Vector3.down, out RaycastHit hit, _player.Radius + 0.1f)) {
            if (hit.transform.gameObject == gameObject) {
                // All panels are disabled first, then only this one and its immediate neighbours
                // in the panel order are re-enabled. Farther panels become non-solid.
                foreach (LightPanel panel in _memorization._panels) {
                    panel.ActivateCollider(false);
                }
                ActivateCollider(true);

                // The order in _memorization._panels defines which panels are neighbours. If this
                // panel is missing from the array, the index is -1, and only the first panel is
                // enabled as a neighbour.
                int index = System.Array.IndexOf(_memorization._panels, this);
                if (index > 0) {
                    _memorization._panels[index - 1].ActivateCollider(true);
                }
                if (index < _memorization._panels.Length - 1) {
                    _memorization._panels[index + 1].ActivateCollider(true);
                }
            }
        }
    }

    /// <summary>
    /// Enable or disable the mesh collider.
    /// </summary>
    public void ActivateCollider(bool enable) {
        _meshCollider.enabled = enable;
    }
}
