/*
 * Holds one skill row's script and description key as trimmed text, readable by position or by
 * column name.
 */
namespace Google2u
{
	/// <summary>
	/// A card skill: its script (one function call a line) and its description key.
	/// </summary>
	[System.Serializable]
	public class CharacterSkillDataRow : IGoogle2uRow
	{
		public string _PlayEffect;
		public string _Desc;
		
		public CharacterSkillDataRow(string __ID, 
			string 	__PlayEffect, 
			string 	__Desc
			)
		{
			// The ID is used only by the table's lookup and is not kept in the row.
			_PlayEffect = __PlayEffect.Trim();
			_Desc = __Desc.Trim();
		}

		public int Length
		{
			get { return 2; }
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			// Index 0 is PlayEffect and 1 is Desc; any other index gives empty text, matching
			// Length 2.
			switch(index)
			{
			case 0 :
				_value = _PlayEffect.ToString();
				break;
			case 1 :
				_value = _Desc.ToString();
				break;
			}
			return _value;
		}

		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			// Unknown column names, including ID, give empty text.
			switch(colID)
			{
			case "PlayEffect" :
				_value = _PlayEffect.ToString();
				break;
			case "Desc" :
				_value = _Desc.ToString();
				break;
			}
			return _value;
		}
	}
}
