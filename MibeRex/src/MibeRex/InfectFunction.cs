/*
 * Spreads blocks of this type onto neighbouring cells and can heal damaged blocks of the same
 * type. The static infectionFlag list holds the data names that have already acted. The first
 * instance of a name to see TURNSTART adds the name and runs InfectBlock, and later instances of
 * that name skip. OnEndPhase of TURNSTART clears the list. OnDamageToBlock also adds the name, so
 * a type damaged after the clear skips its next turn-start spread.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class InfectFunction : BlockFunctionDelegate 
	{
		public InfectFunction ()
		{
		}
	
	
		/// <summary>
		/// This list is shared by all instances and keyed by BlockDataName, so every block of one
		/// type acts as a single group.
		/// </summary>
		public static List<string> infectionFlag = new List<string>();
	
		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				if(XCSingleton<GameManager>.instance.IsFirstTurn)
					return;

				if( infectionFlag.Exists( delegate(string x){ return x == blockController.GetBlockData().BlockDataName; }) == false)
				{
					infectionFlag.Add(blockController.GetBlockData().BlockDataName);
					InfectBlock();
				}

			}
		}

		public override void OnEndPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				if( infectionFlag.Count > 0 )
					infectionFlag.Clear();
			}
		}
		public override void OnDamageToBlock( BlockController block, DamageToBlockInfo dmg )
		{
			if ( block != blockController )
				return;
			if( infectionFlag.Exists( delegate(string x){ return x == blockController.GetBlockData().BlockDataName; }) == false)
			{
				infectionFlag.Add(blockController.GetBlockData().BlockDataName);
			}
		}

		public void InfectBlock()
		{
			List<BlockController> allInfectBlocks = XCSingleton<GameManager>.instance.FindAllBlocksByBlockDataName(blockController.GetBlockData().BlockDataName);
			List<CellIndex2> allNearCells = new List<CellIndex2>();
			if(allInfectBlocks.Count == 0)
				return;
			
			// Candidates are gathered from the neighbours of every block of this type. A cell that
			// borders two such blocks is added twice, which raises its chance of being drawn.
			for(int i=0;i<allInfectBlocks.Count; i++)
			{
				if(allInfectBlocks[i] == null)
					continue;

				CellIndex2[] curNearCells = XCSingleton<GameManager>.instance.GetNearCellArray(allInfectBlocks[i].CellIndex);
				for(int j=0;j<curNearCells.Length; j++)
				{
					CellIndex2 checkedCellIndex = allInfectBlocks[i].CellIndex + curNearCells[j];
					
					// A type that lives outside the middle layer can only spread where a normal
					// middle block sits underneath.
					if(blockController.GetBlockData().BlockLayer != BLOCK_LAYER.MIDDLE)
					{
						BlockController middleBlock = XCSingleton<GameManager>.instance.GetBlockByXY(checkedCellIndex.x, checkedCellIndex.y, BLOCK_LAYER.MIDDLE);
						if(middleBlock == null)
							continue;
						if(!middleBlock.IsNormalBlock)
							continue;
					}
					
					BlockController checkBlock = XCSingleton<GameManager>.instance.GetBlockByXY(checkedCellIndex.x, checkedCellIndex.y, blockController.GetBlockData().BlockLayer);
					// 주변에 블록이 없으면,
					if(checkBlock == null)
					{
						// 블록이 들어갈 수 있는 타일이라면,
						if(XCSingleton<GameManager>.instance.IsValidTileXY( checkedCellIndex) && !XCSingleton<GameManager>.instance.IsBlankTileXY(checkedCellIndex))
						{
							allNearCells.Add( checkedCellIndex );
						}
					}
					else
					{
						// An occupied cell qualifies only when it is not a blank tile, holds a
						// block of a different type, and that block is normal.
						if(XCSingleton<GameManager>.instance.IsBlankTileXY(checkedCellIndex))
							continue;
						if(checkBlock.GetBlockData().BlockDataName == allInfectBlocks[i].GetBlockData().BlockDataName)
							continue;

						if(!checkBlock.IsNormalBlock)
							continue;
						allNearCells.Add( checkedCellIndex );
					}
				}

			}


			// 감염 시키기
			for(int i=0; i<blockController.GetBlockData().InfectBlockNumberAtOnce; i++)
			{
				if(allNearCells.Count == 0)
					break;
			
				int ranV = Random.Range( 0, allNearCells.Count );
				CellIndex2 ranCell = allNearCells[ranV];
				allNearCells.RemoveAt(ranV);
			
				// 기존에 블록이 있다면 그 블록을 파괴한다.
				BlockController prevBlock = XCSingleton<GameManager>.instance.GetBlockByXY( ranCell.x, ranCell.y, blockController.GetBlockData().BlockLayer );
				if( prevBlock != null )
				{
					prevBlock.RemoveBlock( false );
				}
			
				// 블록 생성
				BlockDataInfo bdi = BlockDataInfo.CreateBlockDataInfo( ranCell.x, ranCell.y, blockController.GetBlockData().BlockDataName, blockController.StartHP );
				// New blocks copy this block's data and StartHP, not its current HP.
				XCSingleton<GameManager>.instance.CreateBlock( blockController.GetBlockData(), ranCell, bdi );

			}
			// 블록 회복
			if(blockController.GetBlockData().InfectBlockNumberToRestore > 0)
			{
				List<BlockController> hpDownBlocks = new List<BlockController>();
				List<BlockController> infectionBlocks = XCSingleton<GameManager>.instance.FindAllBlocksByBlockDataName(blockController.GetBlockData().BlockDataName);
				
				for(int i=0; i<infectionBlocks.Count; i++)
				{
					if(infectionBlocks[i] == null)
						continue;

					if(infectionBlocks[i].StartHP == infectionBlocks[i].CurHP)
					{
						// 시작할 때의 체력과 현재의 체력이 같은 것들.
						continue;
					}
					hpDownBlocks.Add(infectionBlocks[i]);
				}

				if(hpDownBlocks.Count > 0)
				{
					for(int i=0; i<blockController.GetBlockData().InfectBlockNumberToRestore; i++)
					{
						if(hpDownBlocks.Count == 0)
							break;
						
						int ranV = Random.Range( 0, hpDownBlocks.Count );
						hpDownBlocks[ranV].RestoreHP(hpDownBlocks[ranV].GetBlockData().InfectBlockRestoreValue);
						hpDownBlocks.RemoveAt(ranV);
						
					}
				}
				
			}

		}
	}
}
