/*
 * Loads Texts.csv into a dictionary keyed by TID and returns each text in the language set in
 * Config.VERSION_LANGUARE.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class StaticTexts
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "Texts.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        mDatas = new Dictionary<string, Static_Texts_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_Texts_t data = new Static_Texts_t(ref valueSet);
            mDatas.Add(data.TID, data);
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

    public string GetText(string TID)
    {
        if (mDatas.ContainsKey(TID))
        {
            var model = mDatas[TID];
            if (Config.VERSION_LANGUARE == "ZH")
            {
                // A backslash followed by n in the cell becomes a real line break, so a cell
                // written as A\nB prints on two lines.
                return model.ZH.Replace("\\n", "\n");
            }
            else if (Config.VERSION_LANGUARE == "TW")
            {
                return model.TW.Replace("\\n", "\n");
            }
            else if (Config.VERSION_LANGUARE == "EN")
            {
                return model.EN.Replace("\\n", "\n");
            }
            else
            {
                // A language code other than ZH, TW or EN returns this fixed placeholder.
                return "缺少语言";
            }
        }
        else
        {
            Debug.LogWarning("未找到文本:" + TID);
            // A missing TID is logged and returned as is, so the key shows where the text would
            // be.
            return TID;
        }
    }

    Dictionary<string, Static_Texts_t> mDatas = new Dictionary<string, Static_Texts_t>();
}
