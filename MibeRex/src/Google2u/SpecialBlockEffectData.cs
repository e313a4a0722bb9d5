/*
 * Exposes a spreadsheet table as a lazily created singleton whose rows are typed
 * SpecialBlockEffectDataRow objects. The private constructor hands the sheet name and the
 * CreateRow factory to the base class, which calls CreateRow with each row's cells. GetRow(rowIds)
 * turns an enum value into its name and looks that row up by string.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The SpecialBlockEffectData sheet, loaded once on first use.
	/// </summary>
	public class SpecialBlockEffectData : Google2uDatabase<SpecialBlockEffectDataRow>
	{
		/// <summary>
		/// Each name is used as a row's string key through ToString, so renaming a member means its
		/// row is no longer found.
		/// </summary>
		public enum rowIds {
			BLOCK_NORMAL, BLOCK_RAINBOW, BLOCK_BOMB, BLOCK_ROW_BOMB, BLOCK_COLUMN_BOMB, BLOCK_GUIDED_MISSILE, BLOCK_COLORING, BLOCK_CROSS_BOMB,
			MIX_BOMB_BOMB, MIX_BOMB_COLUMN, MIX_BOMB_ROW, MIX_BOMB_CROSS, MIX_COLUMN_ROW, MIX_CROSS_CORSS, MIX_RAINBOW_OTHERS, MIX_RAINBOW_RAINBOW
		};

		private static SpecialBlockEffectData s_instance;
		public static SpecialBlockEffectData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new SpecialBlockEffectData();
				return s_instance;
			}
		}

		private SpecialBlockEffectData() : base("SpecialBlockEffectData", CreateRow) { }

		private static SpecialBlockEffectDataRow CreateRow(Hashtable cells)
		{
			return new SpecialBlockEffectDataRow(Cell(cells, "ID"), Cell(cells, "WaitDeletingDuration"), Cell(cells, "IntervalDeletingDuration"), Cell(cells, "AfterDeletingDuration"), Cell(cells, "AfterExplosionDuration"), Cell(cells, "WaitDeletingDuration_To"), Cell(cells, "AfterDeletingDuration_To"), Cell(cells, "AfterExplosionDuration_To"), Cell(cells, "ExtraDuration"));
		}

		public SpecialBlockEffectDataRow GetRow(rowIds rowId)
		{
			return GetRow(rowId.ToString());
		}
	}
}
