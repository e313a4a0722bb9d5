// Stand-in for UnityEngine.MonoBehaviour: Unity messages (Awake, OnEnable, Start, ...), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_enableCalled;

		internal void Activate()
		{
			if (m_destroyed || !m_gameObject.activeInHierarchy) return;
			if (!m_awoken)
			{
				m_awoken = true;
				Messages.Send(this, "Awake", null);
				if (m_destroyed || !m_gameObject.activeInHierarchy) return;
			}
			if (m_enabled && !m_enableCalled)
			{
				m_enableCalled = true;
				Messages.Send(this, "OnEnable", null);
			}
		}

		internal void Deactivate(bool stopCoroutines)
		{
			if (stopCoroutines) StopAllCoroutines();
			if (!m_enableCalled) return;
			m_enableCalled = false;
			Messages.Send(this, "OnDisable", null);
		}

		internal override void OnDestroyNow()
		{
			Deactivate(true);
			if (m_awoken) Messages.Send(this, "OnDestroy", null);
			base.OnDestroyNow();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.m_done = true;
				return c;
			}
			Engine.s_coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_coroutines) if (c.m_owner == this) c.m_done = true;
		}

		/// <summary>
		/// Invoke runs as a coroutine here, so StopAllCoroutines cancels it, unlike Unity, where
		/// only CancelInvoke stops a pending Invoke.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Send(this, methodName, null);
		}
	}
}
