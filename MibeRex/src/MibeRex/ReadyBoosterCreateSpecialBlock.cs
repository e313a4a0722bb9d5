/*
 * Ready booster that turns a number of random normal blocks into a named special block. Its update
 * waits for the booster GUI to reach this booster, then marks the targets and sends a moving
 * effect from the booster icon to each. Once that finishes, targets that are still normal and have
 * nothing above them get the special block data, and input is finished.
 */
namespace MibeRex
{
	using UnityEngine;
	using System.Collections.Generic;
	
	public class ReadyBoosterCreateSpecialBlock : BoosterDelegate
	{
		private string m_specialBlockName;
		private int m_number;

		private GUITurnMovingEffect m_guiTurnMovingEffect;
		private int m_turn;
		private bool m_isStartEffect;

		private List<BlockController> m_targetBlocks = new List<BlockController>();

		public ReadyBoosterCreateSpecialBlock ()
		{
			
		}
		
		protected override void OnInitBooster()
		{
		
		}
		
		public override bool OnUpdateUseReadyBoosterPhase()
		{
			if(m_isStartEffect == false)
			{
				// EffectParam is read as name, then count, separated by a comma.
				string [] data = m_boosterData.EffectParam.Split(',');
				m_specialBlockName = data[0];
				m_number = ParseUtil.ConvertInt(data[1],0);
				m_targetBlocks = XCSingleton<GameManager>.instance.GetRandomNormalBlocks(m_number);

				if(GUIReadyBoosterInfo.instance.IsFinishIndex(m_boosterData))
				{
					for(int i =0; i < m_targetBlocks.Count; ++i)
					{
						XCSingleton<GameManager>.instance.AddSelectedBlock(m_targetBlocks[i]);

						GameObject guiTurnMovingEffectObject = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("TurnMovingEffect",XCSingleton<GameGUIManager>.instance.gameObject,string.Empty);
						m_guiTurnMovingEffect = guiTurnMovingEffectObject.GetComponent<GUITurnMovingEffect>();
						m_guiTurnMovingEffect.Init(GUIReadyBoosterInfo.instance.GetBoosterIconTransform(m_boosterData), m_targetBlocks[i], false);
					}

					m_isStartEffect = true;
				}                       
			}
			else 
			{
				// Only the last created effect is tracked, so completion means that one has
				// finished. With no targets this step runs at once.
				if(m_targetBlocks.Count == 0 || (m_guiTurnMovingEffect != null && m_guiTurnMovingEffect.IsComplete == true))
				{
					for(int i = 0; i < m_targetBlocks.Count; ++i)
					{
						if(m_targetBlocks[i] != null && m_targetBlocks[i].IsNormalBlock == true && m_targetBlocks[i].IsNoUpperBlock(false) == true)
						{
							m_targetBlocks[i].ChangeBlockData(XCSingleton<ResourceManager>.instance.GetBlockData(m_specialBlockName));
						}	
					}
					
					FinishInput();
				}		
			}

			// Returns false in every case; the booster ends by calling FinishInput.
			return false;
		}
	}
}
