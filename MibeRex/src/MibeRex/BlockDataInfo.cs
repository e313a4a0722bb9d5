/*
 * Stores one placed block and converts it to and from a Hashtable for stage data. GetHashtable
 * always writes every key, so its output, read back through the Hashtable constructor, gives the
 * same values.
 */
using System;
using System.Collections;

namespace MibeRex
{
	/// <summary>
	/// One block placed in a stage cell: its data name, HP, rotten state and, for warp and switch
	/// blocks, the cell and layer it is connected to.
	/// </summary>
	[Serializable]
	public class BlockDataInfo
	{
		public int X;
		public int Y;
		public string BlockDataName = string.Empty;
		public int HP = 1;
		public bool IsRotten;
		public CellIndex2 Connection = new CellIndex2(-1, -1);
		public BLOCK_LAYER ConnectionLayer = BLOCK_LAYER.MIDDLE;

		public BlockDataInfo()
		{
		}

		/// <summary>
		/// A null table leaves every default. A missing x, y or isRotten becomes 0, 0 or false,
		/// because Convert turns null into zero or false. A missing blockDataName gives null, not
		/// the empty default.
		/// </summary>
		public BlockDataInfo(Hashtable table)
		{
			if (table == null)
				return;
			X = Convert.ToInt32(table["x"]);
			Y = Convert.ToInt32(table["y"]);
			BlockDataName = table["blockDataName"] as string;
			if (table.ContainsKey("hp"))
				HP = Convert.ToInt32(table["hp"]);
			IsRotten = Convert.ToBoolean(table["isRotten"]);
			// Only connectionX is checked; if connectionY is missing it converts to 0.
			if (table.ContainsKey("connectionX"))
				Connection = new CellIndex2(Convert.ToInt32(table["connectionX"]), Convert.ToInt32(table["connectionY"]));
			if (table.ContainsKey("connectionLayer"))
				ConnectionLayer = (BLOCK_LAYER)Convert.ToInt32(table["connectionLayer"]);
		}

		public Hashtable GetHashtable()
		{
			Hashtable hash = new Hashtable();
			hash["x"] = X;
			hash["y"] = Y;
			hash["blockDataName"] = BlockDataName;
			hash["hp"] = HP;
			hash["isRotten"] = IsRotten;
			hash["connectionX"] = Connection.x;
			hash["connectionY"] = Connection.y;
			hash["connectionLayer"] = (int)ConnectionLayer;
			return hash;
		}

		/// <summary>
		/// default(CellIndex2) is (0, 0), not the (-1, -1) value the Connection field otherwise
		/// starts with.
		/// </summary>
		public static BlockDataInfo CreateBlockDataInfo(int x, int y, string blockDataName, int hp, bool isRotten = false, CellIndex2 connection = default(CellIndex2), BLOCK_LAYER connectionLayer = BLOCK_LAYER.MIDDLE)
		{
			BlockDataInfo info = new BlockDataInfo();
			info.X = x;
			info.Y = y;
			info.BlockDataName = blockDataName;
			info.HP = hp;
			info.IsRotten = isRotten;
			info.Connection = connection;
			info.ConnectionLayer = connectionLayer;
			return info;
		}
	}
}
