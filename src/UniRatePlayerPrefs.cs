/*
 * Stores dates in PlayerPrefs as tick strings; a missing or unparsable key reads back as
 * DateTime.MaxValue.
 */
using System;
using UnityEngine;

public class UniRatePlayerPrefs
{
    public static void SetDate(string key, DateTime date)
    {
        long ticks = date.Ticks;
        PlayerPrefs.SetString(key, ticks.ToString());
    }

    public static DateTime GetDate(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        long ticks = 0L;
        if (long.TryParse(stored, out ticks))
        {
            return new DateTime(ticks);
        }
        return DateTime.MaxValue;
    }
}
