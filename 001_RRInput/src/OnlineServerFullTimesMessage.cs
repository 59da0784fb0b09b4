/*
 * Works out when the next scheduled multiplayer event starts. GenerateServerFullTimesInUTCArray
 * must run first: it fills a UTC array with event hours spaced HoursBetweenServerFullTimes apart,
 * starting at 01:00, across today and tomorrow. DetermineLocalTimeWhenServersWillBeFull then picks
 * the first time still in the future and stores it together with the time left until it. The
 * string property formats that time in the user's time zone and clock style.
 */
using System;
using System.Globalization;
using UnityEngine;

public class OnlineServerFullTimesMessage
{
    public TimeSpan timeUntilServersWillBeFull { get; private set; }
    public DateTime timeSeversWillBeFullUtc { get; private set; }
    public string timeSeversWillBeFullLocalString
    {
        get
        {
            // The stored values have Unspecified kind, which ToLocalTime treats as UTC, so they
            // are shifted from UTC to local time.
            DateTime local = timeSeversWillBeFullUtc.ToLocalTime();
            CultureInfo localCulture = CultureInfo.CurrentCulture;

            if (localCulture.Is24HourTime())
            {
                return local.ToString("H:mm");
            }
            else
            {
                // "tt" adds the current culture's AM/PM designator.
                return local.ToString("h:mm tt");
            }
        }
    }
    DateTime[] serverFullDateTimesUTC;

    /// <summary>
    /// Read only while the array is generated, so a change takes effect only after the array is
    /// generated again.
    /// </summary>
    public static int HoursBetweenServerFullTimes = 3;
    const int StartingHourOffSetUTC = 1;

    public void DetermineLocalTimeWhenServersWillBeFull()
    {
        // Rebuilding the time from its parts drops milliseconds, so the remaining TimeSpan comes
        // out in whole seconds and has the same Unspecified kind as the array entries.
        DateTime rightNow = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour, DateTime.UtcNow.Minute, DateTime.UtcNow.Second );

        // The array holds the scheduled times for today and tomorrow in ascending order,
        // so the first one that is still in the future is the next one.
        for (int i = 0; i < serverFullDateTimesUTC.Length; i++)
        {
            int comparisonResult = DateTime.Compare(rightNow, serverFullDateTimesUTC[i]);
            // If no entry lies in the future, both properties keep their previous values.
            if (comparisonResult < 0)
            {
                timeSeversWillBeFullUtc = serverFullDateTimesUTC[i];
                timeUntilServersWillBeFull = serverFullDateTimesUTC[i] - rightNow;
                return; //We have found the next future time in the array, so there's no need to go any further.
            }
        }
    }

    public void GenerateServerFullTimesInUTCArray()
    {
        const int NumberOfDaysWeCareAbout = 2;
        // With 3 hours between events this gives 48 / 3 = 16 entries; a spacing that does not
        // divide 48 drops the partial slot.
        int arraySize = Mathf.FloorToInt(NumberOfDaysWeCareAbout * 24f / OnlineServerFullTimesMessage.HoursBetweenServerFullTimes);

        serverFullDateTimesUTC = new DateTime[arraySize];

        for (int i = 0; i < serverFullDateTimesUTC.Length; i++)
        {
            // Example: i = 7 gives 1 + 21 = 22:00 today; i = 8 gives 25, which becomes 01:00
            // tomorrow; i = 15 gives 46, which becomes 22:00 tomorrow.
            int hourPlusOffSetLocked = StartingHourOffSetUTC + (i * OnlineServerFullTimesMessage.HoursBetweenServerFullTimes);
            if (hourPlusOffSetLocked < 24)
            {
                serverFullDateTimesUTC[i] = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, hourPlusOffSetLocked, 0, 0);
            }
            else
            {
                DateTime tomorrow = DateTime.UtcNow.AddDays(1);
                serverFullDateTimesUTC[i] = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, hourPlusOffSetLocked - 24, 0, 0); //Start wherever we are starting by removing the number of hours in the day (24)
            }
        }
    }
}
