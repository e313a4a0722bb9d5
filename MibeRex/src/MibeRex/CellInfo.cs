/*
 * Describes one map cell: its grid position, neighbour links, respawn settings and terrain type,
 * with conversion to and from nested Hashtable/ArrayList form. The Hashtable constructor reads
 * keys "X", "Y", "nearCells", "isRespawnPoint", "isRespawnInOrder" and "respawnConditionInfo", and
 * GetHashtable writes those same keys back. Init forwards to each non-null respawn condition once
 * the cell is populated. Two small structs pair block data or a block controller with cell
 * indexes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MibeRex
{
    [Serializable]
    public class CellInfo
    {
        public int X;
        public int Y;
        public CellIndex2[] nearCells; //有效连接点
        public bool isRespawnPoint; //true还魂点
        public bool isRespawnInOrder; //true按顺序初始化 false随机乱序
        public List<RespawnConditionInfo> respawnConditionInfo = new List<RespawnConditionInfo>();
        public CELL_TERRAIN_TYPE cellTerrainType;

        public CellInfo()
        {

        }

        public CellInfo(System.Collections.Hashtable table)
        {
            X = ParseUtil.ConvertInt(table["X"], 0);
            Y = ParseUtil.ConvertInt(table["Y"], 0);

            // nearCells is filled only when the value is an ArrayList; otherwise it stays null.
            // Each element must be a Hashtable, and neighbour coordinates use lowercase "x"/"y",
            // unlike the cell's own "X"/"Y".
            if (table["nearCells"] is System.Collections.ArrayList)
            {
                List<CellIndex2> list = new List<CellIndex2>();
                foreach (System.Collections.Hashtable tb in (table["nearCells"] as System.Collections.ArrayList))
                {
                    // Missing or unparsable coordinates are given 0 as the ConvertInt default, so
                    // a neighbour like {"y":3} becomes (0,3).
                    int x = ParseUtil.ConvertInt(tb["x"], 0);
                    int y = ParseUtil.ConvertInt(tb["y"], 0);
                    list.Add(new CellIndex2(x, y));
                }
                nearCells = list.ToArray();
            }

            // Convert.ToBoolean(null) returns false, so an absent key leaves the cell not a
            // respawn point.
            isRespawnPoint = System.Convert.ToBoolean(table["isRespawnPoint"]);
            // When the key is absent, isRespawnInOrder keeps its default of false, meaning random
            // order.
            if (table["isRespawnInOrder"] != null)
                isRespawnInOrder = System.Convert.ToBoolean(table["isRespawnInOrder"]);
            respawnConditionInfo.Clear();
            if (table["respawnConditionInfo"] is System.Collections.ArrayList)
            {
                foreach (System.Collections.Hashtable tb in table["respawnConditionInfo"] as System.Collections.ArrayList)
                {
                    RespawnConditionInfo info = new RespawnConditionInfo();
                    // BlockDataInfo is assigned only when the entry has a "blockDataInfo" key;
                    // otherwise it keeps whatever RespawnConditionInfo starts with.
                    if (tb.ContainsKey("blockDataInfo"))
                        info.BlockDataInfo = new BlockDataInfo(tb["blockDataInfo"] as System.Collections.Hashtable);
                    info.RespawnProbability = ParseUtil.ConvertInt(tb["respawnProbability"], 0);
                    info.RespawnCount = ParseUtil.ConvertInt(tb["respawnCount"], 0);
                    // Stored as an int, so the enum round-trips through its numeric value,
                    // matching the (int) cast in GetHashtable.
                    info.Type = (RESPAWN_CONDITION)ParseUtil.ConvertInt(tb["type"], 0);
                    info.IntParam = ParseUtil.ConvertInt(tb["intParam"], 0);
                    info.StringParam = tb["stringParam"].ToString();
                    respawnConditionInfo.Add(info);
                }
            }
        }

        public void Init()
        {
            // Entries are initialised in list order; null slots are skipped rather than removed.
            for(int i=0;i < respawnConditionInfo.Count;i++)
            {
                if (respawnConditionInfo[i] == null)
                    continue;
                respawnConditionInfo[i].Init();
            }
        }

        public System.Collections.Hashtable GetHashtable()
        {
            System.Collections.Hashtable table = new System.Collections.Hashtable();

            table["X"] = X;
            table["Y"] = Y;

            System.Collections.ArrayList nearCellsList = new System.Collections.ArrayList();
            // Each neighbour is written as its own Hashtable with lowercase "x"/"y" keys, the
            // shape the constructor reads back.
            foreach (CellIndex2 near in nearCells)
            {
                System.Collections.Hashtable nearCell = new System.Collections.Hashtable();
                nearCell["x"] = near.x;
                nearCell["y"] = near.y;
                nearCellsList.Add(nearCell);
            }

            table["nearCells"] = nearCellsList;

            table["isRespawnPoint"] = isRespawnPoint;
            table["isRespawnInOrder"] = isRespawnInOrder;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (RespawnConditionInfo info in respawnConditionInfo)
            {
                System.Collections.Hashtable tb = new System.Collections.Hashtable();
                // The nested table comes from BlockDataInfo.GetHashtable and is parsed back by the
                // BlockDataInfo(Hashtable) constructor.
                tb["blockDataInfo"] = info.BlockDataInfo.GetHashtable();
                tb["respawnProbability"] = info.RespawnProbability;
                tb["respawnCount"] = info.RespawnCount;
                tb["type"] = (int)info.Type;
                tb["intParam"] = info.IntParam;
                tb["stringParam"] = info.StringParam;
                list.Add(tb);
            }
            table["respawnConditionInfo"] = list;
            return table;
        }
    }

    // 需要新生成的静态块方块结构
    public struct NewNormalBlockInfo
    {
        /// <summary>
        /// The block data to place when the block is created.
        /// </summary>
        public BlockData blockData;
        /// <summary>
        /// The grid cell the new block goes into.
        /// </summary>
        public CellIndex2 cellIndex;

        public NewNormalBlockInfo(BlockData bData, CellIndex2 idx)
        {
            blockData = bData;
            cellIndex = idx;
        }
    }

    // 记录交换缓存信息
    public struct SwapCacheInfo
    {
        public BlockController blockController;
        /// <summary>
        /// Cell the block is swapped out of.
        /// </summary>
        public CellIndex2 from;
        /// <summary>
        /// Cell the block is swapped into.
        /// </summary>
        public CellIndex2 to;

        public SwapCacheInfo(BlockController block, CellIndex2 f, CellIndex2 t)
        {
            blockController = block;
            from = f;
            to = t;
        }
    }
}
