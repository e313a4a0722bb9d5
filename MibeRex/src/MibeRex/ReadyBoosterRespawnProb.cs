/*
 * Ready booster whose whole effect runs at init: it passes the block name from the first
 * EffectParam field to the game manager's double-probability call. Its update then finishes input
 * at once.
 */
namespace MibeRex
{
	using UnityEngine;
	
	public class ReadyBoosterRespawnProb : BoosterDelegate
	{
		private string m_blockName;
		private int m_number;

		public ReadyBoosterRespawnProb ()
		{
			
		}	
		
		protected override void OnInitBooster()
		{
			string [] data = m_boosterData.EffectParam.Split(',');
			m_blockName = data[0];
			XCSingleton<GameManager>.instance.AddDefaultBlockProbDouble(m_blockName);
		}
		
		public override bool OnUpdateUseReadyBoosterPhase()
		{
			FinishInput();
			
			return base.OnUpdateUseReadyBoosterPhase();
		}
	}
}
