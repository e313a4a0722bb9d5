// Stand-in for UnityEngine.Input: one pointer (mouse and touch 0) and keys, set by the host for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 s_pos, s_prevPos, s_nextPos;
		static bool s_down, s_wasDown, s_nextDown;
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>(), s_taps = new HashSet<KeyCode>();

		// Host/test side: the state the next frame sees.
		public static void SetMouse(Vector3 position, bool down) { s_nextPos = position; s_nextDown = down; }
		public static void SetKeyDown(KeyCode key) { s_nextKeys.Add(key); s_taps.Add(key); }

		internal static void Reset()
		{
			s_pos = s_prevPos = s_nextPos = new Vector3(0f, 0f, 0f);
			s_down = s_wasDown = s_nextDown = false;
			s_keys.Clear(); s_prevKeys.Clear(); s_nextKeys.Clear(); s_taps.Clear();
		}
		internal static void NextFrame()
		{
			s_prevPos = s_pos; s_pos = s_nextPos;
			s_wasDown = s_down; s_down = s_nextDown;
			s_prevKeys = s_keys;
			s_keys = new HashSet<KeyCode>(s_nextKeys);
			foreach (KeyCode k in s_taps) s_nextKeys.Remove(k);
			s_taps.Clear();
		}

		public static Vector3 mousePosition { get { return s_pos; } }
		/// <summary>
		/// Only button 0 is tracked, so any other button always reads false, unlike Unity, which
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_wasDown; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }

		public static int touchCount { get { return s_down || s_wasDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			Touch t = new Touch();
			t.position = new Vector2(s_pos.x, s_pos.y);
			bool moved = s_pos.x != s_prevPos.x || s_pos.y != s_prevPos.y;
			t.phase = !s_down ? TouchPhase.Ended : !s_wasDown ? TouchPhase.Began : moved ? TouchPhase.Moved : TouchPhase.Stationary;
			return t;
		}
	}
}
