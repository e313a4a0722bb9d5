/*
 * Shows a collected block's sprite over that block's position on screen, then flies it toward the
 * GUI item for the given clear condition. Init must run first. It stores the count and the
 * condition, positions the sprite and points the child TweenPosition at the item's sprite. The
 * count reaches the item only when OnFinish is called, which adds it to the item's current count.
 */
namespace MibeRex
{
	using UnityEngine;

	public class GUIGetBlockEffectCtl : MonoBehaviour 
	{
		public UI2DSprite m_sprite;

		private Transform m_transform;
		
		/// <summary>
		/// Looks up transform only on the first access and reuses the cached value after that.
		/// </summary>
		public Transform SelfTransform {
			get {
				if (m_transform == null)
					m_transform = transform;
				return m_transform;
			}
		}
		
		private GameClearCondition m_gameClearCondition;

		private int m_count;
		
		public float m_velocity = 500f;
		
		public void Init (BlockController blockController, GameClearCondition gameClearCondition, int count)
		{
			m_count = count;
			m_gameClearCondition = gameClearCondition;
			
			Camera gameCamera = XCSingleton<GameManager>.instance.GameCamera;
			Camera guiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;
			
			// Maps the block's world position through the game camera's viewport into the GUI
			// camera's world space, so the sprite sits over the block. z is then forced to 0.
			Vector3 screenPos = guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(blockController.BlockAnimationTransform.position));
			screenPos.z = 0f;
			
			SelfTransform.position = screenPos;

			// Picks the sprite for the value CurHP + count. For example, CurHP 1 and count 2 ask
			// GetSprite for 3.
			m_sprite.sprite2D = blockController.GetBlockData().GetSprite(blockController.CurHP + count);
			m_sprite.MakePixelPerfect();
			
			TweenPosition tweenPosition = GetComponentInChildren<TweenPosition>();
			
			tweenPosition.from = SelfTransform.localPosition;
			// The target is converted into the parent's local space because the tween's from value
			// is a localPosition, so both ends share one space.
			tweenPosition.to = transform.parent.InverseTransformPoint(XCSingleton<GameGUIManager>.instance.GetGUIClearConditionItem(m_gameClearCondition).spriteTransform.position);

			XCSingleton<SoundManager>.instance.PlaySoundClip(blockController.blockGetSoundName, string.Empty, false, 0, 1.0f);
		}

		public void OnFinish ()
		{
			XCSingleton<GameGUIManager>.instance.GetGUIClearConditionItem(m_gameClearCondition).AddCurCountByEffect(m_count);
		}

		public void OnDisable()
		{
		}
	}
}
