/*
 * Loads Config.csv into a dictionary keyed by each row's Key. Values are read as strings, ints or
 * semicolon-separated lists, and a missing key reads as an empty string, 0 or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticConfig
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "Config.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        // Cleared first so a second Init does not hit duplicate keys. A Key repeated inside the
        // file still makes Add throw.
        mDatas.Clear();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_Config_t data = new Static_Config_t(ref valueSet);
            mDatas.Add(data.Key, data);
        }

        return true;
    }

    public void DeInit()
    {

    }

    public string GetDataById(string id)
    {
        if (!mDatas.ContainsKey(id))
        {
            return "";
        }
        return mDatas[id].Value;
    }

    public int GetIntDataById(string id)
    {
        var str = GetDataById(id);
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }
        // Non-integer text makes int.Parse throw FormatException.
        return int.Parse(str);
    }

    public List<long> GetLongArrayDataById(string id)
    {
        List<long> values = new List<long>();
        string str = GetDataById(id);
        if (string.IsNullOrEmpty(str))
        {
            return values;
        }
        // "1;2;3" gives [1, 2, 3], while an empty piece, as in "1;;2", makes long.Parse throw.
        string[] parts = str.Split(';');

        for (int i = 0; i < parts.Length; i++)
        {
            values.Add(long.Parse(parts[i]));
        }

        return values;
    }

    public List<string> GetStringArrayDataById(string id)
    {
        List<string> values = new List<string>();
        string str = GetDataById(id);
        if (string.IsNullOrEmpty(str))
        {
            return values;
        }
        // Empty pieces are kept here, so "a;;b" gives three entries.
        string[] parts = str.Split(';');

        return new List<string>(parts);
    }

    Dictionary<string, Static_Config_t> mDatas = new Dictionary<string, Static_Config_t>();
}
