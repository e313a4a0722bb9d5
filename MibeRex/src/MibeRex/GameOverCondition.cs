/*
 * Turns one stage game-over record into typed fields and reports a limit and the current value
 * measured against it. The constructor reads positional parameters per Type, GetMaxCount returns
 * the limit, and GetCurCount reads the matching value from the GameManager singleton's
 * GameCondition or scans blocks. GameCondition treats BALANCE_LIMIT as a range and every other
 * type as reached when current >= limit.
 */
using UnityEngine;

namespace MibeRex
{
	public class GameOverCondition
	{
		public GAME_OVER_CONDITION Type;
		public string BlockName;
		public int BlockHP;
		public int TurnNumber;
		public int TimeNumber;
		public int BlockNumber;
		public int BalanceMinNumber;
		public int BalanceMaxNumber;
		public int LoseNumber;
		
		/// <summary>
		/// Layout per Type: BALANCE reads (min, max); BLOCK and LOSE read (name, count); MOVE and
		/// TIME read one number; HP reads (name, hp, count). int.Parse throws on non-numeric text.
		/// </summary>
		public GameOverCondition( GameOverConditionInfo goci )
		{
			Type = goci.gameOverCondition;
			
			if( Type == GAME_OVER_CONDITION.BALANCE_LIMIT )
			{
				BalanceMinNumber = int.Parse( goci.GetParam(0) );
				BalanceMaxNumber = int.Parse( goci.GetParam(1) );
			}
			else if( Type == GAME_OVER_CONDITION.BLOCK_LIMIT )
			{
				BlockName = goci.GetParam(0);
				BlockNumber = int.Parse( goci.GetParam(1) );
			}
			else if( Type == GAME_OVER_CONDITION.LOSE_LIMIT )
			{
				BlockName = goci.GetParam(0);
				BlockNumber = int.Parse( goci.GetParam(1) );
			}
			else if( Type == GAME_OVER_CONDITION.MOVE_LIMIT )
			{
				TurnNumber = int.Parse( goci.GetParam(0) );
			}
			else if( Type == GAME_OVER_CONDITION.TIME_LIMIT )
			{
				TimeNumber = int.Parse( goci.GetParam(0) );
			}
			else if( Type == GAME_OVER_CONDITION.HP_LIMIT )
			{
				BlockName = goci.GetParam(0);
				BlockHP = int.Parse( goci.GetParam(1) );
				BlockNumber = int.Parse( goci.GetParam(2) );
			}
		}
		
		public int GetMaxCount()
		{
			GameCondition gc = XCSingleton<GameManager>.instance.gameCondition;
			if( Type == GAME_OVER_CONDITION.BALANCE_LIMIT ) 
			{
				return BalanceMaxNumber;
			}
			else if( Type == GAME_OVER_CONDITION.BLOCK_LIMIT ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_OVER_CONDITION.LOSE_LIMIT ) 
			{
				return BlockNumber;
			}
			else if( Type == GAME_OVER_CONDITION.MOVE_LIMIT  ) 
			{
				// Added turns raise the limit: a TurnNumber of 10 with an AddTurnPoint of 2 gives
				// 12. A negative AddTurnPoint left by RemoveTurn lowers it.
				return TurnNumber + gc.AddTurnPoint;
			}
			else if( Type == GAME_OVER_CONDITION.TIME_LIMIT ) 
			{
				return TimeNumber + gc.AddTurnPoint;
			}
			else if( Type == GAME_OVER_CONDITION.HP_LIMIT ) 
			{
				// HP_LIMIT returns BlockNumber as its limit, so the count of
				// blocks at that HP is compared against the parsed block count.
				return BlockNumber;
			}

			return 0;
		}
		
		public int GetCurCount()
		{
			GameCondition gc = XCSingleton<GameManager>.instance.gameCondition;
			if( Type == GAME_OVER_CONDITION.BALANCE_LIMIT)
			{
				return gc.CurrentBalance;
			}
			else if( Type == GAME_OVER_CONDITION.BLOCK_LIMIT )
			{
				// BLOCK_LIMIT counts destroyed blocks of that name, the same counter that
				// DESTROY_REQUIRED reads.
				return gc.GetDestroyedBlockCount( BlockName );
			}
			else if( Type == GAME_OVER_CONDITION.LOSE_LIMIT )
			{
				return gc.GetLosingBlockCount( BlockName );
			}
			else if( Type == GAME_OVER_CONDITION.MOVE_LIMIT )
			{
				return gc.CurrentTurn;
			}
			else if( Type == GAME_OVER_CONDITION.TIME_LIMIT )
			{
				return gc.CurrentTime;
			}
			else if( Type == GAME_OVER_CONDITION.HP_LIMIT )
			{
				// Counts blocks with this name whose current HP equals BlockHP exactly, skipping
				// null entries.
				System.Collections.Generic.List<BlockController> blks = XCSingleton<GameManager>.instance.FindAllBlocksByBlockDataName( BlockName );
				int curCount = 0;
				for( int i = 0; i < blks.Count; i ++ )
				{
					if( blks[i] == null )
					{
						continue;
					}
					if( blks[i].CurHP == BlockHP )
					{
						curCount ++;
					}
				}
				return curCount;
			}
			
			// Unlisted types give 0 here and in GetMaxCount, so 0 >= 0 makes them count as
			// reached.
			return 0;
		}
	}
}
