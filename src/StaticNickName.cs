/*
 * Loads NickName.csv into a dictionary keyed by integer ID and returns a random nickname.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class StaticNickName
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "NickName.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        mDatas = new Dictionary<int, Static_NickName_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_NickName_t data = new Static_NickName_t(ref valueSet);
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

    public string GetRandomText()
    {
        // The random number is used as a key, not a position, so the IDs must cover every value
        // RandomRange can return for (0, Count). Any other value makes the lookup throw
        // KeyNotFoundException.
        int index = UnityHelper.RandomRange(0, mDatas.Count);
        return mDatas[index].NickName;
    }

    Dictionary<int, Static_NickName_t> mDatas = new Dictionary<int, Static_NickName_t>();
}
