// Stand-in for the Unity engine's UnityEngine.Component, Behaviour and MonoBehaviour (the engine
// can't be had here): components of a GameObject; MonoBehaviour gets the engine's messages,
// coroutines and delayed calls from the frame loop (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		#region Properties
		/// <summary>
		/// m_gameObject is never cleared on destroy, so gameObject, transform, name and tag still
		/// answer on a destroyed component. Unity throws MissingReferenceException when these are
		/// read on a destroyed object.
		/// </summary>
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		#endregion

		#region Components
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_gameObject.GetComponentsInChildren(includeInactive, result); }
		public void GetComponentsInChildren<T>(List<T> result) { m_gameObject.GetComponentsInChildren(false, result); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }
		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }
		#endregion

		#region Messages
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
		#endregion

		internal override void OnEngineDestroy()
		{
			if (m_destroyed)
			{
				return;
			}
			// The Transform stays the object's first component, so a destroyed object (and a script's
			// OnDestroy while its object goes) still reads its transform.
			if (!(this is Transform))
			{
				m_gameObject.m_components.Remove(this);
			}
			base.OnEngineDestroy();
		}
	}

	public class Behaviour : Component
	{
		private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				EngineLoop.RefreshBehaviour(this as MonoBehaviour);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	/// <summary>
	/// A script. Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy and the
	/// application messages are found by name (private ones too) and called as the engine calls them.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		#region Engine state
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnabled;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		#endregion

		public bool useGUILayout { get; set; } = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		#region Coroutine
		/// <summary>
		/// Runs the routine at once up to its first yield; the frame loop resumes it from then on.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			m_coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result = Messages.Invoke(this, methodName, value);
			return StartCoroutine(result as IEnumerator);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
			{
				if (c.m_root == routine)
				{
					c.Stop();
				}
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
			{
				if (c.m_methodName == methodName)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
			{
				c.Stop();
			}
		}
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1.0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}
		#endregion

		internal override void OnEngineDestroy()
		{
			if (m_destroyed)
			{
				return;
			}
			if (m_onEnabled)
			{
				m_onEnabled = false;
				Messages.Call(this, "OnDisable", null, false);
			}
			StopAllCoroutines();
			EngineLoop.CancelInvoke(this, null);
			if (m_awoken)
			{
				Messages.Call(this, "OnDestroy", null, false);
			}
			base.OnEngineDestroy();
		}
	}
}
