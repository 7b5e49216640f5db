/*
 * Formats seconds as clock text from TimeSpan components, so larger units are dropped rather than
 * carried.
 */
using System;

public static class StringHelper {
    public static string FormatTime(float time) {
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);

        // Milliseconds are cut to two digits, so 75.5 gives "1:15.50"; because only Minutes is
        // used, 3675.5 also gives "1:15.50".
        return timeSpan.Minutes.ToString("D1") + ":" + timeSpan.Seconds.ToString("D2") + "." + timeSpan.Milliseconds.ToString("D3").Substring(0, 2);
    }

    public static string FormatTimeHours(int seconds) {
        TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
        
        // 90061 seconds is 1 day and 1:01:01, shown as "1:01:01".
        return timeSpan.Hours.ToString("D1") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
    }
}
