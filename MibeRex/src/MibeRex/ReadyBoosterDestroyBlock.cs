/*
 * Ready booster that breaks a number of random disturb blocks. OnInitBooster reads the count from
 * the first EffectParam field and keeps each drawn block that is non-null and not normal. The
 * update waits for the booster GUI, then sends a moving effect from the booster icon to each
 * target. After the last effect completes, it forces every target to break and finishes input.
 */
namespace MibeRex
{
	using UnityEngine;
	using System.Collections.Generic;
	
	public class ReadyBoosterDestroyBlock : BoosterDelegate
	{
		private GUITurnMovingEffect m_guiTurnMovingEffect;
		private int m_turn;
		private int m_number;
		private bool m_isStartEffect;

		private List<BlockController> m_targetBlocks = new List<BlockController>();

		public ReadyBoosterDestroyBlock ()
		{
			
		}
		
		protected override void OnInitBooster()
		{
			string [] data = m_boosterData.EffectParam.Split(',');
			m_number = ParseUtil.ConvertInt(data[0],0);
			
			// Picks at most m_number targets: draws that return null or a normal block are
			// skipped, not retried.
			for(int i = 0; i < m_number; ++i)
			{
				BlockController blockController = XCSingleton<GameManager>.instance.GetRandomDisturbBlock();	
				
				if(blockController == null) continue;
				
				if(blockController.IsNormalBlock == false)
				{
					m_targetBlocks.Add(blockController);
				}
			}
		}
		
		public override bool OnUpdateUseReadyBoosterPhase()
		{
			// With no targets the update returns true at once, without calling FinishInput.
			if(m_targetBlocks.Count == 0) return true;
				
			if(m_isStartEffect == false)
			{			
				if(GUIReadyBoosterInfo.instance.IsFinishIndex(m_boosterData))
				{
					for(int i =0; i < m_targetBlocks.Count; ++i)
					{
						GameObject guiTurnMovingEffectObject = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("TurnMovingEffect",XCSingleton<GameGUIManager>.instance.gameObject,string.Empty);
						m_guiTurnMovingEffect = guiTurnMovingEffectObject.GetComponent<GUITurnMovingEffect>();
						m_guiTurnMovingEffect.Init(GUIReadyBoosterInfo.instance.GetBoosterIconTransform(m_boosterData), m_targetBlocks[i], false);
					}
					
					m_isStartEffect = true;
				}                       
			}
			else 
			{
				if(m_guiTurnMovingEffect != null && m_guiTurnMovingEffect.IsComplete == true)
				{
					for(int i = 0; i < m_targetBlocks.Count; ++i)
					{
						XCSingleton<GameManager>.instance.AddForcedToBreakBlock(m_targetBlocks[i]);
					}
					
					FinishInput();
				}		
			}
			
			return false;
		}
	}
}
