// Stand-in for UnityEngine.Coroutine and the yield instructions: stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		internal int m_frame = Time.frameCount;
		public bool allowSceneActivation = true;
		public bool isDone { get { return m_isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		object m_wait;
		float m_until;
		int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		// Runs the routine until it yields something to wait for, or ends.
		internal void Step()
		{
			while (m_stack.Count > 0 && !m_done)
			{
				IEnumerator e = m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Engine.Report(ex); m_done = true; return; }
				if (!more) { m_stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { m_stack.Push((IEnumerator)y); continue; }
				m_wait = y;
				m_frame = Time.frameCount;
				if (y is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			m_done = true;
		}

		bool Ready(bool endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || m_frame >= Time.frameCount) return false;
			if (m_wait is WaitForSeconds) return Time.time >= m_until;
			if (m_wait is Coroutine) return ((Coroutine)m_wait).m_done;
			if (m_wait is AsyncOperation) return ((AsyncOperation)m_wait).isDone;
			if (m_wait is CustomYieldInstruction) return !((CustomYieldInstruction)m_wait).keepWaiting;
			return true;
		}

		internal static void RunPhase(bool endOfFrame)
		{
			foreach (Coroutine c in Engine.s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
		}
	}

	public static class Time
	{
		const float Frame = 1f / 60f;
		static float s_time, s_unscaled, s_delta;
		static int s_frames;
		public static float timeScale = 1f;
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_delta; } }
		public static float unscaledTime { get { return s_unscaled; } }
		public static float unscaledDeltaTime { get { return s_frames > 0 ? Frame : 0f; } }
		public static int frameCount { get { return s_frames; } }

		internal static void Reset() { s_time = s_unscaled = s_delta = 0f; s_frames = 0; timeScale = 1f; }
		internal static void Advance()
		{
			s_frames++;
			s_unscaled = s_frames * Frame;
			s_delta = Frame * timeScale;
			s_time += s_delta;
		}
	}
}
