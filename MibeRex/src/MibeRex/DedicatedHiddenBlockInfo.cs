/*
 * Serializable pairing of a block data name with its respawn probability value, plus a block data
 * info created empty.
 */
namespace MibeRex
{
	using UnityEngine;
	
	[System.Serializable]
	public class DedicatedHiddenBlockInfo
	{
		public string blockDataName;	
		public int respawnProb;
		public BlockDataInfo blockDataInfo = new BlockDataInfo();
		
		public DedicatedHiddenBlockInfo(string name, int prob)
		{
			blockDataName = name;	
			respawnProb = prob;
		}
	}
}
