/*
 * Describes one block respawn rule, with a use counter checked against an optional cap, and a
 * sentinel "null" instance marked by RespawnProbability -1.
 */
using UnityEngine;
using MibeRex;
using System;

namespace MibeRex
{
	[Serializable]
	public class RespawnConditionInfo
	{
		public int CurrentRespawnCount;
		public BlockDataInfo BlockDataInfo = new BlockDataInfo();
		public RESPAWN_CONDITION Type;
		public int RespawnProbability = 10;
		public int RespawnCount = -1;
		public int IntParam;
		public string StringParam = string.Empty;
		/// <summary>
		/// 리스폰 가능 횟수가 남았는지
		/// </summary>
		public bool IsValidRespawnCount
		{
			get
			{
				// A negative RespawnCount means unlimited. Otherwise, for example, RespawnCount 3
				// allows respawns while CurrentRespawnCount is 0 to 2.
				if(RespawnCount < 0)
				{
					return true;
				}
				if(CurrentRespawnCount < RespawnCount)
				{
					return true;
				}
				return false;
			}
		}
		public void Init()
		{
			CurrentRespawnCount = 0;
		}

		public static RespawnConditionInfo Null
		{
			get
			{
				// Each read creates a new instance, so test with IsNull rather than by reference.
				return new RespawnConditionInfo (){ RespawnProbability = -1 };
			}
		}
		public bool IsNull
		{
			get
			{
				if(RespawnProbability == -1)
				{
					return true;
				}
				return false;
			}
		}
	}
}
