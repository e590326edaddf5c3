/*
 * Loads Skill.csv into a dictionary keyed by skill ID and serves lookups by ID or by ConfigResId.
 * It also builds a random set of distinct skills, which UserModel.AddCrickets gives to new
 * crickets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticSkill
{
    public bool Init()
    {
        CSVReader csv = new CSVReader();
        string fileName = "Skill.csv";
        string text = ResourceManager.Instance.LoadResourceEditText("CSV/" + fileName);
        csv.LoadCSVFile(text);
        int lineCount = csv.GetRowCount();
        mDatas = new Dictionary<string, Static_Skill_t>();
        for (int i = 0; i < lineCount; i++)
        {
            Dictionary<string, string> valueSet = csv.GetRow(i);
            Static_Skill_t data = new Static_Skill_t(ref valueSet);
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

    public List<Static_Skill_t> GetSkillDatas()
    {
        // Copies the values into a new list in dictionary enumeration order.
        List<Static_Skill_t> datas = new List<Static_Skill_t>();
        foreach (var data in mDatas)
        {
            datas.Add(data.Value);
        }

        return datas;
    }

    public List<Static_Skill_t> GetRandomSkillDatas(int count)
    {
        int needCount = count;
        List<Static_Skill_t> skillDatas = GetSkillDatas();

        List<Static_Skill_t> randSkillDatas = new List<Static_Skill_t>();

        // Draws at random until count skills are picked, rejecting any whose ID or Name is already
        // chosen. Count must not exceed the number of distinct names, since the loop only stops
        // once enough are found.
        while (needCount > 0)
        {
            int index = UnityHelper.RandomRange(0, skillDatas.Count);
            var data = skillDatas[index];
            bool isHas = false;
            for (int i = 0; i < randSkillDatas.Count; i++)
            {
                if (randSkillDatas[i].ID == data.ID || randSkillDatas[i].Name == data.Name)
                {
                    isHas = true;
                    break;
                }
            }
            if (!isHas)
            {
                randSkillDatas.Add(data);
                needCount -= 1;
            }
        }

        // Orders the result by ascending Quality, e.g. qualities 3, 1, 2 become 1, 2, 3.
        randSkillDatas.Sort((Static_Skill_t a, Static_Skill_t b) => { return a.Quality.CompareTo(b.Quality); });

        return randSkillDatas;
    }

    public Static_Skill_t GetSkill(string id)
    {
        if (mDatas.ContainsKey(id))
        {
            return mDatas[id];
        }
        return null;
    }

    public Static_Skill_t GetSkillByConfigResId(string configId)
    {
        // Returns the first match in enumeration order, or null if none matches.
        foreach (var data in mDatas)
        {
            if(data.Value.ConfigResId == configId)
            {
                return data.Value;
            }
        }
        return null;
    }

    Dictionary<string, Static_Skill_t> mDatas = new Dictionary<string, Static_Skill_t>();
}
