/*
 * Parses one theme definition from a JSON table, including its stage list, which arrives as a
 * single comma-separated string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThemeDataJson
{
    public int ID;
    public string InternalName;
	public string ThemeName;
	public string ThemeDescription;
	public string BonusStageName;
	public List<string> StageNames = new List<string>();

	public ThemeDataJson(Hashtable hash)
	{
		ID = int.Parse(hash["ID"].ToString());
		InternalName = hash["Internal Name"].ToString();
		ThemeName = hash["#Theme Name"].ToString();
		ThemeDescription = hash["#Theme Description"].ToString();

		StageNames.Clear();
		string stageData = hash["Stage Data"].ToString();
		// Spaces are stripped from each part, so "s1, s2" gives s1 and s2. An empty string gives
		// one empty name.
		string[] arrStageString = stageData.Split(',');
		for(int i = 0; i < arrStageString.Length; i++)
		{
			StageNames.Add(arrStageString[i].Replace(" ", ""));
		}
		
		BonusStageName = hash["Bonus Stage"].ToString();
	}
}
