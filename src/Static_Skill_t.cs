/*
 * Builds one skill row from a column dictionary. Only Quality is parsed as an integer, with an
 * empty cell giving 0, and the other columns are copied as text.
 */
using System.Collections.Generic;

public class Static_Skill_t
{
	//编号
	public string ID;

	//品质
	public int Quality;

	//名称
	public string Name;

	//说明
	public string Description;

	//图标
	public string Icon;

	//技能效果（配置 GM）
	public string Effect;

	//编组ID
	public string ConfigResId;

	public Static_Skill_t(ref Dictionary<string, string> rValueSet)
	{
		//编号
		string ID_Src = rValueSet["ID"];
		this.ID = ID_Src;
		//品质
		string Quality_Src = rValueSet["Quality"];
		if (Quality_Src == "")
		{
			this.Quality = 0;
		} else
		{
			this.Quality = int.Parse(Quality_Src);
		}
		//名称
		string Name_Src = rValueSet["Name"];
		this.Name = Name_Src;
		//说明
		string Description_Src = rValueSet["Description"];
		this.Description = Description_Src;
		//图标
		string Icon_Src = rValueSet["Icon"];
		this.Icon = Icon_Src;
		//技能效果（配置 GM）
		string Effect_Src = rValueSet["Effect"];
		// Effect is stored as the raw cell text, without splitting or validation.
		this.Effect = Effect_Src;
		//编组ID
		string ConfigResId_Src = rValueSet["ConfigResId"];
		this.ConfigResId = ConfigResId_Src;
	}
}
