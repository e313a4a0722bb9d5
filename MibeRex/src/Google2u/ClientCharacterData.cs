/*
 * Gives lazy, single access to the ClientCharacterData table. The first Instance call loads the
 * sheet, and each JSON row becomes one ClientCharacterDataRow.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The ClientCharacterData sheet, loaded once on first use.
	/// </summary>
	public class ClientCharacterData : Google2uDatabase<ClientCharacterDataRow>
	{
		private static ClientCharacterData s_instance;
		public static ClientCharacterData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ClientCharacterData();
				return s_instance;
			}
		}

		private ClientCharacterData() : base("ClientCharacterData", CreateRow) { }

		private static ClientCharacterDataRow CreateRow(Hashtable cells)
		{
			// The six data columns after ID follow the constructor's order. Missing cells arrive
			// as empty text, which the list columns turn into empty lists.
			return new ClientCharacterDataRow(Cell(cells, "ID"), Cell(cells, "CharacterPrefabName"), Cell(cells, "CharacterPortraitImageName"), Cell(cells, "CharacterSkillDelay"), Cell(cells, "CharacterActiveSkills"), Cell(cells, "CharacterPassiveSkills"), Cell(cells, "CharacterActiveSkillConditions"));
		}
	}
}
