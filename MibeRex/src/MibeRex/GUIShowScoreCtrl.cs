/*
 * Places a score label over a block and sets the label's text and colour from the score and the
 * block's data. The label is raised or lowered according to the block's layer.
 */
namespace MibeRex
{
	using UnityEngine;
	
	public class GUIShowScoreCtrl : MonoBehaviour 
	{
		private Transform m_selfTransform;
		
		public Transform SelfTransform
		{
			get {
				if (m_selfTransform == null)
					m_selfTransform = transform;
				return m_selfTransform;
			}
		}
		
		public UILabel m_scoreLabel;

		public void Init (BlockController blockController, int score)
		{
			Camera gameCamera = XCSingleton<GameManager>.instance.GameCamera;
			Camera guiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;
			
			// The offset is the layer's distance from MIDDLE times a third of the cell height.
			// MIDDLE gives 0. One layer above MIDDLE with CellMargin.y 90 gives 30.
			float offsetY = ((int)blockController.GetBlockData().BlockLayer - (int)BLOCK_LAYER.MIDDLE) * (XCSingleton<GameManager>.instance.CellMargin.y / 3);
			Vector3 screenPos = guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(blockController.BlockAnimationTransform.position + new Vector3(0, offsetY, 0)));
			screenPos.z = 0f;
			SelfTransform.position = screenPos;
			
			m_scoreLabel.text = score.ToString();
			m_scoreLabel.color = blockController.GetBlockData().ScoreColor;
		}
	}
}
