/*
 * Gives each player's terrain layer name and applies a layer to a whole object tree.
 */
using UnityEngine;

public static class LayerHelper
{
    public static string GetTerrainLayer(PlayerIndex playerIndex)
    {
        switch (playerIndex)
        {
            // Any shares player one's layer; unlisted values throw NotSupportedException.
            case PlayerIndex.Any:
            case PlayerIndex.One:
            {
                return "Terrain";
            }
            case PlayerIndex.Two:
            {
                return "Terrain2";
            }
            default:
            {
                throw new System.NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Goes depth-first over every descendant, inactive ones included, because Transform
    /// enumeration lists all children.
    /// </summary>
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
