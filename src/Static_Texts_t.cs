/*
 * Holds one localization row: a text ID plus one string per language column, each copied
 * unchanged. An untranslated cell stays an empty string, and no fallback to another language
 * happens here.
 */
using System.Collections.Generic;

public class Static_Texts_t
{
	//编号
	public string TID;

	//中文
	public string ZH;

	//繁体中文
	public string TW;

	//日文
	public string JP;

	//葡萄牙文-越南
	public string VN;

	//英文
	public string EN;

	public Static_Texts_t(ref Dictionary<string, string> rValueSet)
	{
		//编号
		string TID_Src = rValueSet["TID"];
		this.TID = TID_Src;
		//中文
		string ZH_Src = rValueSet["ZH"];
		this.ZH = ZH_Src;
		//繁体中文
		string TW_Src = rValueSet["TW"];
		this.TW = TW_Src;
		//日文
		string JP_Src = rValueSet["JP"];
		this.JP = JP_Src;
		//葡萄牙文-越南
		string VN_Src = rValueSet["VN"];
		this.VN = VN_Src;
		//英文
		string EN_Src = rValueSet["EN"];
		this.EN = EN_Src;
	}
}
