// Stand-in for Unity's coroutines: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float p_seconds)
		{
			m_seconds = p_seconds;
		}
	}

	// a running routine; a yielded IEnumerator runs nested inside it
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal bool m_isDone;
		private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		private object m_wait;
		private int m_waitFrame;
		private float m_resumeTime;

		internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine)
		{
			m_owner = p_owner;
			m_stack.Push(p_routine);
		}

		// null and other values: the next frame after Update; WaitForEndOfFrame: after OnGUI; WaitForSeconds: game time; WWW: when done
		internal bool IsReady(bool p_isEndOfFrame)
		{
			if (p_isEndOfFrame || m_wait is WaitForEndOfFrame) { return p_isEndOfFrame && m_wait is WaitForEndOfFrame; }
			if (m_waitFrame >= Time.frameCount) { return false; }
			if (m_wait is WaitForSeconds) { return Time.time >= m_resumeTime; }
			if (m_wait is WWW www) { return www.isDone; }
			if (m_wait is Coroutine coroutine) { return coroutine.m_isDone; }
			return true;
		}

		// runs the routine to its next yield; an exception ends it
		internal void Step()
		{
			while (!m_isDone && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool hasNext;
				try
				{
					hasNext = top.MoveNext();
				}
				catch (Exception e)
				{
					PlayerLoop.PrintException(e);
					break;
				}
				if (!hasNext)
				{
					m_stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				m_wait = top.Current;
				m_waitFrame = Time.frameCount;
				if (m_wait is WaitForSeconds wait) { m_resumeTime = Time.time + wait.m_seconds; }
				return;
			}
			m_isDone = true;
		}
	}
}
