/*
 * Counts turn starts toward RespawnTurn and then respawns this block, optionally moving it to a
 * random normal block's cell by swapping. Nothing happens when RespawnTurn is 0 or when the block
 * is not at respawn time. On the respawn turn, m_movingBlocks holds this block and any swap
 * partner, and OnUpdateTurnStartPhase moves them each frame until all report done. Other turns
 * only update the waiting animation with the current count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	// 랜덤한 위치로 바뀐다.
	public class RespawnFunction : BlockFunctionDelegate 
	{
		public static float s_respawnMovingTime = 1.0f;

		private List<BlockController> m_movingBlocks = new List<BlockController>();
		private int m_respawnTime = 0;
		private bool m_isRespawning = false;
		private bool m_isFinished = false;

		public RespawnFunction ()
		{
	
		}
	
		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( blockController.GetBlockData().RespawnTurn == 0 )
				return;

			if ( !blockController.IsRespawnTime )
				return;
			
			if ( phase == GAME_PHASE.TURNSTART )
			{
				m_respawnTime++;
				// The test is strict greater-than, so with RespawnTurn 3 the counter goes 1, 2, 3
				// and the block respawns on the fourth eligible turn start.
				if ( m_respawnTime > blockController.GetBlockData().RespawnTurn )
				{
					m_respawnTime = 0;
					m_isRespawning = true;
					m_isFinished = false;

					m_movingBlocks.Clear();
					m_movingBlocks.Add( blockController );
				
					if ( blockController.GetBlockData().IsRespawnMove )
					{
						bool isGetPosition = false;
						int tryNumber = 0;
						// Up to eleven swaps are tried, and a swap that leaves a match is undone.
						// If all of them fail, this block still gets a move animation toward its
						// unchanged cell.
						while ( !isGetPosition )
						{
							BlockController ranBlock = XCSingleton<GameManager>.instance.GetRandomNormalBlocks();
							
							XCSingleton<GameManager>.instance.SwapBlock( blockController.CellIndex, ranBlock.CellIndex );
							if ( !XCSingleton<GameManager>.instance.IsExistsMatchedBlock(null))
							{
								m_movingBlocks.Add( ranBlock );
								ranBlock.InitMoveBlock( ranBlock.SelfTransform.position, XCSingleton<GameManager>.instance.GetBlockPosition( ranBlock.CellIndex.x, ranBlock.CellIndex.y, BLOCK_LAYER.MIDDLE ), s_respawnMovingTime);
								XCSingleton<GameManager>.instance.AddSelectedBlock( ranBlock );
								isGetPosition = true;
							}
							else
							{
								XCSingleton<GameManager>.instance.SwapBlock( blockController.CellIndex, ranBlock.CellIndex );
							}
							
							tryNumber++;
							if ( tryNumber > 10 )
								isGetPosition = true;
			
							if ( isGetPosition )
							{
								blockController.InitMoveBlock( blockController.SelfTransform.position, XCSingleton<GameManager>.instance.GetBlockPosition( blockController.CellIndex.x, blockController.CellIndex.y, BLOCK_LAYER.MIDDLE ), s_respawnMovingTime);
							}
						}
					}
					
					// RespawnBlock runs whether or not a move was set up.
					blockController.RespawnBlock();
					
					blockController.BlockAnimation.PlayRespawnWait( 0 );
				}
				else
				{
					blockController.BlockAnimation.PlayRespawnWait( m_respawnTime );
				}
			}
		}
		
		public override bool OnUpdateTurnStartPhase()
		{
			if ( !m_isRespawning )
				return true;
			
			if ( m_isFinished )
				return true;

			m_isFinished = true;
			for ( int i = 0 ; i < m_movingBlocks.Count ; ++i	)
			{
				if ( m_movingBlocks[i] == null )
					continue;

				if ( !m_movingBlocks[i].MoveBlock() )
				{
					m_isFinished = false;
				}
			}
			
			return m_isFinished;
		}
		
	}
}
