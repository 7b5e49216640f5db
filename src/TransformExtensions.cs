/*
 * Returns the child at a position counted only among children whose own active flag is set; e.g.
 * with children A, inactive B and C, index 1 gives C, and too large an index throws.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform GetActiveChild(this Transform trans, int index)
    {
        var currentIndex = 0;
        foreach (Transform t in trans)
        {
            if (t.gameObject.activeSelf)
            {
                if (currentIndex == index)
                {
                    return t;
                }

                currentIndex++;
            }
        }

        throw new UnityException("Transform child out of bounds");
    }
}
