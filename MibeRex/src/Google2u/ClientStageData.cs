/*
 * Gives lazy, single access to the ClientStageData table. The first Instance call loads the sheet
 * and builds one ClientStageDataRow per JSON row.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The ClientStageData sheet, loaded once on first use.
	/// </summary>
	public class ClientStageData : Google2uDatabase<ClientStageDataRow>
	{
		private static ClientStageData s_instance;
		public static ClientStageData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ClientStageData();
				return s_instance;
			}
		}

		private ClientStageData() : base("ClientStageData", CreateRow) { }

		private static ClientStageDataRow CreateRow(Hashtable cells)
		{
			// Arguments follow the row constructor's parameter order; missing cells arrive as
			// empty text.
			return new ClientStageDataRow(Cell(cells, "ID"), Cell(cells, "BossID"), Cell(cells, "PGSAchievekey"), Cell(cells, "StageOpenEffectType"), Cell(cells, "StageOpenEffectParam"), Cell(cells, "StageOpenEffectDurationParam"));
		}
	}
}
