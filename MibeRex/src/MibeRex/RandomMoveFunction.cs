/*
 * Periodically swaps this block with a random normal block, keeping only swaps that leave no
 * match, then animates the swap. The static s_currentTargetList holds cell indexes already taken
 * as targets, and any phase other than TURNSTART clears it. OnUpdateTurnStartPhase drives the jump
 * and the move each frame until both report done.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MibeRex
{
	// 일정 턴마다 자유롭게 이동한다.
	public class RandomMoveFunction : BlockFunctionDelegate 
	{
		public static float s_randomMovingTime = 1.0f;
		public static List<int> s_currentTargetList = new List<int>();

		private List<BlockController> m_movingBlocks = new List<BlockController>();
		private int m_moveCounter = 0;
		private bool m_isRandomMoving = false;
		private bool m_isFinished = false;

		public RandomMoveFunction ()
		{

		}

		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase != GAME_PHASE.TURNSTART  )
			{
				s_currentTargetList.Clear();
				return;
			}

			m_movingBlocks.Clear();
			m_isRandomMoving = false;
			m_isFinished = false;
			
			m_moveCounter++;
			// With RandomMoveTurn 2, the counter goes 1, 2, 3 and the block moves on the third
			// turn start, then the counter resets to 0.
			if ( m_moveCounter > blockController.GetBlockData().RandomMoveTurn )
			{
				m_moveCounter = 0;
				
				bool isGetPosition = false;
				int tryNumber = 0;
				// At most ten candidates are tried. Each candidate is marked selected in the game
				// manager before the target-list check, even if it is then rejected.
				while ( !isGetPosition )
				{
					tryNumber++;
					if ( tryNumber > 10 )
						break;
					
					BlockController ranBlock = XCSingleton<GameManager>.instance.GetRandomNormalBlocks();
					if ( ranBlock == null )
						break;

					XCSingleton<GameManager>.instance.AddSelectedBlock( ranBlock );

					if ( s_currentTargetList.Contains( ranBlock.CellIndex.Index))
						continue;

					// 교체해봤을 때, 조건에 맞지 않는다면 다시 원상복귀 시키고 다시 찾는다.
					XCSingleton<GameManager>.instance.SwapBlock( blockController.CellIndex, ranBlock.CellIndex );
					if ( !XCSingleton<GameManager>.instance.IsExistsMatchedBlock(null))
					{
						isGetPosition = true;
					}
					else
					{
						XCSingleton<GameManager>.instance.SwapBlock( blockController.CellIndex, ranBlock.CellIndex );
					}

					// 이 블록에 대한 움직임을 조건에 맞게 최초에 결정해놓는다.
					if ( isGetPosition )
					{
						s_currentTargetList.Add( ranBlock.CellIndex.Index );
						m_movingBlocks.Add( blockController );
						m_movingBlocks.Add( ranBlock );

						blockController.InitJumpBlock( ranBlock.CellIndex, blockController.CellIndex, s_randomMovingTime );
						ranBlock.InitMoveBlock( ranBlock.SelfTransform.position, XCSingleton<GameManager>.instance.GetBlockPosition( ranBlock.CellIndex.x, ranBlock.CellIndex.y, BLOCK_LAYER.MIDDLE ), s_randomMovingTime);
						m_isRandomMoving = true;
						m_isFinished = false;
						break;
					}
				}
			}

		}

		public override bool OnUpdateTurnStartPhase()
		{
			if ( !m_isRandomMoving )
				return true;
			
			if ( m_isFinished )
				return true;			
			m_isFinished = true;
			
			for ( int i = 0 ; i < m_movingBlocks.Count ; ++i	)
			{
				if ( m_movingBlocks[i] == null )
					continue;
				
				// Index 0 is always this block, which jumps; index 1 is its swap partner, which
				// moves.
				if ( i == 0 )
				{
					if ( !m_movingBlocks[i].JumpBlock() )
					{
						m_isFinished = false;
					}
				}
				else
				{
					if ( !m_movingBlocks[i].MoveBlock() )
					{
						m_isFinished = false;
					}
				}
			}
			
			return m_isFinished;
		}
	}
}
