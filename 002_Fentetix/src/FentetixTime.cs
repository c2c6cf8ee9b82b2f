using System;

/// <summary>
/// Unix-time conversions (whole seconds, UTC) and the clock the game reads.
/// </summary>
public static class FentetixTime
{
	private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds since 1970-01-01 UTC. A local time is converted to UTC first; an unspecified one is
	/// taken as UTC.
	/// </summary>
	public static long ToUnixTime(DateTime time)
	{
		if (time.Kind == DateTimeKind.Local)
		{
			time = time.ToUniversalTime();
		}
		return (long)Math.Floor((time - s_epoch).TotalSeconds);
	}

	public static DateTime FromUnixTime(long unixTime)
	{
		return s_epoch.AddSeconds(unixTime);
	}

	/// <summary>
	/// Current UTC time. There is no device clock-tamper correction in this build, so this is the
	/// system clock.
	/// </summary>
	public static DateTime UnbiasedUtcNow()
	{
		return DateTime.UtcNow;
	}
}
