// Stand-in for the Unity engine's UnityEngine.Events.UnityEvent family (the engine can't be had here):
// a real listener list, called in the order the listeners were added, after the persistent calls
// (a target object and a method name, as a prefab's inspector sets them; Instantiate retargets them).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	#region UnityEventBase
	/// <summary>
	/// Base of every UnityEvent: holds the runtime listeners in the order they were added.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_Calls = new List<Delegate>();
		internal readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary> A persistent call: a method on a target, with the argument the inspector set (or none). </summary>
		internal class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		/// <summary> The argument of a persistent call that is passed the event's own value (a slider's). </summary>
		internal static readonly object EVENT_VALUE = new object();

		/// <summary> Adds a persistent call: the method of that name on target, with the argument (null: none). </summary>
		internal void AddPersistentCall(Object target, string methodName, object argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		/// <summary> Calls the persistent calls whose target still lives. </summary>
		protected void InvokePersistent(object value = null)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target != null)
					Messages.Invoke(call.target, call.methodName, call.argument == EVENT_VALUE ? value : call.argument);
			}
		}

		/// <summary> Adds a listener at the end of the list. </summary>
		protected void AddCall(Delegate call)
		{
			if (call != null)
				m_Calls.Add(call);
		}

		/// <summary> Removes every entry equal to the given listener. </summary>
		protected void RemoveCall(Delegate call)
		{
			if (call != null)
				m_Calls.RemoveAll(c => c.Equals(call));
		}

		/// <summary> A copy of the listeners, so a listener may add or remove others while the event runs. </summary>
		protected Delegate[] GetCalls()
		{
			return m_Calls.ToArray();
		}

		/// <summary> Removes every runtime listener. </summary>
		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		/// <summary> The number of persistent (inspector) calls. </summary>
		public int GetPersistentEventCount()
		{
			return m_PersistentCalls.Count;
		}
	}
	#endregion

	#region UnityEvent
	/// <summary> An event with no arguments. </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		/// <summary> Calls every listener in order. </summary>
		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate d in GetCalls())
				((UnityAction)d)();
		}
	}

	/// <summary> An event with one argument. </summary>
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		/// <summary> Calls every listener in order. </summary>
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (Delegate d in GetCalls())
				((UnityAction<T0>)d)(arg0);
		}
	}

	/// <summary> An event with two arguments. </summary>
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

		/// <summary> Calls every listener in order. </summary>
		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokePersistent();
			foreach (Delegate d in GetCalls())
				((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}

	/// <summary> An event with three arguments. </summary>
	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

		/// <summary> Calls every listener in order. </summary>
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			InvokePersistent();
			foreach (Delegate d in GetCalls())
				((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
		}
	}

	/// <summary> An event with four arguments. </summary>
	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }

		/// <summary> Calls every listener in order. </summary>
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
		{
			InvokePersistent();
			foreach (Delegate d in GetCalls())
				((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
		}
	}
	#endregion
}
