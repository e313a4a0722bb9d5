/*
 * Counts turns down to a random target and ends the game when the count reaches zero. OnInit picks
 * the target from the stage's bomb turn range and shows the remaining count. Each turn start after
 * the first raises the counter, and on the target turn it plays the explosion, spawns a pooled
 * effect and flags game over. OnUpdateTurnStartPhase holds the phase until that effect is gone,
 * and the next INPUTABLE phase calls GameOver. OnContinueGame winds the counter back by the
 * granted turns.
 */
using UnityEngine;

namespace MibeRex
{
	public class GameOverBombFunction : BlockFunctionDelegate 
	{
	
		int curTurn = 0;
		int targetTurn = 0;
	
		private GameObject m_explosionEffect = null;
	
		private bool m_isGameOver = false;
	
		public GameOverBombFunction ()
		{
	
		}
	
	
		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART && !XCSingleton<GameManager>.instance.IsFirstTurn )
			{
				curTurn++;
				blockController.SetBlockText( ( targetTurn - curTurn).ToString() );
				if ( curTurn == targetTurn )
				{
					blockController.HideBlockText();
					blockController.BlockAnimation.PlayExplosion();
					m_explosionEffect = XCSingleton<XCObjectPool>.instance.CreateObject( "eff_StoneBall", string.Empty );
					m_explosionEffect.transform.position = blockController.BlockAnimation.SelfTransform.position;
					blockController.PlayExplosionEffect( 0 );
				
					m_isGameOver = true;
				}
			}
			else if ( phase == GAME_PHASE.INPUTABLE )
			{
				if ( m_isGameOver )
				{
					GameOver();
				}
			}
		}
	
		public override bool OnUpdateTurnStartPhase()
		{
			if ( !m_isGameOver )
				return true;
		
			if ( m_explosionEffect == null || !m_explosionEffect.activeSelf )
			{
				m_explosionEffect = null;
				return true;
			}
		
			return false;
		}
		
		protected override void OnInit()
		{
			// Unity's integer Random.Range excludes its maximum, so a range of 3 to 6 gives a
			// target of 3, 4 or 5.
			targetTurn = Random.Range( XCSingleton<GameManager>.instance.CurrentStageData.BombMinTurnNumber,
			                           XCSingleton<GameManager>.instance.CurrentStageData.BombMaxTurnNumber );
			blockController.SetBlockText( ( targetTurn - curTurn).ToString() );
		}
	
		private void GameOver()
		{
			m_isGameOver = false;
			XCSingleton<GameManager>.instance.GameOver();
		}
		
		public override void OnContinueGame( int addTurn )
		{
			blockController.ShowBlockText();
			blockController.BlockAnimation.ClearAllAnimation();
			blockController.PlayIdleAnim();
			
			curTurn -= addTurn;
			// The clamp stops the displayed count from rising above the original target, so 2
			// turns used plus 5 granted shows the full target again.
			curTurn = Mathf.Max( curTurn, 0 );
			blockController.SetBlockText( ( targetTurn - curTurn).ToString() );
		}
	}
}
