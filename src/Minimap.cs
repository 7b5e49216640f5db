/*
 * Gives a minimap camera its own square render texture and shows that texture on the owning
 * player's HUD minimap background. Start builds and wires the texture, and OnDestroy frees it
 * because it was created in code.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class Minimap : MonoBehaviour
{
    public int _size = 384;

    private RenderTexture _renderTexture;

    void Start()
    {
        _renderTexture = new RenderTexture(_size, _size, 24);
        GetComponent<Camera>().targetTexture = _renderTexture;
        PlayerIndex playerIndex = GetComponentInParent<Player>()._playerIndex;
        StageController._controller._hud.GetPlayerHUD(playerIndex)._minimapBg
            .GetComponentInChildren<RawImage>().texture = _renderTexture;
    }

    void OnDestroy()
    {
        Destroy(_renderTexture);
    }
}
