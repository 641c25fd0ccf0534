using System;
using System.Collections;
using UnityEngine;

/// <summary>Time, number and object helpers shared by the scripts.</summary>
public class Utils
{
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Seconds since 1970-01-01 UTC; a local time is converted to UTC first.</summary>
    public static int ConvertToTimestamp(DateTime value)
    {
        return (int)ConvertToTimestampDouble(value);
    }

    public static double ConvertToTimestampDouble(DateTime value)
    {
        return (value.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary>The UTC time of a Unix timestamp in seconds.</summary>
    public static DateTime UnixTimeStampToDateTime(double timestamp)
    {
        return UnixEpoch.AddSeconds(timestamp);
    }

    /// <summary>A count with thousands separators, e.g. 12345 as "12,345".</summary>
    public static string GetCurrencyNumberString(int value)
    {
        return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Seconds as "hh:mm:ss", or "mm:ss" under an hour; a negative count shows as zero.</summary>
    public static string GetTimeFormat(int seconds)
    {
        seconds = Math.Max(0, seconds);
        if (seconds >= 3600)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>Puts the object and all its children on the layer.</summary>
    public static void SetLayers(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayers(child.gameObject, layer);
        }
    }

    /// <summary>Stops or lets the screen turn with the device.</summary>
    public static void DeviceOrientationLock(bool isLock)
    {
        Screen.autorotate = !isLock;
    }

    /// <summary>Waits, checking every interval seconds, until the condition holds.</summary>
    public static IEnumerator WaitFor(Func<bool> condition, float interval)
    {
        while (!condition())
        {
            yield return new WaitForSeconds(interval);
        }
    }
}
