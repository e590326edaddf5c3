using System.Collections.Generic;

/// <summary>
/// Random picks of indexes.
/// </summary>
public static class RandomData
{
    /// <summary>
    /// count random numbers in [0, max), distinct unless isRepeat. Distinct picks stop at max
    /// numbers.
    /// </summary>
    public static List<int> RandomNum(int count, int max, bool isRepeat = false)
    {
        List<int> result = new List<int>();
        if (max <= 0)
        {
            return result;
        }
        if (isRepeat)
        {
            for (int i = 0; i < count; i++)
            {
                result.Add(Utils.RandomRange(0, max));
            }
            return result;
        }
        // Draws from the numbers not taken yet, so it never loops forever.
        List<int> left = new List<int>();
        for (int i = 0; i < max; i++)
        {
            left.Add(i);
        }
        while (result.Count < count && left.Count > 0)
        {
            int index = Utils.RandomRange(0, left.Count);
            result.Add(left[index]);
            left.RemoveAt(index);
        }
        return result;
    }
}
