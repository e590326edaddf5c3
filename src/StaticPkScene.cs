/*
 * Loads PkScene.csv into a list in file order, so a scene's index is its row position among the
 * kept data rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticPkScene
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "PkScene.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        mDatas = new List<Static_PkScene_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_PkScene_t data = new Static_PkScene_t(ref valueSet);
            mDatas.Add(data);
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

    public List<Static_PkScene_t> GetSceneDatas()
    {
        // Returns the live list, so changes made by callers affect later lookups.
        return mDatas;
    }

    public Static_PkScene_t GetSceneData(int sceneIndex)
    {
        // An index at or past the end gives null, but a negative index still makes the list
        // indexer throw ArgumentOutOfRangeException.
        if (sceneIndex >= mDatas.Count)
        {
            return null;
        }
        return mDatas[sceneIndex];
    }

    List<Static_PkScene_t> mDatas = new List<Static_PkScene_t>();
}
