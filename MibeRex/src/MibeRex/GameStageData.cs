/*
 * Describes one puzzle stage and converts it to and from nested Hashtable and ArrayList
 * structures. The StageData Hashtable constructor walks the table and builds each nested cell,
 * condition and hidden-block entry through that type's own Hashtable constructor. GetHashtable
 * writes the keys back by calling each entry's serializer. Block placements are held in five
 * per-layer lists and looked up by layer and grid coordinates. The respawnable block types can
 * also be read and written as a bit mask with one bit per BLOCK_TYPE value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MibeRex
{
	[System.Serializable]
	public class HiddenBlockInfo
	{
		public string blockDataName = null;
		public int prob = 0;
		public int startRespawnNumber = 0;
		public BlockDataInfo blockDataInfo = new BlockDataInfo();

		/// <summary>
		/// Leaves startRespawnNumber at 0 and blockDataInfo as the fresh default instance from the
		/// field initialiser.
		/// </summary>
		public HiddenBlockInfo(string b, int p)
		{
			this.blockDataName = b;
			this.prob = p;
		}

		/// <summary>
		/// A missing prob or startRespawnNumber key reads as 0, because Convert.ToInt32 of a null
		/// object returns 0. The BlockDataInfo is built from this same table that is passed in.
		/// </summary>
		public HiddenBlockInfo(Hashtable table)
		{
			this.blockDataName = table["blockDataName"] as string;
			this.blockDataInfo = new BlockDataInfo(table);
			this.prob = System.Convert.ToInt32(table["prob"]);
			this.startRespawnNumber = System.Convert.ToInt32(table["startRespawnNumber"]);
		}

		/// <summary>
		/// Writes blockDataInfo as its own nested table, alongside the three plain values.
		/// </summary>
		public Hashtable GetHashtbale()
		{
			Hashtable hash = new Hashtable();
			hash["blockDataName"] = this.blockDataName;
			hash["blockDataInfo"] = this.blockDataInfo.GetHashtable();
			hash["prob"] = this.prob;
			hash["startRespawnNumber"] = this.startRespawnNumber;
			return hash;
		}
	}

	[System.Serializable]
	public class GameClearConditionInfo
	{
		public GAME_CLEAR_CONDITION gameClearCondition;
		public string param = null;

		public GameClearConditionInfo()
		{

		}

		public GameClearConditionInfo(Hashtable conditionTable)
		{
			// The enum is stored as its integer value, so reordering GAME_CLEAR_CONDITION members
			// would change the meaning of saved data. A missing key gives the member whose value
			// is 0.
			this.gameClearCondition = (GAME_CLEAR_CONDITION)(System.Convert.ToInt32(conditionTable["gameClearCondition"]));
			this.param = conditionTable["param"] as string;
		}

		/// <summary>
		/// A null param yields an empty array, but an empty string yields one empty element,
		/// because Split always returns at least one item.
		/// </summary>
		public string[] GetParamArray()
		{
			if (this.param == null)
			{
				return new string[]{};
			}

			return this.param.Split(new char[]{','});
		}

		/// <summary>
		/// Example: param "3,RED" gives "3" for index 0, "RED" for index 1 and an empty string for
		/// index 2.
		/// </summary>
		public string GetParam(int index)
		{
			string[] paramArray = GetParamArray();

			if (paramArray.Length > index)
			{
				return paramArray[index];
			}

			return string.Empty;
		}

		public Hashtable GetHashtbale()
		{
			Hashtable hash = new Hashtable();
			hash["gameClearCondition"] = (int)this.gameClearCondition;
			hash["param"] = this.param;
			return hash;
		}
	}

	[System.Serializable]
	public class GameOverConditionInfo
	{
		public GAME_OVER_CONDITION gameOverCondition;
		public string param = null;

		public GameOverConditionInfo()
		{

		}

		/// <summary>
		/// Mirrors GameClearConditionInfo, but reads its enum from the gameOverCondition key.
		/// </summary>
		public GameOverConditionInfo(Hashtable conditionTable)
		{
			this.gameOverCondition = (GAME_OVER_CONDITION)(System.Convert.ToInt32(conditionTable["gameOverCondition"]));
			this.param = conditionTable["param"] as string;
		}

		public string[] GetParamArray()
		{
			if (this.param == null)
			{
				return new string[]{};
			}
			
			return this.param.Split(new char[]{','});
		}
		
		public string GetParam(int index)
		{
			string[] paramArray = GetParamArray();
			
			if (paramArray.Length > index)
			{
				return paramArray[index];
			}
			
			return string.Empty;
		}

		public Hashtable GetHashtbale()
		{
			Hashtable hash = new Hashtable();
			hash["gameOverCondition"] = (int)this.gameOverCondition;
			hash["param"] = this.param;
			return hash;
		}
	}

	[System.Serializable]
	public class StageData
	{
		public string StageName = "NewStageData";

		public int MaxTurn = 15;

		public List<ObjectiveInfo> ObjectiveInfos = new List<ObjectiveInfo>();

		public Sprite TempBackgroundImage;
		public static string BackgroundImagePath = "MibeRex/BackgroundImage/";
		public string BackgroundImageName = string.Empty;

		public float CameraSize = 5.6f;
		public float MaxBlockSizeX = 55.0f;
		public float MaxBlockSizeY = 55.0f;

		public int MaxWidthIdx = 8;
		public int MaxHeightIdx = 8;
		
		public List<CellInfo> CellDirectionInfos = new List<CellInfo>();

		public List<GameClearConditionInfo> GameClearConditionInfos = new List<GameClearConditionInfo>();
		public List<GameOverConditionInfo> GameOverConditionInfos = new List<GameOverConditionInfo>();

		public List<MibeRex.BLOCK_TYPE> RespawnBlockTypes = new List<BLOCK_TYPE>();
		public List<MibeRex.HiddenBlockInfo> HiddenBlockInfoes = new List<HiddenBlockInfo>();

		public int HiddenBlockMaxProb = 0;

		public int BombMinTurnNumber = 10;
		public int BombMaxTurnNumber = 15;

		public List<BlockDataInfo> DeeperBottom = new List<BlockDataInfo>();
		public List<BlockDataInfo> Bottom = new List<BlockDataInfo>();
		public List<BlockDataInfo> Middle = new List<BlockDataInfo>();
		public List<BlockDataInfo> Upper = new List<BlockDataInfo>();
		public List<BlockDataInfo> UpperUpper = new List<BlockDataInfo>();

		public StageData()
		{
			
		}

		/// <summary>
		/// Keys read through Convert fall to 0 when absent, not to the field defaults. For example,
		/// a table without MaxBlockSizeX sets it to 0 rather than 55. A list key that is absent or
		/// not an ArrayList leaves its list empty. Each list element must be a Hashtable, or a
		/// string for RespawnBlockTypes, or the foreach cast throws.
		/// </summary>
		public StageData(Hashtable stageTable)
		{
			this.StageName = stageTable["StageName"] as string;

			// Only a string value replaces the empty default, so a null or non-string entry keeps
			// string.Empty.
			if (stageTable["BackgroundImageName"] is string)
			{
				this.BackgroundImageName = stageTable["BackgroundImageName"] as string;
			}

			// CameraSize is read when it was stored as a string or a number. Otherwise the
			// default 5.6 is kept.
			if (stageTable["CameraSize"] is IConvertible)
			{
				this.CameraSize = System.Convert.ToSingle(stageTable["CameraSize"]);
			}

			this.MaxBlockSizeX = System.Convert.ToSingle(stageTable["MaxBlockSizeX"]);
			this.MaxBlockSizeY = System.Convert.ToSingle(stageTable["MaxBlockSizeY"]);

			this.MaxWidthIdx = ParseUtil.ConvertInt(stageTable["MaxWidthIdx"], 0);
			this.MaxHeightIdx = ParseUtil.ConvertInt(stageTable["MaxHeightIdx"], 0);

			if (stageTable["CellDirectionInfos"] is ArrayList)
			{
				foreach (Hashtable info in stageTable["CellDirectionInfos"] as ArrayList)
				{
					this.CellDirectionInfos.Add(new CellInfo(info));
				}
			}

			if (stageTable["GameClearConditionInfos"] is ArrayList)
			{
				foreach (Hashtable condition in stageTable["GameClearConditionInfos"] as ArrayList)
				{
					this.GameClearConditionInfos.Add(new GameClearConditionInfo(condition));
				}
			}

			if (stageTable["GameOverConditionInfos"] is ArrayList)
			{
				foreach (Hashtable condition in stageTable["GameOverConditionInfos"] as ArrayList)
				{
					this.GameOverConditionInfos.Add(new GameOverConditionInfo(condition));
				}
			}

			if (stageTable["RespawnBlockTypes"] is ArrayList)
			{
				// Each name must match a BLOCK_TYPE member name. An unknown name makes Enum.Parse
				// throw, which aborts the whole load.
				foreach (string str in stageTable["RespawnBlockTypes"] as ArrayList)
				{		                                     
					this.RespawnBlockTypes.Add((BLOCK_TYPE)((int)System.Enum.Parse(typeof(BLOCK_TYPE), str)));
				}

				// 생성 가능한 블록이 하나도 없으면 기본 상태로 생성
				if (this.RespawnBlockTypes.Count == 0)
				{
					// Fills every value from 0 up to, but not including, BLOCK_TYPE_MAX. This runs
					// only when the key was present as an empty list, not when it was missing.
					for (int i = 0; i < (int)BLOCK_TYPE.BLOCK_TYPE_MAX; ++i)
					{
						this.RespawnBlockTypes.Add((BLOCK_TYPE)i);
					}
				}
			}

			if (stageTable["HiddenBlockInfoes"] is ArrayList)
			{
				foreach (Hashtable info in stageTable["HiddenBlockInfoes"] as ArrayList)
				{
					this.HiddenBlockInfoes.Add(new HiddenBlockInfo(info));
				}
			}

			this.HiddenBlockMaxProb = System.Convert.ToInt32(stageTable["HiddenBlockMaxProb"]);

			// Missing values become 0 here, not the 10 and 15 defaults.
			this.BombMinTurnNumber = System.Convert.ToInt32(stageTable["BombMinTurnNumber"]);
			this.BombMaxTurnNumber = System.Convert.ToInt32(stageTable["BombMaxTurnNumber"]);

			// AddBlockList skips a layer whose key is missing or not an ArrayList, leaving that
			// layer empty.
			AddBlockList(stageTable["DeeperBottom"] as ArrayList, this.DeeperBottom);
			AddBlockList(stageTable["Bottom"] as ArrayList, this.Bottom);
			AddBlockList(stageTable["Middle"] as ArrayList, this.Middle);
			AddBlockList(stageTable["Upper"] as ArrayList, this.Upper);
			AddBlockList(stageTable["UpperUpper"] as ArrayList, this.UpperUpper);
		}

		/// <summary>
		/// Appends to blockList instead of replacing it, so any entries already in the list are
		/// kept.
		/// </summary>
		void AddBlockList(ArrayList arrayList, List<BlockDataInfo> blockList)
		{
			if (arrayList == null)
			{
				return;
			}

			foreach (Hashtable info in arrayList)
			{
				blockList.Add(new BlockDataInfo(info));
			}
		}

		/// <summary>
		/// Writes every key the Hashtable constructor reads. Conditions are stored as integer codes
		/// and respawn types as enum names.
		/// </summary>
		public Hashtable GetHashtable()
		{
			Hashtable hash = new Hashtable();
			hash["StageName"] = this.StageName;
			// Floats are stored as float objects.
			hash["CameraSize"] = this.CameraSize;
			hash["BackgroundImageName"] = this.BackgroundImageName;
			hash["MaxBlockSizeX"] = this.MaxBlockSizeX;
			hash["MaxBlockSizeY"] = this.MaxBlockSizeY;
			hash["MaxWidthIdx"] = this.MaxWidthIdx;
			hash["MaxHeightIdx"] = this.MaxHeightIdx;

			ArrayList cellDirectionInfos = new ArrayList();
			foreach (CellInfo info in this.CellDirectionInfos)
			{
				cellDirectionInfos.Add(info.GetHashtable());
			}
			hash["CellDirectionInfos"] = cellDirectionInfos;

			ArrayList gameClearConditionInfos = new ArrayList();
			foreach (GameClearConditionInfo info in this.GameClearConditionInfos)
			{
				gameClearConditionInfos.Add(info.GetHashtbale());
			}
			hash["GameClearConditionInfos"] = gameClearConditionInfos;

			ArrayList gameOverConditionInfos = new ArrayList();
			foreach (GameOverConditionInfo info in this.GameOverConditionInfos)
			{
				gameOverConditionInfos.Add(info.GetHashtbale());
			}
			hash["GameOverConditionInfos"] = gameOverConditionInfos;

			ArrayList respawnBlockTypes = new ArrayList();
			foreach (BLOCK_TYPE blockType in this.RespawnBlockTypes)
			{
				// Names rather than numbers are stored, so this list survives a reordering of
				// BLOCK_TYPE but not a renaming of its members.
				respawnBlockTypes.Add(blockType.ToString());
			}
			hash["RespawnBlockTypes"] = respawnBlockTypes;
				
			ArrayList hiddenBlockInfoes = new ArrayList();
			foreach (HiddenBlockInfo info in this.HiddenBlockInfoes)
			{
				hiddenBlockInfoes.Add(info.GetHashtbale());
			}
			hash["HiddenBlockInfoes"] = hiddenBlockInfoes;

			hash["HiddenBlockMaxProb"] = this.HiddenBlockMaxProb;

			hash["BombMinTurnNumber"] = this.BombMinTurnNumber;
			hash["BombMaxTurnNumber"] = this.BombMaxTurnNumber;

			hash["DeeperBottom"] = GetBlockArrayList(this.DeeperBottom);
			hash["Bottom"] = GetBlockArrayList(this.Bottom);
			hash["Middle"] = GetBlockArrayList(this.Middle);
			hash["Upper"] = GetBlockArrayList(this.Upper);
			hash["UpperUpper"] = GetBlockArrayList(this.UpperUpper);

			return hash;
		}

		ArrayList GetBlockArrayList(List<BlockDataInfo> blockList)
		{
			ArrayList arrayList = new ArrayList();
			foreach (BlockDataInfo info in blockList)
			{
				arrayList.Add(info.GetHashtable());
			}
			return arrayList;
		}

		/// <summary>
		/// With the default 8 by 8 grid this is 64.
		/// </summary>
		public int MaxIdxNumber
		{
			get
			{
				return this.MaxWidthIdx * this.MaxHeightIdx;
			}
		}

		/// <summary>
		/// Example: types 0 and 3 give 1 + 8 = 9. The &amp; 31 keeps the shift count inside an
		/// int's 32 bits.
		/// </summary>
		public int GetRespawnBlockTypesMaskField()
		{
			int mask = 0;
			foreach (BLOCK_TYPE blockType in this.RespawnBlockTypes)
			{
				// enum값을 bit위치로 표현. (id-0 == 1, id-1 == 2, id-2 == 4, ...)
				mask += 1 << ((int)blockType & 31);
			}
			return mask;
		}

		/// <summary>
		/// Rebuilds the list from scratch in ascending enum order, and ignores bits at or above
		/// BLOCK_TYPE_MAX. Example: mask 9 yields types 0 and 3, which is the inverse of
		/// GetRespawnBlockTypesMaskField.
		/// </summary>
		public void SetRespawnBlockTypesMaskField(int mask)
		{
			this.RespawnBlockTypes.Clear();

			for (int i=0; i<(int)BLOCK_TYPE.BLOCK_TYPE_MAX; ++i)
			{
				if ((mask & (1 << i)) != 0)
				{
					this.RespawnBlockTypes.Add((BLOCK_TYPE)i);
				}
			}
		}

		/// <summary>
		/// Returns the stage's own list object, so edits by the caller change this stage. Any layer
		/// not listed gives null.
		/// </summary>
		public List<BlockDataInfo> GetBlockDataInfosByLayer(BLOCK_LAYER layer)
		{
			if (layer == BLOCK_LAYER.DEEP_BOTTOM)
			{
				return DeeperBottom;
			}
			else if (layer == BLOCK_LAYER.BOTTOM)
			{
				return Bottom;
			}
			else if (layer == BLOCK_LAYER.MIDDLE)
			{
				return Middle;
			}
			else if (layer == BLOCK_LAYER.UPPER)
			{
				return Upper;
			}
			else if (layer == BLOCK_LAYER.UPPER_UPPER)
			{
				return UpperUpper;
			}

			return null;
		}

		/// <summary>
		/// Unlike GetBlockDataInfosByLayer, an unrecognised layer falls back to the Middle list
		/// instead of returning null.
		/// </summary>
		public BlockDataInfo GetBlockDataInfo(BLOCK_LAYER layer, int x, int y)
		{
			if (layer == BLOCK_LAYER.DEEP_BOTTOM)
			{
				return GetDeeperBottom(x, y);
			}
			else if (layer == BLOCK_LAYER.BOTTOM)
			{
				return GetBottom(x, y);
			}
			else if (layer == BLOCK_LAYER.MIDDLE)
			{
				return GetMiddle(x, y);
			}
			else if (layer == BLOCK_LAYER.UPPER)
			{
				return GetUpper(x, y);
			}
			else if (layer == BLOCK_LAYER.UPPER_UPPER)
			{
				return GetUpperUpper(x, y);
			}

			// default
			return GetMiddle(x, y);
		}

		public BlockDataInfo GetDeeperBottom(int x, int y)
		{
			return FindBlockData(DeeperBottom, x, y);
		}

		public BlockDataInfo GetBottom(int x, int y)
		{
			return FindBlockData(Bottom, x, y);
		}

		public BlockDataInfo GetMiddle(int x, int y)
		{
			return FindBlockData(Middle, x, y);
		}

		public BlockDataInfo GetUpper(int x, int y)
		{
			return FindBlockData(Upper, x, y);
		}

		public BlockDataInfo GetUpperUpper(int x, int y)
		{
			return FindBlockData(UpperUpper, x, y);
		}

		/// <summary>
		/// A linear scan that returns the first entry at (x, y), so when two entries share a cell
		/// the later one is never found. Returns null when nothing matches.
		/// </summary>
		BlockDataInfo FindBlockData(List<BlockDataInfo> array, int x, int y)
		{
			if (array == null)
			{
				return null;
			}

			for (int i=0; i<array.Count; ++i)
			{
				if ((array[i].X == x) && (array[i].Y == y))
				{
					return array[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same first-match linear search over the cell list, and returns null when no
		/// cell is at (x, y).
		/// </summary>
		public CellInfo GetCellInfo(int x, int y)
		{
			for (int i=0; i<CellDirectionInfos.Count; ++i)
			{
				if ((CellDirectionInfos[i].X == x) && (CellDirectionInfos[i].Y == y))
				{
					return CellDirectionInfos[i];
				}
			}

			return null;
		}

		/// <summary>
		/// The result carries only the field initialiser values, such as 15 turns and an 8 by 8
		/// grid with empty lists.
		/// </summary>
		public static StageData CreateBlankStageData()
		{
			return new StageData();
		}
	}
}
