/*
 * Returns normalized camera viewport rectangles: the full screen for one player, or left and right
 * halves for two; any other count throws ArgumentOutOfRangeException.
 */
using UnityEngine;

public static class ScreenHelper {
    public static Rect[] GetViewports(int playerCount) {
        switch (playerCount) {
            case 1:
                return new Rect[] {
                    new Rect(0, 0, 1, 1)
                };
            case 2:
                return new Rect[] {
                    new Rect(0, 0, 0.5f, 1),
                    new Rect(0.5f, 0, 0.5f, 1)
                };
            default:
                throw new System.ArgumentOutOfRangeException("playerCount");
        }
    }
}
