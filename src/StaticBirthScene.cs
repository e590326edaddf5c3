/*
 * Loads BirthScene.csv into a list in file order and answers lookups on it. Several rows may share
 * one ID, so lookups either take the first row for an ID or gather all rows for it.
 */
using System;
using System.Collections.Generic;
using Serialization;

public class StaticBirthScene
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "BirthScene.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        // Init builds a fresh list on each call, and an empty or null CSV text gives zero rows.
        mDatas = new List<Static_BirthScene_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_BirthScene_t data = new Static_BirthScene_t(ref valueSet);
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

    public List<Static_BirthScene_t> GetSceneDatas()
    {
        return mDatas;
    }

    public int GetSceneCostGold(string sceneID)
    {
        // Returns the cost of the first row with this ID, or 0 when none matches.
        for (int i = 0; i < mDatas.Count; i++)
        {
            if (mDatas[i].ID == sceneID)
            {
                return mDatas[i].CostGold;
            }
        }
        return 0;
    }

    public List<Static_BirthScene_t> GetDiffSceneDatas()
    {
        // Keeps the first row for each ID in file order, e.g. IDs A, A, B, A give [A, B].
        List<Static_BirthScene_t> datas = new List<Static_BirthScene_t>();

        for (int i = 0; i < mDatas.Count; i++)
        {
            bool isHas = false;
            for (int j = 0; j < datas.Count; j++)
            {
                if (datas[j].ID == mDatas[i].ID)
                {
                    isHas = true;
                    break;
                }
            }
            if (!isHas)
            {
                datas.Add(mDatas[i]);
            }
        }

        return datas;
    }

    public Static_BirthScene_t GetRandomQualityScene(string sceneID)
    {
        // Collects every row with this ID and returns one at a random position among them.
        List<Static_BirthScene_t> datas = new List<Static_BirthScene_t>();

        for (int i = 0; i < mDatas.Count; i++)
        {
            if (mDatas[i].ID == sceneID)
            {
                datas.Add(mDatas[i]);
            }
        }

        int randIndex = UnityHelper.RandomRange(0, datas.Count);
        return datas[randIndex];
    }

    List<Static_BirthScene_t> mDatas = new List<Static_BirthScene_t>();
}
