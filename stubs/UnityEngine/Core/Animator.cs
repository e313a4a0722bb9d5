// Stand-in for UnityEngine.Animator: no clips; remembers the state last played or triggered and its time.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal float m_time;
		public float normalizedTime { get { return m_time; } }
		public int shortNameHash { get { return m_hash; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
	}

	public class AnimatorControllerParameter
	{
		public string name;
	}

	public class AnimationEvent
	{
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		int m_state;
		float m_base, m_since, m_speed = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public float speed
		{
			get { return m_speed; }
			set { m_base = Elapsed(); m_since = Time.time; m_speed = value; }
		}
		float Elapsed() { return m_base + (Time.time - m_since) * m_speed; }

		public bool isInitialized { get { return isActiveAndEnabled; } }
		public int layerCount { get { return 1; } }
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> r = new List<AnimatorControllerParameter>();
				foreach (string k in m_params.Keys) r.Add(new AnimatorControllerParameter { name = k });
				return r.ToArray();
			}
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash != 0) m_state = stateNameHash;
			m_base = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
			m_since = Time.time;
		}
		public void Rebind() { m_state = 0; Play(0); }

		public void SetTrigger(string name) { m_params[name] = true; Play(name); }
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetInteger(string name, int value) { m_params[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo s = new AnimatorStateInfo();
			s.m_hash = m_state;
			s.m_time = Elapsed();
			return s;
		}
	}
}
