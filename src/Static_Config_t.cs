/*
 * Wraps one key/value row of a config sheet, copying its Key, Value and Description cells as
 * strings without parsing. Blank cells stay empty strings, and a missing column throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public class Static_Config_t
{
	//KEY
	public string Key;

	//VALUE
	public string Value;

	//说明
	public string Description;

	public Static_Config_t(ref Dictionary<string, string> rValueSet)
	{
		//KEY
		string Key_Src = rValueSet["Key"];
		this.Key = Key_Src;
		//VALUE
		string Value_Src = rValueSet["Value"];
		this.Value = Value_Src;
		//说明
		string Description_Src = rValueSet["Description"];
		this.Description = Description_Src;
	}
}
