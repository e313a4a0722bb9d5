/*
 * Tracks per-stage progress and decides when a stage is cleared or lost. Init stores the stage
 * data, resets the turn, the time and two counters, and builds GameClearCondition and
 * GameOverCondition objects from the stage's info lists; in one scene it also registers itself as
 * an observer. Block events then accumulate into dictionaries keyed by name or tag, which the
 * condition objects read back through the Get...Count methods. At each TURNSTART phase the turn
 * advances and both condition sets are checked, while UpdateGameCondition adds frame time and
 * rechecks game over every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class GameCondition : GameObserverNormalClass
	{
		private StageData m_stageData;
		private int m_currentTurn = 0;
		/// <summary>
		/// Extra turns granted or removed; GameOverCondition adds this value to the MOVE_LIMIT and
		/// TIME_LIMIT limits.
		/// </summary>
		private int m_addTurnPoint = 0;
		private float m_currentTime = 0;
		private int m_currentBalance = 0;
		private int m_makedFormNumber = 0;
		
		private List<GameClearCondition> m_gameClearConditions = new List<GameClearCondition>();
		private List<GameOverCondition> m_gameOverConditions = new List<GameOverCondition>();
		
		/// <summary>
		/// Keyed by block data name, except the tag counter, which is keyed by the tag a block
		/// gives when destroyed.
		/// </summary>
		private Dictionary<string, int> m_tagBlockCounter = new Dictionary<string, int>();
		private Dictionary<string, int> m_breakedBlockCounter = new Dictionary<string, int>();
		private Dictionary<string, int> m_losingBlockCounter = new Dictionary<string, int>();
		private Dictionary<string, int> m_destroyedBlockCounter = new Dictionary<string, int>();
		private Dictionary<string, int> m_exitedBlockConter = new Dictionary<string, int>();

		/// <summary>
		/// Lets the first TURNSTART after construction leave m_currentTurn at 0.
		/// </summary>
		public bool m_isFirstTurnStart = true;

		public GameCondition() {}

		public StageData stageData
		{
			get{ return m_stageData; }
		}
		
		public List<GameClearCondition> gameClearConditions
		{
			get{ return m_gameClearConditions; }
		}
		
		public List<GameOverCondition> gameOverConditions
		{
			get{ return m_gameOverConditions; }
		}
		
		/// <summary>
		/// Like the four getters below, an absent key returns 0, so a name never seen in an event
		/// reads as no progress.
		/// </summary>
		public int GetTagBlockCount( string tag )
		{
			int count = 0;
			if( m_tagBlockCounter.TryGetValue( tag, out count ) )
			{
				return count;
			}
			
			return 0;
		}
		
		public int GetBreakedBlockCount( string blockName )
		{
			int count = 0;
			if( m_breakedBlockCounter.TryGetValue( blockName, out count ) )
			{
				return count;
			}
			
			return 0;
		}
		
		public int GetLosingBlockCount( string blockName )
		{
			int count = 0;
			if( m_losingBlockCounter.TryGetValue( blockName, out count ) )
			{
				return count;
			}
			return 0;
		}
		
		public int GetDestroyedBlockCount( string blockName )
		{
			int count = 0;
			if( m_destroyedBlockCounter.TryGetValue( blockName, out count ) )
			{
				return count;
			}
			
			return 0;
		}
		
		public int GetExitedBlockCount( string blockName )
		{
			int count = 0;
			if( m_exitedBlockConter.TryGetValue( blockName, out count ) )
			{
				return count;
			}
			
			return 0;
		}
		
		public int CurrentTurn
		{
			get{ return m_currentTurn; }
		}
		
		public int AddTurnPoint
		{
			get { return m_addTurnPoint; }
		}

		public void AddBoosterTurn( int addTurn )
		{
			m_addTurnPoint += addTurn;
		}

		public void RemoveTurn( int turn )
		{
			m_addTurnPoint -= turn;
		}

		public int CurrentTime
		{
			// Truncates toward zero: 12.9 seconds reads as 12.
			get{ return (int)m_currentTime; }
		}
		
		public int CurrentBalance
		{
			get{ return m_currentBalance; }
		}
		
		public int MakedFormNumber
		{
			get{ return m_makedFormNumber; }
			set{ m_makedFormNumber = value; }
		}
		
		private bool m_isDirty = false;
		/// <summary>
		/// Read-once flag: a read that returns true also clears it, so the next read returns false.
		/// </summary>
		private bool IsDirty
		{
			get
			{
				if( m_isDirty )
				{
					m_isDirty = false;
					return true;
				}
				return false;
			}
		}
		
		public void Init( StageData sd )
		{
			m_stageData = sd;
			
			m_breakedBlockCounter.Clear();
			m_losingBlockCounter.Clear();
			
			m_currentTurn = 0;
			m_currentTime = 0.0f;
			
			// The observer is registered only in the MibeRex scene. Elsewhere the counters
			// never change from events.
			if( Application.loadedLevelName.Equals("MibeRex") )
			{
				XCSingleton<ObserverManager>.instance.AddGameObserver( this );
			}
			
			m_gameClearConditions.Clear();
			// The null check in the loop condition lets Init run with no stage data and leaves
			// both condition lists empty; null info entries are skipped.
			for( int i = 0; m_stageData != null && i < m_stageData.GameClearConditionInfos.Count; i ++ )
			{
				if( m_stageData.GameClearConditionInfos[i] == null ) 
				{
					continue;
				}
				m_gameClearConditions.Add( new GameClearCondition( m_stageData.GameClearConditionInfos[i] ) );
			}
			
			m_gameOverConditions.Clear();
			for( int i = 0; m_stageData != null && i < m_stageData.GameOverConditionInfos.Count; i ++ )
			{
				if( m_stageData.GameOverConditionInfos[i] == null ) 
				{
					continue;
				}
				
				m_gameOverConditions.Add( new GameOverCondition( m_stageData.GameOverConditionInfos[i] ) );
			}
		}
		
		public override void OnStartPhase(GAME_PHASE gamePhase)
		{
			if( gamePhase == GAME_PHASE.TURNSTART )
			{
				// The first TURNSTART only clears the flag, so turns count from 0: after the
				// opening turn and three more, CurrentTurn is 3. Clear is checked and triggered
				// before game over is checked.
				if( m_isFirstTurnStart )
				{
					m_isFirstTurnStart = false;
				}else{
					m_currentTurn ++;
				}
	
				CheckGameClearCondition();
				CheckGameOverCondition();
			}
		}
		
		public override void OnEndPhase(GAME_PHASE gamePhase)
		{
			
		}
		
		/// <summary>
		/// Creates the key at 0 before adding, so the first event for a name stores just its count.
		/// </summary>
		public void AddBlockCounting( string key, int count, Dictionary<string, int> counter )
		{
			if( ! counter.ContainsKey( key ) )
			{
				counter.Add( key, 0 );
			}
			counter[key] += count;
		}
		
		public override void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg)
		{
			// Adds the damage amount rather than 1, so this counter holds the total damage per
			// block name.
			AddBlockCounting( block.GetBlockData().BlockDataName, dmg.Damage, m_breakedBlockCounter );
		}
		
		public override void OnBlockLosing(BlockController block)
		{
			AddBlockCounting( block.GetBlockData().BlockDataName, 1, m_losingBlockCounter );
		}
		
		public override void OnDestroyBlock(BlockController block)
		{
			AddBlockCounting( block.GetBlockData().BlockDataName, 1, m_destroyedBlockCounter );
			// Adds the block's per-destroy value under its tag; TAG_REQUIRED compares this sum
			// against its target.
			AddBlockCounting( block.GetBlockData().GameConditionTagWhenDestroyed, block.GetBlockData().GameConditionValueWhenDestroyed, m_tagBlockCounter );
		}
		
		public override void OnExitBlock(BlockController block)
		{
			AddBlockCounting( block.GetBlockData().BlockDataName, 1, m_exitedBlockConter );
		}
		
		public int GetGameClearRemainTurn()
		{
			// Largest (max minus current) over all game-over conditions, floored at 0 by the
			// starting value; with MOVE_LIMIT 10 at turn 7 and LOSE_LIMIT 3 with 1 lost, it
			// returns 3.
			int remainTurn = 0;
			for(int i = 0; i < m_gameOverConditions.Count; i ++ )
			{
				if( m_gameOverConditions[i] == null )
				{
					continue;
				}
				remainTurn = UnityEngine.Mathf.Max( m_gameOverConditions[i].GetMaxCount() - m_gameOverConditions[i].GetCurCount(), remainTurn );
			}
			return remainTurn;
		}
		
		public void UpdateGameCondition()
		{
			if( XCSingleton<GameManager>.instance.IsGameEnd )
			{
				return;
			}
			// Time accrues only while the game has not ended; the game-over check that follows
			// acts only in the TURNSTART phase.
			m_currentTime += Time.deltaTime;
			
			CheckGameOverCondition();
		}

		private void CheckGameOverCondition()
		{
			if( XCSingleton<GameManager>.instance.gamePhase != GAME_PHASE.TURNSTART )
			{
				return;
			}
			
			if( m_gameOverConditions.Count == 0 )
			{
				return;
			}
			
			bool isGameOver = false;
			// Evaluates every condition without stopping early, and GameOver is called at most
			// once per check.
			for(int i = 0; i < m_gameOverConditions.Count; i ++ )
			{
				if( CheckGameOverCondition( m_gameOverConditions[i] ) )
				{
					isGameOver = true;
				}
			}

			if( isGameOver )
			{
				XCSingleton<GameManager>.instance.GameOver();
			}
		}
		
		private bool CheckGameOverCondition( GameOverCondition condition )
		{
			if( condition.Type == GAME_OVER_CONDITION.BALANCE_LIMIT )
			{
				// BALANCE_LIMIT fails when the balance leaves the inclusive range [min, max].
				// Other types fail once current reaches the limit; for example, MOVE_LIMIT 10 with
				// 2 added turns fails at turn 12.
				if( condition.GetCurCount() < condition.BalanceMinNumber || condition.GetCurCount() > condition.BalanceMaxNumber )
				{
					return true;
				}
			}
			else
			{
				if( condition.GetCurCount() >= condition.GetMaxCount() )
				{
					return true;
				}
			}
			
			return false;
		}
		
		private void CheckGameClearCondition()
		{
			if( XCSingleton<GameManager>.instance.gamePhase != GAME_PHASE.TURNSTART )
			{
				return;
			}
			// Starts true and ANDs in each condition, so with no clear conditions the stage clears
			// at the first check.
			bool isCleared = true;
			for(int i = 0; i < m_gameClearConditions.Count; i ++ )
			{
				isCleared &= CheckGameClearCondition(m_gameClearConditions[i] );
			}
			// On a boss stage the boss's death alone decides clearing and overrides the condition
			// results either way.
			if( XCSingleton<GameManager>.instance.isBossStage )
			{
				if( XCSingleton<GameManager>.instance.bossController.IsDead) 
				{
					isCleared = true;
				} else {
					isCleared = false;
				}
			}
			if( isCleared )
			{
				// GameClearConditionの合格
				XCSingleton<GameManager>.instance.GameClear();
			}
		}
		
		private bool CheckGameClearCondition( GameClearCondition condition )
		{
			if( condition.GetCurCount() >= condition.GetMaxCount() )
			{
				return true;
			}
			
			return false;
		}
	}
}
