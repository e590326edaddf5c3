/*
 * Turns one row of a cricket data sheet, already split into a column-name-to-text dictionary, into
 * an object with typed public fields. The constructor reads each column by its exact header name,
 * in declaration order, and copies text columns unchanged. Integer columns go through int.Parse
 * and the growth columns through float.Parse, while a cell that is exactly the empty string
 * becomes 0 without being parsed. A missing header throws KeyNotFoundException and an unparseable
 * cell throws as well, so the caller never receives a partly filled object.
 */
using System.Collections.Generic;
using System.Globalization;

public class Static_Cricket_t
{
	//编号
	public string ID;

	//名称
	public string Name;

	//描述
	public string Description;

	//图标
	public string Icon;

	//图片
	public string ResImage;

	//编组ID
	public string ConfigResId;

	//出售价格
	public int SellPrice;

	//初始星级
	public int Star;

	//升级经验
	public int LevelExp;

	//死亡经验
	public int DeadExp;

	//最小等级
	public int MinLevel;

	//最大等级
	public int MaxLevel;

	//生命值增长
	public float GrowUpHp;

	//最小生命值
	public int MinHp;

	//最大生命值
	public int MaxHp;

	//血量增长
	public float GrowUpPower;

	//最小血量
	public int MinPower;

	//最大血量
	public int MaxPower;

	//攻击力增长
	public float GrowUpAttack;

	//最小攻击力
	public int MinAttack;

	//最大攻击力
	public int MaxAttack;

	//速度增长
	public float GrowUpSpeed;

	//最小速度
	public int MinSpeed;

	//最大速度
	public int MaxSpeed;

	//暴击率增长
	public float GroupCritRate;

	//最小暴击率
	public int MinCritRate;

	//最大暴击率
	public int MaxCritRate;

	//暴击伤害增长
	public float GrowUpCritDamage;

	//最小暴击伤害
	public int MinCritDamage;

	//最大暴击伤害
	public int MaxCritDamage;

	//闪避率增长
	public float GrowUpParryRate;

	//最小闪避率
	public int MinParryRate;

	//最大闪避率
	public int MaxParryRate;

	//闪避伤害增长
	public float GrowUpParryDamage;

	//最小闪避伤害
	public int MinParryDamage;

	//最大闪避伤害
	public int MaxParryDamage;

	//最小反击率
	public int MinCounterattackRate;

	//最大反击率
	public int MaxCounterattackRate;

	//最小秒杀率
	public int MinKillRate;

	//最大秒杀率
	public int MaxKillRate;

	//最小战力
	public int MinFighting;

	//最大战力
	public int MaxFighting;

