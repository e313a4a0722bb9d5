/*
 * Gives lazy, single access to the ClientBossData table. The first Instance call loads the sheet
 * and builds one ClientBossDataRow per JSON row.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The ClientBossData sheet, loaded once on first use.
	/// </summary>
	public class ClientBossData : Google2uDatabase<ClientBossDataRow>
	{
		private static ClientBossData s_instance;
		public static ClientBossData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ClientBossData();
				return s_instance;
			}
		}

		private ClientBossData() : base("ClientBossData", CreateRow) { }

		private static ClientBossDataRow CreateRow(Hashtable cells)
		{
			// Arguments follow the row constructor's parameter order; reordering them would shift
			// values into the wrong fields.
			return new ClientBossDataRow(Cell(cells, "ID"), Cell(cells, "BossPrefabName"), Cell(cells, "BossPortraitImageName"), Cell(cells, "BossHP"), Cell(cells, "RageBossHP"), Cell(cells, "BossSkill"), Cell(cells, "BossSkillTurn"), Cell(cells, "BossSkillDelay"));
		}
	}
}
