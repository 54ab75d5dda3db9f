// Stand-in for the Unity engine's UnityEngine.GameObject (the engine can't be had here): a node of
// the object tree holding components, with activation and the engine's messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		#region Variable
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		/// <summary>
		/// A prefab (or a part of one) lives outside the scenes: it gets no messages.
		/// </summary>
		internal bool m_isPrefab;
		/// <summary>
		/// A blank placeholder for missing art: GetComponent of a concrete type adds that component.
		/// </summary>
		internal bool m_isPlaceholder;
		internal Scene m_scene;
		#endregion

		#region Constructor
		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_isPrefab = EngineLoop.BuildingPrefab;
			m_isPlaceholder = EngineLoop.BuildingPrefab;
			m_scene = SceneManager.GetActiveScene();
			// Every object here gets a RectTransform, and the Cloner casts to it. In Unity, an
			// ordinary object has a plain Transform, and only UI objects have a RectTransform.
			Transform t = new RectTransform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (!m_isPrefab)
			{
				EngineLoop.AddRoot(this);
			}
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}
		#endregion

		#region Properties
		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_isPrefab || !m_activeSelf)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Scene scene { get { return m_scene; } }
		#endregion

		#region Activation
		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			m_activeSelf = value;
			EngineLoop.RefreshTree(this);
		}

		/// <summary>
		/// This is plain string equality, so an undefined tag just gives false. Unity throws for a
		/// tag not defined in the tag manager.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AttachComponent(componentType);
			EngineLoop.RefreshTree(this);
			return c;
		}

		/// <summary>
		/// Makes and attaches a component without sending messages; a placeholder's component gets
		/// its serialized fields filled with blank objects first.
		/// </summary>
		internal Component AttachComponent(Type componentType)
		{
			// Asking for a Transform (or a RectTransform) returns the existing transform. Unity
			// adds no second Transform and returns null instead.
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			EngineLoop.TreeChanged();
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (t != null && GetComponentExisting(t) == null && !t.IsAbstract)
					{
						AttachComponent(t);
					}
				}
			}
			if (m_isPlaceholder)
			{
				Placeholders.Fill(c);
			}
			return c;
		}

		internal Component GetComponentExisting(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = GetComponentExisting(type);
			if (c == null && m_isPlaceholder && !m_destroyed && Placeholders.CanMake(type))
			{
				c = AttachComponent(type);
				EngineLoop.RefreshTree(this);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = (T)(object)GetComponentExisting(typeof(T));
			return component != null;
		}

		public Component[] GetComponents(Type type)
		{
			return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		/// <summary>
		/// The object's own component, even while it is inactive (the game takes a hidden pooled
		/// tile's renderer so), else the first of its active children's (all with includeInactive).
		/// </summary>
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component own = GetComponent(type);
			if (own != null || !(includeInactive || activeInHierarchy || m_isPrefab))
			{
				return own;
			}
			foreach (Transform child in transform.m_children.ToArray())
			{
				if (!includeInactive && !child.gameObject.activeSelf && !m_isPrefab)
				{
					continue;
				}
				Component c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> result)
		{
			GetComponentsInChildren(false, result);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !m_activeSelf)
			{
				return;
			}
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.m_children.ToArray())
			{
				child.gameObject.CollectInChildren(type, includeInactive, found);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		/// <summary>
		/// Inactive parents are searched too, because GetComponentExisting does not look at
		/// activation. Unity's GetComponentInParent returns only components on active GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponentExisting(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					found.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
		#endregion

		#region Messages
		/// <summary>
		/// Calls the method of that name (public or not) on every behaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_destroyed)
					{
						received |= Messages.Call(c, methodName, value, true);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// options is ignored: each object is sent DontRequireReceiver, so no error is ever logged
		/// when nothing receives. In Unity, RequireReceiver reports a missing receiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// options is passed down but never used for this object's own send, so, unlike Unity with
		/// RequireReceiver, no missing-receiver error is ever logged.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.m_children.ToArray())
			{
				child.gameObject.BroadcastMessage(methodName, parameter, options);
			}
		}
		#endregion

		#region Find
		/// <summary>
		/// The active object of that name (or "a/b" path from a root) in the loaded scenes.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in EngineLoop.Roots())
				{
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			return EngineLoop.AllSceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.AllSceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
		#endregion

		#region Destroy
		internal override void OnEngineDestroy()
		{
			foreach (Transform child in transform.m_children.ToArray())
			{
				child.gameObject.OnEngineDestroy();
			}
			foreach (Component c in m_components.ToArray())
			{
				c.OnEngineDestroy();
			}
			base.OnEngineDestroy();
		}
		#endregion
	}
}
