/*
 * Scales a texture to a new size by a bilinear blit into a temporary render texture, then reads
 * the pixels back into a new Texture2D; it also leaves the source's filter mode set to bilinear.
 */
using UnityEngine;

public static class TextureExtensions
{
    public static Texture2D ResizeTexture(this Texture2D source, int newWidth, int newHeight)
    {
        source.filterMode = FilterMode.Bilinear;
        var rt = RenderTexture.GetTemporary(newWidth, newHeight);
        rt.filterMode = FilterMode.Bilinear;
        RenderTexture.active = rt;
        Graphics.Blit(source, rt);
        var nTex = new Texture2D(newWidth, newHeight);
        nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        nTex.Apply();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        return nTex;
    }
}
