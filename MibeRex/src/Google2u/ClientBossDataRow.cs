/*
 * Holds one boss row parsed from text cells. Names are trimmed, the HP values and skill turn
 * become ints, and the skill delay becomes a float. A cell that fails to parse logs an error and
 * leaves its field at the default 0, so the row is still built. Values read back as text by index
 * 0 to 6 or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// A boss: prefab, portrait, HP, rage threshold and its skill script.
	/// </summary>
	[System.Serializable]
	public class ClientBossDataRow : IGoogle2uRow
	{
		public string _BossPrefabName;
		public string _BossPortraitImageName;
		public int _BossHP;
		public int _RageBossHP;
		public string _BossSkill;
		public int _BossSkillTurn;
		public float _BossSkillDelay;
		
		public ClientBossDataRow(string __ID, 
			string 	__BossPrefabName, 
			string 	__BossPortraitImageName, 
			string 	__BossHP, 
			string 	__RageBossHP, 
			string 	__BossSkill, 
			string 	__BossSkillTurn, 
			string 	__BossSkillDelay
			)
		{
			// Names keep no surrounding spaces; a missing column arrives as empty text, not null.
			_BossPrefabName = __BossPrefabName.Trim();
			_BossPortraitImageName = __BossPortraitImageName.Trim();
			int _BossHP_tryParseValue;
			// NumberStyles.Any with the invariant culture accepts spaces, signs and group
			// separators, so "1,500" becomes 1500 and "12.0" becomes 12. A fractional "12.5" fails
			// and leaves 0.
			if (int.TryParse(__BossHP, NumberStyles.Any, CultureInfo.InvariantCulture, out _BossHP_tryParseValue))
			{
				_BossHP = _BossHP_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _BossHP string: " + __BossHP + " to int");
			}
			int _RageBossHP_tryParseValue;
			if (int.TryParse(__RageBossHP, NumberStyles.Any, CultureInfo.InvariantCulture, out _RageBossHP_tryParseValue))
			{
				_RageBossHP = _RageBossHP_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _RageBossHP string: " + __RageBossHP + " to int");
			}
			_BossSkill = __BossSkill.Trim();
			int _BossSkillTurn_tryParseValue;
			if (int.TryParse(__BossSkillTurn, NumberStyles.Any, CultureInfo.InvariantCulture, out _BossSkillTurn_tryParseValue))
			{
				_BossSkillTurn = _BossSkillTurn_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _BossSkillTurn string: " + __BossSkillTurn + " to int");
			}
			float _BossSkillDelay_tryParseValue;
			// The decimal mark is '.' regardless of the device culture, so "0.75" reads as 0.75
			// everywhere.
			if (float.TryParse(__BossSkillDelay, NumberStyles.Any, CultureInfo.InvariantCulture, out _BossSkillDelay_tryParseValue))
			{
				_BossSkillDelay = _BossSkillDelay_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _BossSkillDelay string: " + __BossSkillDelay + " to float");
			}
		}

		public int Length
		{
			get { return 7; }
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			// Index 0 is the prefab name; ID has no index because it is not stored. Indices
			// outside 0 to 6 give empty text.
			switch(index)
			{
			case 0 :
				_value = _BossPrefabName.ToString();
				break;
			case 1 :
				_value = _BossPortraitImageName.ToString();
				break;
			case 2 :
				_value = _BossHP.ToString();
				break;
			case 3 :
				_value = _RageBossHP.ToString();
				break;
			case 4 :
				_value = _BossSkill.ToString();
				break;
			case 5 :
				_value = _BossSkillTurn.ToString();
				break;
			case 6 :
				_value = _BossSkillDelay.ToString();
				break;
			}
			return _value;
		}

		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			// The lookup needs exact, case-sensitive column names; any other name gives empty
			// text.
			switch(colID)
			{
			case "BossPrefabName" :
				_value = _BossPrefabName.ToString();
				break;
			case "BossPortraitImageName" :
				_value = _BossPortraitImageName.ToString();
				break;
			case "BossHP" :
				_value = _BossHP.ToString();
				break;
			case "RageBossHP" :
				_value = _RageBossHP.ToString();
				break;
			case "BossSkill" :
				_value = _BossSkill.ToString();
				break;
			case "BossSkillTurn" :
				_value = _BossSkillTurn.ToString();
				break;
			case "BossSkillDelay" :
				_value = _BossSkillDelay.ToString();
				break;
			}
			return _value;
		}
	}
}
