// Stand-in for the device's clock setting: DateTime.Now moves ahead by whole hours, as when the player sets the phone's time zone.
using System;

public static class DeviceClock
{
	static bool s_saved;
	static string s_zone;
	static int s_baseHours, s_hours;

	public static int HoursAhead { get { return s_hours; } }

	// The process's time zone becomes a fixed zone that many hours east of the real one (UTC-12 to UTC+14).
	public static void Advance(int hours)
	{
		if (!s_saved)
		{
			s_saved = true;
			s_zone = Environment.GetEnvironmentVariable("TZ");
			s_baseHours = (int)Math.Round(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours);
		}
		int offset = s_baseHours + s_hours + hours;
		if (offset < -12 || offset > 14)
			throw new ArgumentOutOfRangeException("hours", "the clock goes at most to UTC+14");
		s_hours += hours;
		Environment.SetEnvironmentVariable("TZ", s_hours == 0 ? s_zone : "Etc/GMT" + (offset > 0 ? "-" + offset : offset < 0 ? "+" + (-offset) : ""));
		TimeZoneInfo.ClearCachedData();
	}

	public static void Reset()
	{
		if (s_hours != 0)
			Advance(-s_hours);
	}
}
