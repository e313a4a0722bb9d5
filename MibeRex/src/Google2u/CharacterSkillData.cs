/*
 * Gives lazy, single access to the CharacterSkillData table. The first Instance call loads the
 * sheet, and each JSON row becomes one CharacterSkillDataRow.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The CharacterSkillData sheet, loaded once on first use.
	/// </summary>
	public class CharacterSkillData : Google2uDatabase<CharacterSkillDataRow>
	{
		private static CharacterSkillData s_instance;
		public static CharacterSkillData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new CharacterSkillData();
				return s_instance;
			}
		}

		private CharacterSkillData() : base("CharacterSkillData", CreateRow) { }

		private static CharacterSkillDataRow CreateRow(Hashtable cells)
		{
			// Each cell arrives as text, empty when the column is missing.
			return new CharacterSkillDataRow(Cell(cells, "ID"), Cell(cells, "PlayEffect"), Cell(cells, "Desc"));
		}
	}
}
