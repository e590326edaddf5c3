/*
 * Builds one nickname row from a column dictionary: ID is parsed as an integer, with an empty cell
 * giving 0, and NickName is copied as text.
 */
using System.Collections.Generic;

public class Static_NickName_t
{
	//编号
	public int ID;

	//昵称
	public string NickName;

	public Static_NickName_t(ref Dictionary<string, string> rValueSet)
	{
		//编号
		string ID_Src = rValueSet["ID"];
		if (ID_Src == "")
		{
			this.ID = 0;
		} else
		{
			this.ID = int.Parse(ID_Src);
		}
		//昵称
		string NickName_Src = rValueSet["NickName"];
		this.NickName = NickName_Src;
	}
}
