/*
 * Gives a block's visual object one place to switch Animator parameters and run the hooks that
 * change its look. Init stores the controller, resets face side and scale, and runs OnInit. Each
 * later Play/Stop call either sets a bool for a state that lasts until stopped or fires a trigger
 * for a one-shot, then calls the matching protected hook. Nothing here assigns m_animator, so
 * until a subclass does, every call only runs the hooks.
 */
using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// View half of a block. Play/Stop calls drive the Animator (a bool per looping state, a
	/// trigger per one-shot) and call the hooks that subclasses override to change the look.
	/// </summary>
	public class BlockAnimationBase : MonoBehaviour
	{
		/// <summary>
		/// Static and shared: changing it affects every block initialised afterwards, not blocks
		/// already set up.
		/// </summary>
		public static Vector3 BlockAnimationDefaultScale = Vector3.one;

		// Face-up look; blocks in groups too small to pick up are turned face-off.
		public bool m_isFaceSide = true;
		public bool m_isDebug = false;

		protected Animator m_animator = null;
		BlockController m_blockController;
		Transform m_selfTransform;
		GameObject m_selfGameObject;
		SpriteRenderer m_mainSprite;
		bool m_isScaleInited;

		/// <summary>
		/// Lists every bool parameter the Play/Stop pairs use, and ClearAllAnimation resets exactly
		/// these. A new bool state must be added here too, or it survives a clear. Triggers are not
		/// reset.
		/// </summary>
		static readonly string[] s_boolNames = { "IsDragging", "IsDropping", "IsConnecting", "IsHugTime", "IsDelayExplosion", "IsSpecialExplosion", "IsForming", "IsDamage", "IsExplosion" };

		protected BlockController blockController { get { return m_blockController; } }
		public bool IsScaleInited { get { return m_isScaleInited; } }

		public Transform SelfTransform
		{
			get
			{
				// Cached on first use so later calls skip the engine lookup.
				if (m_selfTransform == null) m_selfTransform = transform;
				return m_selfTransform;
			}
		}

		public GameObject SelfGameObject
		{
			get
			{
				if (m_selfGameObject == null) m_selfGameObject = gameObject;
				return m_selfGameObject;
			}
		}

		public virtual SpriteRenderer mainSprite
		{
			get
			{
				// Includes inactive children; if none is found the field stays null and the search
				// runs again on the next read.
				if (m_mainSprite == null) m_mainSprite = GetComponentInChildren<SpriteRenderer>(true);
				return m_mainSprite;
			}
			set { m_mainSprite = value; }
		}

		public void Init(BlockController blockController)
		{
			m_blockController = blockController;
			m_isFaceSide = true;
			// Assigning the Vector3 copies it, so scaling this block later does not change the
			// shared default.
			SelfTransform.localScale = BlockAnimationDefaultScale;
			m_isScaleInited = true;
			// OnInit runs last, after the controller and scale are set, so overrides can use both.
			OnInit();
		}

		public void IsFaceSideOn() { m_isFaceSide = true; }
		public void IsFaceSideOff() { m_isFaceSide = false; }

		public void ClearAllAnimation()
		{
			if (m_animator != null)
			{
				for (int i = 0; i < s_boolNames.Length; ++i)
					m_animator.SetBool(s_boolNames[i], false);
			}
			// The hook runs even without an Animator, so subclasses can still reset their own
			// look.
			OnClearAllAnimation();
		}

		void SetBool(string name, bool value)
		{
			if (m_animator != null) m_animator.SetBool(name, value);
		}

		void SetTrigger(string name)
		{
			if (m_animator != null) m_animator.SetTrigger(name);
		}

		public void PlayNotMoving() { SetTrigger("OnNotMoving"); }
		public void PlayIdle() { SetTrigger("OnIdle"); }
		public void PlayLanding() { SetTrigger("OnLanding"); }
		public void PlayCreateBlock() { SetTrigger("OnCreateBlock"); }
		public void PlayRestoreHP() { SetTrigger("OnRestoreHP"); OnPlayRestoreHP(); }
		public void PlayDamage() { SetBool("IsDamage", true); OnPlayDamage(); }
		public void StopDamage() { SetBool("IsDamage", false); OnStopDamage(); }
		public void PlaySpecialExplosion() { SetBool("IsSpecialExplosion", true); }
		public void StopSpecialExplosion() { SetBool("IsSpecialExplosion", false); }
		public void PlayDropping() { SetBool("IsDropping", true); }
		public void StopDropping() { SetBool("IsDropping", false); }
		public void PlayDragging() { SetBool("IsDragging", true); }
		public void StopDragging() { SetBool("IsDragging", false); }
		public void PlayConnecting() { SetBool("IsConnecting", true); }
		public void StopConnecting() { SetBool("IsConnecting", false); }
		public void PlayHugTimeGroup() { SetBool("IsHugTime", true); }
		public void StopHugTimeGroup() { SetBool("IsHugTime", false); }
		public void PlayDelayExplosion() { SetBool("IsDelayExplosion", true); }
		public void StopDelayExplosion() { SetBool("IsDelayExplosion", false); }
		public void PlayExplosion() { SetBool("IsExplosion", true); }
		public void StopExplosion() { SetBool("IsExplosion", false); OnStopExplosion(); }
		public void PlayBlockRotten() { SetTrigger("OnRotten"); OnPlayBlockRotten(); }
		public void PlayBlockUnrotten() { SetTrigger("OnUnrotten"); OnPlayBlockUnrotten(); }
		public void PlayForming() { SetBool("IsForming", true); }
		public void StopForming() { SetBool("IsForming", false); }

		// respawnTime is the number of turns left before the block comes back.
		public void PlayRespawnWait(int respawnTime)
		{
			// The count is written to the Animator's RespawnTime integer before the hook, so
			// OnPlayRespawnWait runs with it already set there.
			if (m_animator != null) m_animator.SetInteger("RespawnTime", respawnTime);
			OnPlayRespawnWait();
		}

		protected virtual void OnInit() { }
		protected virtual void OnPlayDamage() { }
		protected virtual void OnPlayRestoreHP() { }
		protected virtual void OnPlayRespawnWait() { }
		protected virtual void OnStopDamage() { }
		protected virtual void OnStopExplosion() { }
		protected virtual void OnPlayBlockRotten() { }
		protected virtual void OnPlayBlockUnrotten() { }
		protected virtual void OnClearAllAnimation() { }

		public virtual void ChangeBlockAlpha(float alpha) { }
		public virtual void ChangeBlockColor(Color color) { }
		public virtual void WillDestroy() { }
		public virtual void OnRefreshStatus() { }
	}
}
