using System;
using System.Collections.Generic;

namespace MibeRex
{
	/// <summary>
	/// What a block respawns in one neighbouring cell (entry j of BlockData.RespawnNewBlockInfos
	/// goes with GameManager.Quad8Direction[j]).
	/// </summary>
	[Serializable]
	public class RespawnNewBlockInfo
	{
		public List<RespawnConditionInfo> RespawnConditionInfos = new List<RespawnConditionInfo>();
	}
}
