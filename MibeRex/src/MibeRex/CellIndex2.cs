/*
 * Board coordinate with componentwise arithmetic, value equality and a row-major index.
 */
namespace MibeRex
{
	// A board cell (x, y). (-1, -1) means "no cell".
	public struct CellIndex2
	{
		public int x;
		public int y;

		public CellIndex2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		// From a row-major index on a board of the given width.
		public CellIndex2(int index, int width, int height)
		{
			// Example: index 29 on width 9 gives (2, 3). Index converts back with
			// GameManager.MaxWidth, so the round trip holds only when width equals it.
			x = index % width;
			y = index / width;
		}

		// Row-major index, the same as GameManager.GetBlockIndex.
		public int Index
		{
			get { return y * GameManager.MaxWidth + x; }
		}

		public static CellIndex2 operator +(CellIndex2 a, CellIndex2 b)
		{
			return new CellIndex2(a.x + b.x, a.y + b.y);
		}

		public static CellIndex2 operator -(CellIndex2 a, CellIndex2 b)
		{
			return new CellIndex2(a.x - b.x, a.y - b.y);
		}

		public static CellIndex2 operator *(int n, CellIndex2 a)
		{
			return new CellIndex2(a.x * n, a.y * n);
		}

		public static CellIndex2 operator *(CellIndex2 a, int n)
		{
			return new CellIndex2(a.x * n, a.y * n);
		}

		public static bool operator ==(CellIndex2 a, CellIndex2 b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(CellIndex2 a, CellIndex2 b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is CellIndex2 && this == (CellIndex2)obj;
		}

		public override int GetHashCode()
		{
			// Example: (2, 3) hashes to (3 << 16) ^ 2 = 196610. Non-negative cells with x and y
			// below 65536 get distinct hashes; negative values can collide with other cells.
			return (y << 16) ^ x;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
