/*
 * Compares the first three dotted numbers of two version strings after removing every "v",
 * returning 1, -1 or 0: "v1.10.0" against "1.9.5" gives 1. Fewer than three parts, or a
 * non-numeric part, throws.
 */
using System;

public static class VersionHelper {
    public static int CompareVersion(string version1, string version2) {
        version1 = version1.Replace("v", "");
        version2 = version2.Replace("v", "");
        var splitted1 = version1.Split('.');
        var splitted2 = version2.Split('.');

        for (var i = 0; i < 3; i++) {
            if (int.Parse(splitted1[i]) > int.Parse(splitted2[i])) {
                return 1;
            } else if (int.Parse(splitted1[i]) < int.Parse(splitted2[i])) {
                return -1;
            }
        }

        return 0;
    }
}
