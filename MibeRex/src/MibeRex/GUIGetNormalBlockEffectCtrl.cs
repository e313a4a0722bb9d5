/*
 * Places an effect over a world position and tweens it toward the GUI's m_starEffectDestination.
 * Init stores the essence amount and registers the object as a game observer.
 * AddSkillEssenceEffect hands that stored amount to GameManager.AddSkillEssence. OnDisable removes
 * the observer, so each registration made in Init is paired with a removal when the object is
 * disabled.
 */
namespace MibeRex
{
	using UnityEngine;
	using Google2u;

	public class GUIGetNormalBlockEffectCtrl : GameObserverMonobehaviourClass
	{
		private int m_essenceAmount;
			
		public void Init (Vector3 position, int essenceAmount)
		{
			m_essenceAmount = essenceAmount;

			Camera gameCamera = XCSingleton<GameManager>.instance.GameCamera;
			Camera guiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;
			
			// Game-camera viewport coordinates are re-projected through the GUI camera, and z is
			// zeroed, the same way the block-collect effect is placed.
			Vector3 screenPos = guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(position));
			screenPos.z = 0f;
			
			transform.position = screenPos;
			
			TweenPosition tweenPosition = GetComponent<TweenPosition>();
			
			tweenPosition.from = transform.localPosition;
			tweenPosition.to = transform.parent.InverseTransformPoint(XCSingleton<GameGUIManager>.instance.m_starEffectDestination.position);
			
			XCSingleton<ObserverManager>.instance.AddGameObserver(this);
		}

		public override bool OnUpdateTurnEndPhase ()
		{
			return false;
		}
		
		public void AddSkillEssenceEffect()
		{
			XCSingleton<GameManager>.instance.AddSkillEssence(m_essenceAmount);
		}

		public void OnDisable()
		{
			XCSingleton<ObserverManager>.instance.RemoveGameObserver(this);
		}
	}
}
