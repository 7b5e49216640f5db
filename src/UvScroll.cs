/*
 * Scrolls a texture offset on this object's renderer at a fixed speed, using unscaled time. With
 * speed (1, 0), the offset is (0.5, 0) after half a second.
 */
using UnityEngine;

public class UvScroll : MonoBehaviour
{
    public Vector2 _uvSpeed = new Vector2(1f, 0f);
    public string _textureName = "_MainTex";

    private Vector2 _uvOffset = Vector2.zero;
    private Renderer _renderer;

    void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    void LateUpdate()
    {
        _uvOffset += _uvSpeed * Time.unscaledDeltaTime;
        // Using renderer.material gives this renderer its own material instance, so other objects
        // using the same material do not scroll.
        _renderer.material.SetTextureOffset(_textureName, _uvOffset);
    }
}
