/*
 * Loads Cricket.csv into a dictionary keyed by cricket ID. Callers can fetch one cricket, filter
 * by star count, or draw a random cricket of one star level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticCricket
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "Cricket.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        mDatas = new Dictionary<string, Static_Cricket_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_Cricket_t data = new Static_Cricket_t(ref valueSet);
            // A duplicate ID in the file makes Add throw.
            mDatas.Add(data.ID, data);
        }

        return true;
    }

    public void DeInit()
    {
        mDatas.Clear();
    }

    public int GetCount()
    {
        return mDatas.Count;
    }

    public Static_Cricket_t GetCricket(string id)
    {
        if (mDatas.ContainsKey(id))
        {
            return mDatas[id];
        }
        // Unknown IDs give null rather than throwing.
        return null;
    }

    public string GetRandomCricketByStar(int star)
    {
        List<Static_Cricket_t> datas = GetCricketsByStar(star);
        // UserModel.LoadInitData uses this to choose starter crickets.
        var index = UnityHelper.RandomRange(0, datas.Count);
        return datas[index].ID;
    }

    public List<Static_Cricket_t> GetCricketsByStar(int star)
    {
        // Returns a new list on each call, so callers may change it without touching the table.
        List<Static_Cricket_t> datas = new List<Static_Cricket_t>();
        foreach (var data in mDatas)
        {
            if (data.Value.Star == star)
            {
                datas.Add(data.Value);
            }
        }

        return datas;
    }

    Dictionary<string, Static_Cricket_t> mDatas = new Dictionary<string, Static_Cricket_t>();
}
