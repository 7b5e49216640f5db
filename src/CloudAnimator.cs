/*
 * Scrolls a material's main texture by adding speed times frame time to an offset each frame, e.g.
 * a speed of (0.1, 0) moves it 0.1 per second.
 */
using UnityEngine;

public class CloudAnimator : MonoBehaviour {
    #region Variables

    // Parameters.
    public Material _cloudMat;
    public Vector2 _scrollSpeed;

    // Data.
    private Vector2 _offset;

    #endregion

    #region MonoBehaviour Implementation

    private void Update() {
        _offset += _scrollSpeed * Time.deltaTime;
        _cloudMat.SetTextureOffset("_MainTex", _offset);
    }

    #endregion
}
