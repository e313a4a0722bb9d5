/*
 * Each initialised instance raises the shared static MaxFormCount. Each instance also adds one to
 * the game condition's MakedFormNumber at every turn start.
 */
using UnityEngine;

namespace MibeRex
{
	// 폼의 갯수는 몇개의 폼이 움직였나 기준이다.
	public class FormFunction : BlockFunctionDelegate 
	{
		public static int MaxFormCount = 0;
		public FormFunction ()
		{

		}
	
		protected override void OnInit()
		{
			MaxFormCount++;
		}

		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				UpdateFormCount();
			}
		}

		private void UpdateFormCount()
		{
			XCSingleton<GameManager>.instance.gameCondition.MakedFormNumber++;
		}
	}
}
