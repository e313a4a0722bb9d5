/*
 * Holds one character's client row: trimmed prefab and portrait names, a float skill delay, and
 * three lists split from comma-separated cells. A delay that fails to parse logs an error and
 * stays 0. The lists start empty and only gain entries from their cell, so a blank cell gives an
 * empty list rather than null. Readers get every column back as text, with lists joined by commas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Client side of a character card, one row per CharacterData InternalName.
	/// </summary>
	[System.Serializable]
	public class ClientCharacterDataRow : IGoogle2uRow
	{
		public string _CharacterPrefabName;
		public string _CharacterPortraitImageName;
		public float _CharacterSkillDelay;
		public List<string> _CharacterActiveSkills = new List<string>();
		public List<string> _CharacterPassiveSkills = new List<string>();
		public List<string> _CharacterActiveSkillConditions = new List<string>();
		
		public ClientCharacterDataRow(string __ID, 
			string 	__CharacterPrefabName, 
			string 	__CharacterPortraitImageName, 
			string 	__CharacterSkillDelay, 
			string 	__CharacterActiveSkills, 
			string 	__CharacterPassiveSkills, 
			string 	__CharacterActiveSkillConditions
			)
		{
			_CharacterPrefabName = __CharacterPrefabName.Trim();
			_CharacterPortraitImageName = __CharacterPortraitImageName.Trim();
			float _CharacterSkillDelay_tryParseValue;
			// Parsed with the invariant culture, so "0.5" reads as 0.5 whatever the device
			// culture.
			if (float.TryParse(__CharacterSkillDelay, NumberStyles.Any, CultureInfo.InvariantCulture, out _CharacterSkillDelay_tryParseValue))
			{
				_CharacterSkillDelay = _CharacterSkillDelay_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _CharacterSkillDelay string: " + __CharacterSkillDelay + " to float");
			}
			// RemoveEmptyEntries drops only zero-length pieces, before trimming, so "A,,B" gives
			// [A, B] while "A, ,B" gives [A, "", B].
			string[] _CharacterActiveSkills_values = __CharacterActiveSkills.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _CharacterActiveSkills_values.Length; ii++)
			{
				// Each entry is trimmed, so "A, B" gives "A" and "B".
				_CharacterActiveSkills.Add(_CharacterActiveSkills_values[ii].Trim());
			}
			string[] _CharacterPassiveSkills_values = __CharacterPassiveSkills.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _CharacterPassiveSkills_values.Length; ii++)
			{
				_CharacterPassiveSkills.Add(_CharacterPassiveSkills_values[ii].Trim());
			}
			// Parsed independently of the active skills list, so the two lists may differ in
			// length.
			string[] _CharacterActiveSkillConditions_values = __CharacterActiveSkillConditions.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _CharacterActiveSkillConditions_values.Length; ii++)
			{
				_CharacterActiveSkillConditions.Add(_CharacterActiveSkillConditions_values[ii].Trim());
			}
		}

		public int Length
		{
			get { return 6; }
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			// Indices 0 to 5 follow the column order after ID; any other index gives empty text.
			switch(index)
			{
			case 0 :
				_value = _CharacterPrefabName.ToString();
				break;
			case 1 :
				_value = _CharacterPortraitImageName.ToString();
				break;
			case 2 :
				_value = _CharacterSkillDelay.ToString();
				break;
			case 3 :
				// Rejoined without spaces, so a cell "A, B" reads back as "A,B".
				_value = string.Join(",", _CharacterActiveSkills.ToArray());
				break;
			case 4 :
				_value = string.Join(",", _CharacterPassiveSkills.ToArray());
				break;
			case 5 :
				_value = string.Join(",", _CharacterActiveSkillConditions.ToArray());
				break;
			}
			return _value;
		}

		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			switch(colID)
			{
			case "CharacterPrefabName" :
				_value = _CharacterPrefabName.ToString();
				break;
			case "CharacterPortraitImageName" :
				_value = _CharacterPortraitImageName.ToString();
				break;
			case "CharacterSkillDelay" :
				_value = _CharacterSkillDelay.ToString();
				break;
			case "CharacterActiveSkills" :
				// Gives the same joined text as the index form.
				_value = string.Join(",", _CharacterActiveSkills.ToArray());
				break;
			case "CharacterPassiveSkills" :
				_value = string.Join(",", _CharacterPassiveSkills.ToArray());
				break;
			case "CharacterActiveSkillConditions" :
				_value = string.Join(",", _CharacterActiveSkillConditions.ToArray());
				break;
			}
			return _value;
		}
	}
}
