/*
 * Gives lazy, single access to the BlockAnimationData table. The first Instance call loads the
 * sheet through the base class, which creates one BlockAnimationDataRow per JSON row.
 */
using System.Collections;

namespace Google2u
{
	/// <summary>
	/// The BlockAnimationData sheet, loaded once on first use.
	/// </summary>
	public class BlockAnimationData : Google2uDatabase<BlockAnimationDataRow>
	{
		private static BlockAnimationData s_instance;
		public static BlockAnimationData Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new BlockAnimationData();
				return s_instance;
			}
		}

		private BlockAnimationData() : base("BlockAnimationData", CreateRow) { }

		private static BlockAnimationDataRow CreateRow(Hashtable cells)
		{
			// Cell turns a missing column into empty text.
			return new BlockAnimationDataRow(Cell(cells, "ID"), Cell(cells, "BlockData"), Cell(cells, "AnimationStateName"), Cell(cells, "BlockHPState"), Cell(cells, "SpriteNames"));
		}
	}
}
