using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Repeating timers in scaled game time, ticked by a persistent object made on first use.
/// </summary>
public class SchedulerManager : MonoBehaviour
{
    private class SchedulerItem
    {
        public Action mKey;
        public float mInterval;
        public float mElapsed;
        public int mRepeat;
    }

    private static SchedulerManager mInstance;
    public static SchedulerManager Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a new one is made.
            if (mInstance == null)
            {
                var go = new GameObject("SchedulerManager");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<SchedulerManager>();
            }
            return mInstance;
        }
    }

    private List<SchedulerItem> mItems = new List<SchedulerItem>();

    /// <summary>
    /// Runs action every interval seconds, repeat times (-1: until removed). Returns the key for
    /// RemoveScheduler.
    /// </summary>
    public Action Scheduler(Action action, float interval, int repeat = -1)
    {
        var item = new SchedulerItem();
        // A new delegate per call, so scheduling the same action twice gives two keys.
        item.mKey = () => action();
        item.mInterval = interval;
        item.mRepeat = repeat;
        mItems.Add(item);
        return item.mKey;
    }

    public void RemoveScheduler(Action key)
    {
        mItems.RemoveAll(item => item.mKey == key);
    }

    void Update()
    {
        // A copy, so actions may add or remove timers; a timer removed during this tick is skipped.
        var items = mItems.ToArray();
        foreach (var item in items)
        {
            if (!mItems.Contains(item))
            {
                continue;
            }
            item.mElapsed += Time.deltaTime;
            if (item.mElapsed < item.mInterval)
            {
                continue;
            }
            item.mElapsed -= item.mInterval;
            if (item.mRepeat > 0 && --item.mRepeat == 0)
            {
                mItems.Remove(item);
            }
            item.mKey();
        }
    }
}
