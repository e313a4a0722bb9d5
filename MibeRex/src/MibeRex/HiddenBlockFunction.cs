/*
 * Hides a concealed block inside this block and releases it when this block is destroyed. OnInit
 * picks the concealed block's data in one of two ways: a weighted random choice from the block
 * data's dedicated list, or the game manager's current hidden block. It then creates that block on
 * this cell, removes its game observers and parents it to this block. It also deactivates the
 * concealed block when the data says it is not displayed. OnDestroy creates a real block from the
 * concealed block's data on the same cell, gives it this block's pickup sound and destroys the
 * concealed object.
 */
using UnityEngine;

namespace MibeRex
{
	public class HiddenBlockFunction : BlockFunctionDelegate 
	{
	
		private BlockController m_hiddenBlock = null;
	
		public HiddenBlockFunction ()
		{
	
		}
	
		protected override void OnInit()
		{

			if(blockController.GetBlockData().IsDedicatedHiddenBlock)
			{
				// Weighted pick. With weights 2 and 3, maxProb is 5 and ranValue falls in 0..4.
				// Because the test uses <, values 0..1 pick the first entry and 2..4 pick the
				// second.
				int maxProb = 0;
				for(int i=0; i<blockController.GetBlockData().DedicatedHiddenBlock.Count; i++)
				{
					maxProb += blockController.GetBlockData().DedicatedHiddenBlock[i].respawnProb;
				}
				int ranValue = Random.Range(0, maxProb );
				int sum = 0;
				for(int i=0; i<blockController.GetBlockData().DedicatedHiddenBlock.Count;i++)
				{
					sum += blockController.GetBlockData().DedicatedHiddenBlock[i].respawnProb;
					if( ranValue < sum)
					{
						BlockDataInfo hiddenBlockDataInfo;
						hiddenBlockDataInfo = blockController.GetBlockData().DedicatedHiddenBlock[i].blockDataInfo;
						// hiddenBlockDataInfo is overwritten with this block's own position before the block is
						// created.
						hiddenBlockDataInfo.X = blockController.XPos;
						hiddenBlockDataInfo.Y = blockController.YPos;
						CreateHiddenBlock(blockController.GetBlockData().DedicatedHiddenBlock[i].blockDataName, hiddenBlockDataInfo);
						break;
					}
				}
			}
			else
			{
				HiddenBlockInfo hiddenBlockInfo = XCSingleton<GameManager>.instance.GetCurrentHiddenBlock();
				CreateHiddenBlock( hiddenBlockInfo.blockDataName, hiddenBlockInfo.blockDataInfo );
			}
				
			// 숨겨진 블록이 표시되지 않는 블록이라면, 잠시 꺼준다.
			if ( m_hiddenBlock != null && !blockController.GetBlockData().IsHiddenBlockDisplayed )
			{
				m_hiddenBlock.SelfGameObject.SetActive( false );
			}
		}
	
		private void CreateHiddenBlock( string blockDataName, BlockDataInfo blockDataInfo )
		{
			BlockData blockData = XCSingleton<ResourceManager>.instance.GetBlockData( blockDataName );
		
			// An unknown data name leaves m_hiddenBlock null, so nothing is hidden and OnDestroy
			// returns at once.
			if (blockData == null)
				return;
		
			m_hiddenBlock = XCSingleton<GameManager>.instance.CreateBlockObject( blockData, blockController.CellIndex, blockDataInfo );
			m_hiddenBlock.RemoveAllGameObserver();
		
			m_hiddenBlock.SelfTransform.parent = blockController.SelfTransform;
			// The concealed block sits at this block's origin, offset only slightly along z.
			m_hiddenBlock.SelfTransform.localPosition = new Vector3( 0f, 0f, -0.162f );
		}
	
		public override void OnDestroy()
		{
			if ( m_hiddenBlock == null )
				return;
			
			// CreateBlock can return null, and the sound name is copied only when a block came
			// back.
			BlockController blockCont = XCSingleton<GameManager>.instance.CreateBlock( m_hiddenBlock.GetBlockData(), blockController.CellIndex, m_hiddenBlock.GetBlockDataInfo() );
			if( blockCont != null )
				blockCont.blockGetSoundName = blockController.GetBlockData().BlockGetSoundName;
			m_hiddenBlock.Destroy();
		}
	}
}
