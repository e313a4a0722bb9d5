/*
 * Runs a delayed area effect that either creates or removes blocks. After RangeEffectStartingDelay
 * turn starts, a start condition is checked at each turn start: a turn count, hits taken, or fewer
 * blocks of a named type than a threshold. StartRangeEffect arms the effect, and
 * OnUpdateTurnStartPhase waits RangeEffectStartingTimeDelay seconds of frame time before calling
 * DoRangeEffect. That makes or deletes blocks along the eight directions or at random normal
 * cells. Blocks created at random cells travel as pooled effect objects, and the phase is held
 * until OnCreateBlock has removed each one from m_jumpBlockList.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class RangeEffectFunction : BlockFunctionDelegate 
	{
		private int curStartingDelay = 0;
		private int curTurn = 0;
		private int curDamage = 0;

		private bool m_isStarted = false;
		private bool m_isDoRangeEffect = false;
		private float m_curStartingTimeDelay = 0f;

		private List<BlockEffectController> m_jumpBlockList = new List<BlockEffectController>();

		public RangeEffectFunction ()
		{

		}
	
		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				m_isStarted = false;
				m_isDoRangeEffect = false;
				m_curStartingTimeDelay = 0f;

				// With a delay of 2, the first two turn starts only count up, and the third checks
				// the condition.
				if ( curStartingDelay < blockController.GetBlockData().RangeEffectStartingDelay )
				{
					curStartingDelay++;
					return;
				}

				if ( blockController.GetBlockData().RangeEffectStartCondition == RANGE_EFFECT_START_CONDITION.WAIT_TURN)
				{
					curTurn++;
					// The test is strict greater-than, so with an IntParam of 3 the effect starts
					// on the fourth counted turn start.
					if ( curTurn > blockController.GetBlockData().RangeEffectIntParam)
					{
						curTurn = 0;
						StartRangeEffect();
					}
				}
				else if ( blockController.GetBlockData().RangeEffectStartCondition == RANGE_EFFECT_START_CONDITION.DAMAGED)
				{
					// curDamage counts hits, one per OnDamageToBlock call on this block, not the
					// damage amount, and it too must exceed IntParam.
					if ( curDamage > blockController.GetBlockData().RangeEffectIntParam)
					{
						curDamage = 0;
						StartRangeEffect();
					}
				}
				else if ( blockController.GetBlockData().RangeEffectStartCondition == RANGE_EFFECT_START_CONDITION.BLOCK_NUMBER)
				{
					List<BlockController> allBlockList = XCSingleton<GameManager>.instance.FindAllBlocksByBlockDataName( blockController.GetBlockData().RangeEffectStringParam );
					// A null list never triggers the effect; an empty list triggers it whenever
					// IntParam is above zero.
					if ( allBlockList != null && allBlockList.Count < blockController.GetBlockData().RangeEffectIntParam)
					{
						StartRangeEffect();
					}
				}
			}
		}

		/// <summary>
		/// Hits taken during the starting delay are ignored, so they never count toward the DAMAGED
		/// condition.
		/// </summary>
		public override void OnDamageToBlock( BlockController block, DamageToBlockInfo dmg )
		{
			if ( curStartingDelay < blockController.GetBlockData().RangeEffectStartingDelay )
				return;
		
			if ( block == blockController)
			{
				curDamage++;
			}
		}
		
		public void StartRangeEffect()
		{
			m_isStarted = true;
			m_isDoRangeEffect = false;
			m_curStartingTimeDelay = 0f;

			if ( blockController.GetBlockData().RangeEffectType == RANGE_EFFECT_TYPE.MAKE_BLOCK)
			{
				blockController.BlockAnimation.PlayCreateBlock();
			}
		}
		
		public void DoRangeEffect()
		{
			m_isDoRangeEffect = true;

			if ( blockController.GetBlockData().RangeEffectType == RANGE_EFFECT_TYPE.MAKE_BLOCK)
			{
				MakeBlocks();
			}
			else if ( blockController.GetBlockData().RangeEffectType == RANGE_EFFECT_TYPE.DELETE_BLOCK)
			{
				DeleteBlocks();
			}
		}

		
		#region Make Block
		public void MakeBlocks()
		{
			if ( blockController.GetBlockData().RangeEffectRangeType == RANGE_EFFECT_RANGE_TYPE.LINEAR_DIRECTION)
			{
				CellIndex2 myCell = blockController.CellIndex;

				// Each respawn entry's list position selects a direction in Quad8Direction,
				// clamped so entries past the last direction reuse it. IntParam caps the distance,
				// and a negative IntParam runs until an invalid tile is reached.
				List<RespawnConditionInfo>  respawnList = blockController.GetBlockData().RangeEffectRespawnCondition;
				for ( int i = 0 ; i < respawnList.Count ; i++ )
				{
					if ( respawnList[i] == null )
						continue;

					BlockData blockData = XCSingleton<ResourceManager>.instance.GetBlockData( respawnList[i].BlockDataInfo.BlockDataName );
					if ( blockData == null )
						continue;
					
					for ( int t = 0 ;  ; t++ )
					{
						// An IntParam of 2 fills the cells one and two steps away; an IntParam of
						// 0 fills none.
						if ( respawnList[i].IntParam >= 0 && respawnList[i].IntParam <= t )
							break;
					
						int direction = Mathf.Clamp( i, 0, GameManager.Quad8Direction.Length - 1 );
						
						CellIndex2 targetBlockIndex = myCell + GameManager.Quad8Direction[direction] * (t+1);
						if ( !XCSingleton<GameManager>.instance.IsValidTileXY( targetBlockIndex ) )
							break;
						
						if ( XCSingleton<GameManager>.instance.IsBlankTileXY( targetBlockIndex ))
							continue;
					
						// A block already in the new block's layer on the target cell is removed
						// first; blank tiles above are skipped without ending the ray.
						BlockController prevBlock = XCSingleton<GameManager>.instance.GetBlockByXY(targetBlockIndex.x, targetBlockIndex.y, blockData.BlockLayer);
						if ( prevBlock != null )
						{
							prevBlock.RemoveBlock(false);
						}
					
						XCSingleton<GameManager>.instance.CreateBlock( blockData, targetBlockIndex, respawnList[i].BlockDataInfo );
					}
				}
			}
			else if ( blockController.GetBlockData().RangeEffectRangeType == RANGE_EFFECT_RANGE_TYPE.RANDOM_POSITION)
			{
				// Each of the RangeEffectRandomSelectNumber picks draws a respawn entry by weight,
				// then tries up to 20 random normal blocks. Each tried block is removed from the
				// pool whether it is used or not.
				List<BlockController> normalBlocks = XCSingleton<GameManager>.instance.FindAllNormalBlocks();

				for ( int i = 0 ; i < blockController.GetBlockData().RangeEffectRandomSelectNumber ; i++)
				{
					if ( normalBlocks.Count <= 0 )
						break;

					bool isOK = false;
					RespawnConditionInfo newBlockDataInfo = GetRandomRespawnConditionInfo();
					BlockData blockData = XCSingleton<ResourceManager>.instance.GetBlockData( newBlockDataInfo.BlockDataInfo.BlockDataName );

					int retry = 0;
					CellIndex2 cell = new CellIndex2();
					while ( retry < 20 && normalBlocks.Count > 0)
					{
						retry++;
						
						int ranValue = Random.Range(0, normalBlocks.Count );
						BlockController ranBlock = normalBlocks[ranValue];
						cell = ranBlock.CellIndex;
						normalBlocks.RemoveAt(ranValue);

						// A block already selected is skipped. Every other block tried is marked
						// selected before the type test, even if that test then rejects it.
						if ( XCSingleton<GameManager>.instance.IsSelectedBlock( ranBlock ))
							continue;

						XCSingleton<GameManager>.instance.AddSelectedBlock( ranBlock );
						

						// A cell is accepted only when IsBlockTypeMatched is false for this
						// block's BlockType at that position.
						if ( !XCSingleton<GameManager>.instance.IsBlockTypeMatched( 
							ranBlock.XPos, 
							ranBlock.YPos, 
							blockController.BlockType ))
						{
							isOK = true;
							break;
						}
					}
					
					// A Null entry, or no accepted cell after the retries, skips this pick.
					if ( !newBlockDataInfo.IsNull && isOK )
					{
						BlockEffectController blockEffectController = XCSingleton<XCObjectPool>.instance.CreateObject( 
							"RangeEffect_CreateBlock", string.Empty).GetComponent<BlockEffectController>();

						
						// The effect carries the new block's data and info to the chosen middle
						// block and calls back OnCreateBlock.
						blockEffectController.Init(
							blockController, 
							XCSingleton<GameManager>.instance.GetBlockByXY( cell.x, cell.y, BLOCK_LAYER.MIDDLE),
							blockData, newBlockDataInfo.BlockDataInfo, 
							OnCreateBlock );
						
						XCSingleton<SoundManager>.instance.PlaySoundClip( blockData.BlockMovingSoundName, string.Empty, false );

						// Tracking the effect here keeps OnUpdateTurnStartPhase returning false
						// until OnCreateBlock removes it.
						m_jumpBlockList.Add( blockEffectController );
					}
				}
			}
		}
	
		private void OnCreateBlock( BlockEffectController blockEffectController )
		{
			// The effect leaves the list first, so the phase can still end when the checks below
			// abandon the creation.
			m_jumpBlockList.Remove( blockEffectController );
		
			if ( blockEffectController.endBlockController == null)
				return;
		
			// The target is replaced only if it still exists, is normal and is active; otherwise
			// nothing is created.
			if ( !blockEffectController.endBlockController.GetBlockData().IsNormalBlock )
			{
				return;
			}

			if ( !blockEffectController.endBlockController.isActiveAndEnabled ) // 이 프레임에 중복으로 파괴되었을 수도 있으니.
			{
				return;
			}
			
			CellIndex2 startCell = blockEffectController.endBlockController.CellIndex;
			blockEffectController.endBlockController.RemoveBlockWithExplosion( true );
			
			XCSingleton<GameManager>.instance.CreateBlock( blockEffectController.blockDataParam, startCell, blockEffectController.blockDataInfo );
		}
		#endregion
		#region FrameUpdate
		public override bool OnUpdateTurnStartPhase()
		{
			if ( !m_isStarted )
				return true;
			
			// Until the time delay elapses, this returns false. The frame that reaches the delay
			// runs DoRangeEffect and still returns false, and later frames wait for
			// m_jumpBlockList to empty.
			if ( !m_isDoRangeEffect )
			{
				m_curStartingTimeDelay += Time.deltaTime;
				if ( m_curStartingTimeDelay < blockController.GetBlockData().RangeEffectStartingTimeDelay )
					return false;

				DoRangeEffect();
				return false;
			}
			else
			{
				if ( m_jumpBlockList.Count > 0)
					return false;
			}
			
			return true;
		}
		#endregion

		#region RespawnCondition
		public RespawnConditionInfo GetRandomRespawnConditionInfo( )
		{
			// With probabilities 1 and 3, totalSum is 4 and ranV falls in 0..3; a 0 selects the
			// first entry and 1..3 the second. A zero total makes Random.Range return 0, no entry
			// matches, and Null is returned.
			int totalSum = 0;
			for ( int i = 0 ; i < blockController.GetBlockData().RangeEffectRespawnCondition.Count ; i++)
			{
				totalSum += blockController.GetBlockData().RangeEffectRespawnCondition[i].RespawnProbability;
			}
			
			int sum = 0;
			int ranV = Random.Range( 0, totalSum );
			for ( int i = 0 ; i < blockController.GetBlockData().RangeEffectRespawnCondition.Count ; i++)
			{
				sum += blockController.GetBlockData().RangeEffectRespawnCondition[i].RespawnProbability;
				if( ranV < sum )
				{
					return blockController.GetBlockData().RangeEffectRespawnCondition[i];
				}
			}
			
			return RespawnConditionInfo.Null;
		}
		#endregion
	
		#region Delete Block
		public void DeleteBlocks()
		{
			if ( blockController.GetBlockData().RangeEffectRangeType == RANGE_EFFECT_RANGE_TYPE.LINEAR_DIRECTION)
			{
				CellIndex2 myCell = blockController.CellIndex;
				// Linear deletion also removes the middle block on this block's own cell when it
				// is a different block.
				BlockController middleBlock = XCSingleton<GameManager>.instance.GetBlockByXY(myCell.x, myCell.y, BLOCK_LAYER.MIDDLE );
				if ( middleBlock != null && middleBlock != blockController )
					middleBlock.RemoveBlock( false );
				
				List<RespawnConditionInfo>  respawnList = blockController.GetBlockData().RangeEffectRespawnCondition;
				for ( int index = 0 ; index < respawnList.Count ; index++ )
				{
					if ( respawnList[index] == null )
						continue;
					
					for ( int i = 0 ;  ; i++ )
					{
						if ( respawnList[index].IntParam >= 0 && respawnList[index].IntParam <= i )
							break;
						
						int direction = Mathf.Clamp( index, 0, GameManager.Quad8Direction.Length - 1 );
						
						CellIndex2 targetBlockIndex = myCell + GameManager.Quad8Direction[direction] * (i+1);
						if ( !XCSingleton<GameManager>.instance.IsValidTileXY( targetBlockIndex ) )
							break;
						
						if ( XCSingleton<GameManager>.instance.IsBlankTileXY( targetBlockIndex ))
							continue;
						
						// Deletion always targets the middle layer. Each block hit is marked
						// selected, and one that is already selected is left in place.
						BlockController prevBlock = XCSingleton<GameManager>.instance.GetBlockByXY(targetBlockIndex.x, targetBlockIndex.y, BLOCK_LAYER.MIDDLE);
						
						if ( XCSingleton<GameManager>.instance.IsSelectedBlock( prevBlock ))
							continue;

						XCSingleton<GameManager>.instance.AddSelectedBlock( prevBlock );
						if ( prevBlock !=null )
						{
							prevBlock.RemoveBlock(false);
						}
					}
				}
			}
			else if ( blockController.GetBlockData().RangeEffectRangeType == RANGE_EFFECT_RANGE_TYPE.RANDOM_POSITION)
			{
				// 무작위로 선택합니다.
				List<BlockController> normalBlocks = XCSingleton<GameManager>.instance.FindAllNormalBlocks();
				// Random deletion removes up to RangeEffectRandomSelectNumber distinct normal
				// blocks, with no type test and no selection check.
				for ( int i = 0 ; i < blockController.GetBlockData().RangeEffectRandomSelectNumber ; i++)
				{
					if ( normalBlocks.Count <= 0 )
						break;

					int ranValue = Random.Range(0, normalBlocks.Count );
					normalBlocks[ranValue].RemoveBlock(false);
					normalBlocks.RemoveAt( ranValue ); 
				}
			}
			
		}
		#endregion
	}
}
