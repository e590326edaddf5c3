using System;
using System.Collections.Generic;

/// <summary>
/// Plain helpers: random numbers, time, clamping and number lists.
/// </summary>
public static class Utils
{
    private static Random mRandom = new Random();

    /// <summary>
    /// A random int from min up to max, max left out.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return max <= min ? min : mRandom.Next(min, max);
    }

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static long TimestampNow()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// value kept within min and max.
    /// </summary>
    public static int CompareNumber(int min, int max, int value)
    {
        return Math.Max(min, Math.Min(max, value));
    }

    /// <summary>
    /// Appends the numbers of a separated text such as "1;2;3" to list; blank parts are skipped.
    /// </summary>
    public static void ParseStrings(string text, ref List<int> list, char separator = ';')
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        foreach (string part in text.Split(separator))
        {
            if (part.Trim().Length > 0)
            {
                list.Add(int.Parse(part.Trim()));
            }
        }
    }
}
