/*
 * Builds one birth-scene record from a CSV row keyed by column name. Every listed column must be
 * present, or the indexer throws KeyNotFoundException.
 */
using System.Collections.Generic;

public class Static_BirthScene_t
{
    public string ID;
    public int Quality;
    public string Name;
    public string Description;
    public string ResImage;
    public int CostGold;
    public string Star;
    public string Weight;

    public Static_BirthScene_t(ref Dictionary<string, string> rValueSet)
    {
        ID = rValueSet["ID"];

        string quality = rValueSet["Quality"];
        // An empty cell gives 0, and any other non-integer text makes int.Parse throw. CostGold
        // below works the same way, while Star and Weight stay as text.
        if (quality == "")
        {
            Quality = 0;
        }
        else
        {
            Quality = int.Parse(quality);
        }

        Name = rValueSet["Name"];
        Description = rValueSet["Description"];
        ResImage = rValueSet["ResImage"];

        string costGold = rValueSet["CostGold"];
        if (costGold == "")
        {
            CostGold = 0;
        }
        else
        {
            CostGold = int.Parse(costGold);
        }

        Star = rValueSet["Star"];
        Weight = rValueSet["Weight"];
    }
}
