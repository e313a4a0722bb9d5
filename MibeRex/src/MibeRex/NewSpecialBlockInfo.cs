/*
 * Packs one pending special block as a value type, compared field by field. Null stands for "no
 * special block", so callers test against it with == instead of a null check.
 */
namespace MibeRex
{
	/// <summary>
	/// A special block waiting to be created in a cell once the match there is cleared.
	/// </summary>
	public struct NewSpecialBlockInfo
	{
		public BLOCK_TYPE blockType;
		public SPECIAL_BLOCK_TYPE specialBlockType;
		public CellIndex2 cellIndex;

		// "No special block".
		public static readonly NewSpecialBlockInfo Null = new NewSpecialBlockInfo(BLOCK_TYPE.BLOCK_NO_COLOR, SPECIAL_BLOCK_TYPE.BLOCK_NORMAL, new CellIndex2(-1, -1));

		public NewSpecialBlockInfo(BLOCK_TYPE blockType, SPECIAL_BLOCK_TYPE specialBlockType, CellIndex2 cellIndex)
		{
			this.blockType = blockType;
			this.specialBlockType = specialBlockType;
			this.cellIndex = cellIndex;
		}

		public static bool operator ==(NewSpecialBlockInfo a, NewSpecialBlockInfo b)
		{
			return a.blockType == b.blockType && a.specialBlockType == b.specialBlockType && a.cellIndex == b.cellIndex;
		}

		public static bool operator !=(NewSpecialBlockInfo a, NewSpecialBlockInfo b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			// A null or boxed value of another type gives false, so no cast exception can occur.
			return obj is NewSpecialBlockInfo && this == (NewSpecialBlockInfo)obj;
		}

		public override int GetHashCode()
		{
			// Built from the same three fields that == compares, so equal values always hash
			// alike. Shifting the enums moves them above most cell-hash bits; a specialBlockType
			// of 1, for example, contributes 16777216.
			return cellIndex.GetHashCode() ^ ((int)specialBlockType << 24) ^ ((int)blockType << 20);
		}
	}
}
