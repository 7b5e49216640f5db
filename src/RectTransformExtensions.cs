/*
 * Names the nine standard anchor points in normalized parent coordinates, and adds extension
 * methods that change a RectTransform's anchor or pivot by briefly moving it under a temporary
 * plain GameObject.
 */
using UnityEngine;

public static class AnchorPresets
{
    public static readonly Vector2 TopLeft = new Vector2(0, 1);
    public static readonly Vector2 TopCenter = new Vector2(0.5f, 1);
    public static readonly Vector2 TopRight = new Vector2(1, 1);

    public static readonly Vector2 MiddleLeft = new Vector2(0, 0.5f);
    public static readonly Vector2 MiddleCenter = new Vector2(0.5f, 0.5f);
    public static readonly Vector2 MiddleRight = new Vector2(1, 0.5f);

    public static readonly Vector2 BottomLeft = new Vector2(0, 0);
    public static readonly Vector2 BottomCenter = new Vector2(0.5f, 0);
    public static readonly Vector2 BottomRight = new Vector2(1, 0);
}

public static class RectTransformExtensions
{
    public static void SetAnchor(this RectTransform rectTransform, Vector2 anchor)
    {
        var parent = rectTransform.transform.parent;
        // The new GameObject sits at the scene root; the element goes back to its old parent with
        // SetParent's default of keeping world position, and the temporary object is destroyed at
        // the end of the frame.
        var dummyParent = new GameObject();
        rectTransform.transform.SetParent(dummyParent.transform);
        rectTransform.anchorMin = anchor;
        rectTransform.anchorMax = anchor;
        rectTransform.transform.SetParent(parent);
        Object.Destroy(dummyParent);
    }

    public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
    {
        var parent = rectTransform.transform.parent;
        // Same reparenting round trip as SetAnchor, applied to the pivot.
        var dummyParent = new GameObject();
        rectTransform.transform.SetParent(dummyParent.transform);
        rectTransform.pivot = pivot;
        rectTransform.transform.SetParent(parent);
        Object.Destroy(dummyParent);
    }
}
