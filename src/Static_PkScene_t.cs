/*
 * Builds one PK scene row from a column-name-to-text dictionary. ID, Name, Description and
 * ResImage are copied as text, while CostGold and the star and level bounds are parsed with
 * int.Parse, and an exactly empty cell becomes 0. A missing column or a non-numeric cell throws
 * from the constructor.
 */
using System.Collections.Generic;

public class Static_PkScene_t
{
	//编号
	public string ID;

	//名称
	public string Name;

	//描述
	public string Description;

	//图片
	public string ResImage;

	//是否需要金币
	public int CostGold;

	//最小星级
	public int MinStar;

	//最大星级
	public int MaxStar;

	//最小等级
	public int MinLevel;

	//最大等级
	public int MaxLevel;

	public Static_PkScene_t(ref Dictionary<string, string> rValueSet)
	{
		//编号
		string ID_Src = rValueSet["ID"];
		this.ID = ID_Src;
		//名称
		string Name_Src = rValueSet["Name"];
		this.Name = Name_Src;
		//描述
		string Description_Src = rValueSet["Description"];
		this.Description = Description_Src;
		//图片
		string ResImage_Src = rValueSet["ResImage"];
		this.ResImage = ResImage_Src;
		//是否需要金币
		string CostGold_Src = rValueSet["CostGold"];
		if (CostGold_Src == "")
		{
			this.CostGold = 0;
		} else
		{
			// CostGold is kept as a number rather than a bool, so a cell of "2" yields 2 and the
			// code that reads it decides what it means.
			this.CostGold = int.Parse(CostGold_Src);
		}
		//最小星级
		string MinStar_Src = rValueSet["MinStar"];
		if (MinStar_Src == "")
		{
			this.MinStar = 0;
		} else
		{
			this.MinStar = int.Parse(MinStar_Src);
		}
		//最大星级
		string MaxStar_Src = rValueSet["MaxStar"];
		if (MaxStar_Src == "")
		{
			this.MaxStar = 0;
		} else
		{
			this.MaxStar = int.Parse(MaxStar_Src);
		}
		//最小等级
		string MinLevel_Src = rValueSet["MinLevel"];
		if (MinLevel_Src == "")
		{
			this.MinLevel = 0;
		} else
		{
			this.MinLevel = int.Parse(MinLevel_Src);
		}
		//最大等级
		string MaxLevel_Src = rValueSet["MaxLevel"];
		if (MaxLevel_Src == "")
		{
			this.MaxLevel = 0;
		} else
		{
			this.MaxLevel = int.Parse(MaxLevel_Src);
		}
	}
}
