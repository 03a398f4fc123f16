/*
 * Turns millisecond Unix timestamps into UTC dates for daily challenges. setTimeStamp stores a
 * stamp and derives that day's 23:59:59 UTC end and a challenge number counted from a fixed start
 * date. TimeLeft and TicksLeft count down to that end. endOfDay is static, so each instance and
 * the static TicksLeft share whichever end time was set last.
 */
using System;
using UnityEngine;

public class TimeConverter{
    private static DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
    private static DateTime startDate = new DateTime(2017, 7, 11);
    private static DateTime endOfDay = new DateTime(2017);
    private double timeStamp;

    private int challengeNumbler;

    /// <summary>
    /// 864000000 thousands of ticks equals 8.64e11 ticks, which is 86,400 seconds. Dividing by it
    /// therefore counts whole days.
    /// </summary>
    private const long challangeDuration = 864000000;

    public bool stampOverdue;

	/// <summary>
	/// This must be called before TimeLeft or ChallengeNumber give meaningful results.
	/// </summary>
	public void setTimeStamp(long timeStamp){
        this.timeStamp = timeStamp;

        SetEndOfDayAndChallangeNumber();
	}



    public string TimeLeft()
    {
        // A stamp of 0 means none was set, so an empty string is returned.
        if (timeStamp == 0)
        {
            return string.Empty;
        }

        TimeSpan fromNow = endOfDay - DateTime.UtcNow;

        if (fromNow.Ticks > 0) 
        {
            stampOverdue = false;
            // Only Hours is formatted, which is enough because endOfDay is at most one day after
            // the stamp's start of day.
            return string.Format("{0:00}:{1:00}:{2:00}", fromNow.Hours, fromNow.Minutes, fromNow.Seconds);
        }

        // stampOverdue is updated only as a side effect of calling TimeLeft.
        stampOverdue = true;
        return "00:00:00";
    }

    void SetEndOfDayAndChallangeNumber()
    {
        DateTime dtDate = unixEpoch.AddMilliseconds(timeStamp);

        endOfDay = new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, 23, 59, 59, System.DateTimeKind.Utc);

        TimeSpan diff = dtDate - startDate;

        Debug.Log("Date Diff " + diff.Duration().ToString());
        Debug.LogFormat("d: {0}, dTicks: {1}, dur: {2}, res: {3} ", diff, (diff.Ticks/1000) + 10, challangeDuration, (diff.Ticks / 1000) / challangeDuration);
        // Ticks/1000 plus 10 is divided by the day length. A stamp 3.5 days after startDate gives
        // 3.
        challengeNumbler = (int) (((diff.Ticks/1000) + 10)/ challangeDuration);
    }

    public int ChallengeNumber()
    {
        return challengeNumbler;
    }

    public static bool isTimestampOverdue(double timeStamp)
    {
        DateTime dtDate = unixEpoch.AddMilliseconds(timeStamp);

        // This marks the end of the timestamp's UTC day.
        DateTime endOfDay = new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, 23, 59, 59, 999);

        return (DateTime.UtcNow > endOfDay);
    }

    /// <summary>
    /// Subtracting and then taking Days truncates toward zero, so a gap of 1.9 days gives 1.
    /// </summary>
    public static int DaysPassed(long timeStamp)
    {
        DateTime dtDate = unixEpoch.AddMilliseconds(timeStamp);
        DateTime today = DateTime.Today;
        TimeSpan diff = today - dtDate;

        return diff.Days;
    }

    public static long CurTimestamp(){
        // Current Unix time in milliseconds.
        return (DateTime.UtcNow - unixEpoch).Ticks / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// Despite its name, this returns milliseconds until endOfDay, and a negative value once that
    /// time has passed.
    /// </summary>
    public static long TicksLeft()
    {
        return (endOfDay - DateTime.UtcNow).Ticks / TimeSpan.TicksPerMillisecond;
    }
}
