/*
 * Tracks a block waiting to respawn: Turn copies the data's RespawnReserveTurn, and CurTurn counts
 * up from 0 with each AddCurrentTurn call.
 */
using UnityEngine;
using MibeRex;

namespace MibeRex
{
	public class BlockRespawnReservation
	{
		public BlockData BlockData;
		public int Turn;
        public int CurTurn;
		public BlockRespawnReservation(BlockData blockData)
		{
			BlockData = blockData;
			Turn = blockData.RespawnReserveTurn;
            CurTurn = 0;
		}

        public void AddCurrentTurn()
        {
            CurTurn++;
        }
	}
}
