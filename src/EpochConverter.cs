/*
 * Converts between dates and Unix time in seconds (the remote content's sale dates, the account
 * name). EpochDate, 1970-01-01 UTC, is also the "no sale" start date.
 */
using System;

public static class EpochConverter
{
    public static readonly DateTime EpochDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>The UTC date and time of this many seconds since EpochDate (sales compare with UtcNow).</summary>
    public static DateTime FromEpoch(long seconds)
    {
        return EpochDate.AddSeconds(seconds);
    }

    /// <summary>Whole seconds since EpochDate (a date of unspecified kind counts as local).</summary>
    public static long ToEpoch(DateTime date)
    {
        return (long)(date.ToUniversalTime() - EpochDate).TotalSeconds;
    }
}