	/// <summary>
	/// The ref on the dictionary changes nothing here, because the constructor only indexes into it
	/// and never reassigns the parameter. Callers must still pass a variable rather than an
	/// expression.
	/// </summary>
	public Static_Cricket_t(ref Dictionary<string, string> rValueSet)
	{
		//编号
		string ID_Src = rValueSet["ID"];
		// Text columns such as ID, Name and Icon are stored exactly as read, so an empty cell
		// stays an empty string rather than becoming null.
		this.ID = ID_Src;
		//名称
		string Name_Src = rValueSet["Name"];
		this.Name = Name_Src;
		//描述
		string Description_Src = rValueSet["Description"];
		this.Description = Description_Src;
		//图标
		string Icon_Src = rValueSet["Icon"];
		this.Icon = Icon_Src;
		//图片
		string ResImage_Src = rValueSet["ResImage"];
		this.ResImage = ResImage_Src;
		//编组ID
		string ConfigResId_Src = rValueSet["ConfigResId"];
		this.ConfigResId = ConfigResId_Src;
		//出售价格
		string SellPrice_Src = rValueSet["SellPrice"];
		// Only the exact empty string counts as blank. A cell holding a single space is not equal
		// to "" and reaches int.Parse, which throws FormatException. Spaces around digits are
		// allowed, so " 12 " parses to 12.
		if (SellPrice_Src == "")
		{
			this.SellPrice = 0;
		} else
		{
			// int.Parse uses the device's current culture, unlike the float columns below. A value
			// past the int range, such as 3000000000, throws OverflowException.
			this.SellPrice = int.Parse(SellPrice_Src);
		}
		//初始星级
		string Star_Src = rValueSet["Star"];
		// Star follows the same blank-means-zero rule, so an empty Star cell gives a zero-star
		// entry rather than an error.
		if (Star_Src == "")
		{
			this.Star = 0;
		} else
		{
			this.Star = int.Parse(Star_Src);
		}
		//升级经验
		string LevelExp_Src = rValueSet["LevelExp"];
		if (LevelExp_Src == "")
		{
			this.LevelExp = 0;
		} else
		{
			this.LevelExp = int.Parse(LevelExp_Src);
		}
		//死亡经验
		string DeadExp_Src = rValueSet["DeadExp"];
		if (DeadExp_Src == "")
		{
			this.DeadExp = 0;
		} else
		{
			this.DeadExp = int.Parse(DeadExp_Src);
		}
		//最小等级
		string MinLevel_Src = rValueSet["MinLevel"];
		if (MinLevel_Src == "")
		{
			this.MinLevel = 0;
		} else
		{
			// Nothing checks that MinLevel does not exceed MaxLevel: a row with 10 and 5 is stored
			// as given, and the same holds for every Min/Max pair.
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
		//生命值增长
		string GrowUpHp_Src = rValueSet["GrowUpHp"];
		if (GrowUpHp_Src == "")
		{
			// A blank growth cell yields 0.0f, the same default the integer columns use.
			this.GrowUpHp = 0.0f;
		} else
		{
			// The sheet writes decimals with a dot, so they are read in the invariant culture
			// whatever the device locale.
			this.GrowUpHp = float.Parse(GrowUpHp_Src, CultureInfo.InvariantCulture);
		}
		//最小生命值
		string MinHp_Src = rValueSet["MinHp"];
		if (MinHp_Src == "")
		{
			this.MinHp = 0;
		} else
		{
			this.MinHp = int.Parse(MinHp_Src);
		}
		//最大生命值
		string MaxHp_Src = rValueSet["MaxHp"];
		if (MaxHp_Src == "")
		{
			this.MaxHp = 0;
		} else
		{
			this.MaxHp = int.Parse(MaxHp_Src);
		}
		//血量增长
		string GrowUpPower_Src = rValueSet["GrowUpPower"];
		if (GrowUpPower_Src == "")
		{
			this.GrowUpPower = 0.0f;
		} else
		{
			// As with GrowUpHp, "1.5" reads as 1.5f on any device locale, while a cell written
			// "1,5" is not read as one and a half.
			this.GrowUpPower = float.Parse(GrowUpPower_Src, CultureInfo.InvariantCulture);
		}
		//最小血量
		string MinPower_Src = rValueSet["MinPower"];
		if (MinPower_Src == "")
		{
			this.MinPower = 0;
		} else
		{
			this.MinPower = int.Parse(MinPower_Src);
		}
		//最大血量
		string MaxPower_Src = rValueSet["MaxPower"];
		if (MaxPower_Src == "")
		{
			this.MaxPower = 0;
		} else
		{
			this.MaxPower = int.Parse(MaxPower_Src);
		}
		//攻击力增长
		string GrowUpAttack_Src = rValueSet["GrowUpAttack"];
		if (GrowUpAttack_Src == "")
		{
			this.GrowUpAttack = 0.0f;
		} else
		{
			this.GrowUpAttack = float.Parse(GrowUpAttack_Src, CultureInfo.InvariantCulture);
		}
		//最小攻击力
		string MinAttack_Src = rValueSet["MinAttack"];
		if (MinAttack_Src == "")
		{
			this.MinAttack = 0;
		} else
		{
			this.MinAttack = int.Parse(MinAttack_Src);
		}
		//最大攻击力
		string MaxAttack_Src = rValueSet["MaxAttack"];
		if (MaxAttack_Src == "")
		{
			this.MaxAttack = 0;
		} else
		{
			this.MaxAttack = int.Parse(MaxAttack_Src);
		}
		//速度增长
		string GrowUpSpeed_Src = rValueSet["GrowUpSpeed"];
		if (GrowUpSpeed_Src == "")
		{
			this.GrowUpSpeed = 0.0f;
		} else
		{
			this.GrowUpSpeed = float.Parse(GrowUpSpeed_Src, CultureInfo.InvariantCulture);
		}
		//最小速度
		string MinSpeed_Src = rValueSet["MinSpeed"];
		if (MinSpeed_Src == "")
		{
			this.MinSpeed = 0;
		} else
		{
			this.MinSpeed = int.Parse(MinSpeed_Src);
		}
		//最大速度
		string MaxSpeed_Src = rValueSet["MaxSpeed"];
		if (MaxSpeed_Src == "")
		{
			this.MaxSpeed = 0;
		} else
		{
			this.MaxSpeed = int.Parse(MaxSpeed_Src);
		}
		//暴击率增长
		string GroupCritRate_Src = rValueSet["GroupCritRate"];
		// This value is read under the header GroupCritRate, so the sheet must use that exact
		// spelling.
		if (GroupCritRate_Src == "")
		{
			this.GroupCritRate = 0.0f;
		} else
		{
			this.GroupCritRate = float.Parse(GroupCritRate_Src, CultureInfo.InvariantCulture);
		}
		//最小暴击率
		string MinCritRate_Src = rValueSet["MinCritRate"];
		if (MinCritRate_Src == "")
		{
			this.MinCritRate = 0;
		} else
		{
			// Rates such as MinCritRate are integers here, so a cell like "5.5" makes int.Parse
			// throw FormatException instead of being rounded.
			this.MinCritRate = int.Parse(MinCritRate_Src);
		}
		//最大暴击率
		string MaxCritRate_Src = rValueSet["MaxCritRate"];
		if (MaxCritRate_Src == "")
		{
			this.MaxCritRate = 0;
		} else
		{
			this.MaxCritRate = int.Parse(MaxCritRate_Src);
		}
		//暴击伤害增长
		string GrowUpCritDamage_Src = rValueSet["GrowUpCritDamage"];
		if (GrowUpCritDamage_Src == "")
		{
			this.GrowUpCritDamage = 0.0f;
		} else
		{
			this.GrowUpCritDamage = float.Parse(GrowUpCritDamage_Src, CultureInfo.InvariantCulture);
		}
		//最小暴击伤害
		string MinCritDamage_Src = rValueSet["MinCritDamage"];
		if (MinCritDamage_Src == "")
		{
			this.MinCritDamage = 0;
		} else
		{
			this.MinCritDamage = int.Parse(MinCritDamage_Src);
		}
		//最大暴击伤害
		string MaxCritDamage_Src = rValueSet["MaxCritDamage"];
		if (MaxCritDamage_Src == "")
		{
			this.MaxCritDamage = 0;
		} else
		{
			this.MaxCritDamage = int.Parse(MaxCritDamage_Src);
		}
		//闪避率增长
		string GrowUpParryRate_Src = rValueSet["GrowUpParryRate"];
		if (GrowUpParryRate_Src == "")
		{
			this.GrowUpParryRate = 0.0f;
		} else
		{
			this.GrowUpParryRate = float.Parse(GrowUpParryRate_Src, CultureInfo.InvariantCulture);
		}
		//最小闪避率
		string MinParryRate_Src = rValueSet["MinParryRate"];
		if (MinParryRate_Src == "")
		{
			this.MinParryRate = 0;
		} else
		{
			this.MinParryRate = int.Parse(MinParryRate_Src);
		}
		//最大闪避率
		string MaxParryRate_Src = rValueSet["MaxParryRate"];
		if (MaxParryRate_Src == "")
		{
			this.MaxParryRate = 0;
		} else
		{
			this.MaxParryRate = int.Parse(MaxParryRate_Src);
		}
		//闪避伤害增长
		string GrowUpParryDamage_Src = rValueSet["GrowUpParryDamage"];
		if (GrowUpParryDamage_Src == "")
		{
			this.GrowUpParryDamage = 0.0f;
		} else
		{
			this.GrowUpParryDamage = float.Parse(GrowUpParryDamage_Src, CultureInfo.InvariantCulture);
		}
		//最小闪避伤害
		string MinParryDamage_Src = rValueSet["MinParryDamage"];
		if (MinParryDamage_Src == "")
		{
			this.MinParryDamage = 0;
		} else
		{
			this.MinParryDamage = int.Parse(MinParryDamage_Src);
		}
		//最大闪避伤害
		string MaxParryDamage_Src = rValueSet["MaxParryDamage"];
		if (MaxParryDamage_Src == "")
		{
			this.MaxParryDamage = 0;
		} else
		{
			this.MaxParryDamage = int.Parse(MaxParryDamage_Src);
		}
		//最小反击率
		string MinCounterattackRate_Src = rValueSet["MinCounterattackRate"];
		// Counterattack rate, kill rate and fighting have only Min and Max columns; unlike the
		// other stats, no growth column is read for them.
		if (MinCounterattackRate_Src == "")
		{
			this.MinCounterattackRate = 0;
		} else
		{
			this.MinCounterattackRate = int.Parse(MinCounterattackRate_Src);
		}
		//最大反击率
		string MaxCounterattackRate_Src = rValueSet["MaxCounterattackRate"];
		if (MaxCounterattackRate_Src == "")
		{
			this.MaxCounterattackRate = 0;
		} else
		{
			this.MaxCounterattackRate = int.Parse(MaxCounterattackRate_Src);
		}
		//最小秒杀率
		string MinKillRate_Src = rValueSet["MinKillRate"];
		if (MinKillRate_Src == "")
		{
			this.MinKillRate = 0;
		} else
		{
			this.MinKillRate = int.Parse(MinKillRate_Src);
		}
		//最大秒杀率
		string MaxKillRate_Src = rValueSet["MaxKillRate"];
		if (MaxKillRate_Src == "")
		{
			this.MaxKillRate = 0;
		} else
		{
			this.MaxKillRate = int.Parse(MaxKillRate_Src);
		}
		//最小战力
		string MinFighting_Src = rValueSet["MinFighting"];
		if (MinFighting_Src == "")
		{
			this.MinFighting = 0;
		} else
		{
			this.MinFighting = int.Parse(MinFighting_Src);
		}
		//最大战力
		string MaxFighting_Src = rValueSet["MaxFighting"];
		if (MaxFighting_Src == "")
		{
			this.MaxFighting = 0;
		} else
		{
			// Dictionary entries with keys not listed in this constructor are ignored, so a new
			// sheet column needs a new field and lookup here before it has any effect.
			this.MaxFighting = int.Parse(MaxFighting_Src);
		}
	}
}
