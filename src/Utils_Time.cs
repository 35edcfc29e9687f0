using System;
using UnityEngine;

/// <summary>
/// Time helpers. The current time is measured from the Unix epoch (UTC); saves keep its TotalSeconds.
/// </summary>
public static class Utils_Time
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static TimeSpan lastTime = GetCurrentTime();

    public static TimeSpan GetCurrentTime()
    {
        return DateTime.UtcNow - Epoch;
    }

    /// <summary>
    /// Seconds since the epoch, as text, to local time.
    /// </summary>
    public static DateTime ConvertStringToDateTime(string seconds)
    {
        return Epoch.AddSeconds(long.Parse(seconds)).ToLocalTime();
    }

    /// <summary>
    /// 秒转时分秒, e.g. 3725 gives "01:02:05"; hours are not wrapped at 24.
    /// </summary>
    public static string SecondToHours(int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// Logs the tag with the milliseconds passed since the previous call.
    /// </summary>
    public static void AddTimeSpan(string tag)
    {
        TimeSpan now = GetCurrentTime();
        Debug.Log(tag + " " + (now - lastTime).TotalMilliseconds + "ms");
        lastTime = now;
    }
}
