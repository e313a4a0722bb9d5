/*
 * Turns one stage clear-condition record into typed fields and reports a target value for that
 * condition and the current progress toward it. The constructor reads positional string parameters
 * whose meaning depends on Type. GetMaxCount returns the target, and GetCurCount reads live
 * progress from the GameManager singleton's GameCondition counters, its score, or a scan of blocks
 * on the field. GameCondition compares the two at each turn start, and the other predicates let
 * callers decide whether to show a GUI entry and whether a block event counts toward this
 * condition.
 */
using UnityEngine;

namespace MibeRex
{
	public class GameClearCondition
	{
		public GAME_CLEAR_CONDITION Type;
		public string BlockName;
		public int BlockNumber;
		public int ScoreNumber;
		public int FormNumber;
		public int BlockHPNumber;
		public bool IsSwitchOn;
		
		/// <summary>
		/// Parameter layout per Type: BLOCK, DESTROY and TAG read (name, count); HP reads (name,
		/// hp, count); ONOFF reads (flag, count), where only 1 means on; FORM and SCORE read one
		/// number. int.Parse throws on non-numeric text, and any other Type leaves every field at
		/// its default.
		/// </summary>
		public GameClearCondition( GameClearConditionInfo gcci )
		{
			Type = gcci.gameClearCondition;
			
			if( Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED )
			{
				BlockName = gcci.GetParam(0);
				BlockNumber = int.Parse( gcci.GetParam(1) );
			}
			else if( Type == GAME_CLEAR_CONDITION.FORM_REQUIRED )
			{
				FormNumber = int.Parse( gcci.GetParam(0) );
			}
			else if( Type == GAME_CLEAR_CONDITION.HP_REQUIRED )
			{
				BlockName = gcci.GetParam(0);
				BlockHPNumber = int.Parse( gcci.GetParam(1) );
				BlockNumber = int.Parse( gcci.GetParam(2) );
			}
			else if( Type == GAME_CLEAR_CONDITION.ONOFF_REQUIRED )
			{
				IsSwitchOn = int.Parse( gcci.GetParam(0) ) == 1 ? true : false;
				BlockNumber = int.Parse( gcci.GetParam(1) );
			}
			else if( Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED )
			{
				ScoreNumber = int.Parse( gcci.GetParam(0) );
			}
			else if( Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED )
			{
				BlockName = gcci.GetParam(0);
				BlockNumber = int.Parse( gcci.GetParam(1) );
			}
			else if( Type == GAME_CLEAR_CONDITION.TAG_REQUIRED )
			{
				BlockName = gcci.GetParam(0);
				BlockNumber = int.Parse( gcci.GetParam(1) );
			}
		}
		
		public bool CanShowClearConditionGUI()
		{
			// FORM_REQUIRED and any type not listed in either branch fall through to false.
			if( Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED || Type == GAME_CLEAR_CONDITION.HP_REQUIRED || Type == GAME_CLEAR_CONDITION.ONOFF_REQUIRED || Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED || Type == GAME_CLEAR_CONDITION.TAG_REQUIRED )
			{
				return true;
			}
			else if( Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED )
			{
				return true;
			}
			
			return false;
		}
		
		//効果がつくゲーム終了条件
		public bool HasClearConditionEffect()
		{
			if( Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED || Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED || Type == GAME_CLEAR_CONDITION.TAG_REQUIRED )
			{
				return true;
			}
			
			return false;
		}
		
		//クリア条件にあったブロックデータなのか
		public bool IsMatchedWithBlockData( bool isDamage, bool isDestroy, BlockData blockData )
		{
			// Damage events match BLOCK_REQUIRED by block data name. Destroy events match
			// DESTROY_REQUIRED by name and TAG_REQUIRED by the tag the block gives when destroyed.
			if( isDamage && Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED )
			{
				if( blockData.BlockDataName == BlockName )
				{
					return true;
				}
			}
			else if( isDestroy && Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED )
			{
				if( blockData.BlockDataName == BlockName )
				{
					return true;
				}
			}
			else if( isDestroy && Type == GAME_CLEAR_CONDITION.TAG_REQUIRED && blockData.GameConditionTagWhenDestroyed == BlockName )
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// An unlisted type returns 0 here and from GetCurCount, so GameCondition treats it as
		/// already met (0 &gt;= 0).
		/// </summary>
		public int GetMaxCount()
		{
			if( Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.FORM_REQUIRED ) 
			{
				return FormNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.HP_REQUIRED ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.ONOFF_REQUIRED ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED ) 
			{
				return ScoreNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.TAG_REQUIRED ) 
			{
				return BlockNumber;
			}
			
			return 0;
		}
		
		public int GetCurCount()
		{
			GameCondition gc = XCSingleton<GameManager>.instance.gameCondition;
			if( Type == GAME_CLEAR_CONDITION.BLOCK_REQUIRED)
			{
				// The breaked counter sums damage dealt, not blocks broken: three hits of 2 on
				// blocks with this name give 6.
				return gc.GetBreakedBlockCount( BlockName );
			}
			// This is a plain if rather than else-if, but BLOCK_REQUIRED has already returned, so
			// the outcome is unchanged.
			if( Type == GAME_CLEAR_CONDITION.FORM_REQUIRED )
			{
				return gc.MakedFormNumber;
			}
			else if( Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED )
			{
				return XCSingleton<GameManager>.instance.Score;
			}
			else if( Type == GAME_CLEAR_CONDITION.HP_REQUIRED )
			{
				// Counts blocks with this name whose current HP equals BlockHPNumber exactly,
				// skipping null entries; with a target of 1 and blocks at 3, 1 and 1 the result is
				// 2.
				System.Collections.Generic.List<BlockController> blks = XCSingleton<GameManager>.instance.FindAllBlocksByBlockDataName( BlockName );
				int curCount = 0;
				for( int i = 0; i < blks.Count; i ++ )
				{
					if( blks[i] == null )
					{
						continue;
					}
					if( blks[i].CurHP == BlockHPNumber )
					{
						curCount ++;
					}
				}
				return curCount;
			}
			else if( Type == GAME_CLEAR_CONDITION.ONOFF_REQUIRED )
			{
				int curCount = 0;
				System.Collections.Generic.List<BlockController> blks = XCSingleton<GameManager>.instance.FindAllSwitches();
				for( int i = 0; i < blks.Count; i ++ )
				{
					if( blks[i] == null )
					{
						continue;
					}
					// Parsed as (CurHP == data HP) == !IsSwitchOn: with IsSwitchOn true a switch
					// counts when its HP differs from its data HP, and with IsSwitchOn false it
					// counts when they are equal.
					if( blks[i].CurHP == blks[i].GetBlockData().HP == !IsSwitchOn )
					{
						curCount ++;
					}
				}
				return curCount;
			}
			else if( Type == GAME_CLEAR_CONDITION.DESTROY_REQUIRED )
			{
				return gc.GetDestroyedBlockCount( BlockName );
			}
			else if( Type == GAME_CLEAR_CONDITION.TAG_REQUIRED )
			{
				return gc.GetTagBlockCount( BlockName );
			}

			return 0;
		}
	}
}
