// Stand-in for the Unity engine's coroutine types (the engine can't be had here): Coroutine, the
// yield instructions and AsyncOperation. The frame loop (EngineLoop) resumes a coroutine when what
// it waits on is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// A running routine: a stack of IEnumerators (a nested IEnumerator runs as part of it) and what
	/// its top one waits on.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		#region Variable
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_methodName;
		private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		private object m_waitFor;
		private int m_waitFrame;
		private float m_waitUntilTime;
		internal bool m_done;
		#endregion

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_root = routine;
			m_methodName = MethodNameOf(routine);
			m_stack.Push(routine);
		}

		/// <summary>
		/// The compiler names an iterator's class "&lt;Method&gt;d__N"; StopCoroutine(string) reads it.
		/// </summary>
		private static string MethodNameOf(IEnumerator routine)
		{
			string typeName = routine.GetType().Name;
			int start = typeName.IndexOf('<'), end = typeName.IndexOf('>');
			return start >= 0 && end > start ? typeName.Substring(start + 1, end - start - 1) : typeName;
		}

		internal bool WaitsForEndOfFrame { get { return m_waitFor is WaitForEndOfFrame; } }

		/// <summary>
		/// True when what the routine waits on is over, in the frame loop's normal pass.
		/// </summary>
		internal bool IsReady()
		{
			if (m_done)
			{
				return false;
			}
			object wait = m_waitFor;
			if (wait == null)
			{
				return Time.frameCount > m_waitFrame;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= m_waitUntilTime;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			if (wait is WaitForEndOfFrame)
			{
				return false;
			}
			return Time.frameCount > m_waitFrame;
		}

		/// <summary>
		/// Runs the routine up to its next yield.
		/// </summary>
		internal void Step()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
					Finish();
					return;
				}
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}

				object current = top.Current;
				if (current is IEnumerator)
				{
					m_stack.Push((IEnumerator)current);
					continue;
				}
				m_waitFor = current;
				m_waitFrame = Time.frameCount;
				if (current is WaitForSeconds)
				{
					m_waitUntilTime = Time.time + ((WaitForSeconds)current).m_Seconds;
				}
				return;
			}
		}

		internal void Stop()
		{
			Finish();
		}

		private void Finish()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_WaitUntilTime = -1.0f;

		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		/// <summary>
		/// The end time is taken at the first check, so the instruction can be yielded again.
		/// </summary>
		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0.0f)
				{
					m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
				}
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
				if (!wait)
				{
					m_WaitUntilTime = -1.0f;
				}
				return wait;
			}
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// A wait that lasts while keepWaiting is true; as an IEnumerator it runs inside the coroutine.
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	/// <summary>
	/// A load or request that finishes later; a coroutine that yields it resumes once isDone.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		private Action<AsyncOperation> m_completed;

		public bool isDone { get { return IsDone(); } }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		/// <summary>
		/// Called once the operation is done (at once when it already is).
		/// </summary>
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (isDone)
				{
					value(this);
					return;
				}
				m_completed += value;
				EngineLoop.WatchCompletion(this);
			}
			remove { m_completed -= value; }
		}

		protected virtual bool IsDone()
		{
			return m_done;
		}

		internal void Complete()
		{
			progress = 1.0f;
			m_done = true;
			InvokeCompleted();
		}

		internal void InvokeCompleted()
		{
			Action<AsyncOperation> callbacks = m_completed;
			m_completed = null;
			if (callbacks != null)
			{
				callbacks(this);
			}
		}
	}
}
