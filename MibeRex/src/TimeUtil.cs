using System;

/// <summary>
/// Unix time in seconds. DateTimes are local, as TimeManager.CurTime (DateTime.Now) is.
/// </summary>
public static class TimeUtil
{
    private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long DateTimeToUnixTimeStamp(DateTime dateTime)
    {
        return (long)(dateTime.ToUniversalTime() - s_epoch).TotalSeconds;
    }

    public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
    {
        return s_epoch.AddSeconds(unixTimeStamp).ToLocalTime();
    }
}
