// Stand-in for the Unity engine's UnityEngine.Object (the engine can't be had here): the base of
// every engine object, with the engine's null semantics (a destroyed object equals null),
// destruction at the end of the frame, Instantiate and the object lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	/// <summary>
	/// Base of every engine object. Once destroyed it compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		#region Variable
		private static int g_nextInstanceID = 1;
		private readonly int m_instanceID = g_nextInstanceID++;
		private string m_name = string.Empty;
		internal bool m_destroyed;
		internal bool m_destroyPending;
		#endregion

		#region Properties
		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }
		#endregion

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		#region Null semantics
		private static bool IsNullOrDestroyed(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNullOrDestroyed(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNullOrDestroyed(a), bNull = IsNullOrDestroyed(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}
		#endregion

		#region Destroy
		/// <summary>
		/// Destroys at the end of the frame (or after t seconds); until then the object still lives.
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			if (IsNullOrDestroyed(obj))
			{
				return;
			}
			if (t > 0.0f)
			{
				EngineLoop.DestroyAfter(obj, t);
				return;
			}
			EngineLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (IsNullOrDestroyed(obj))
			{
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		[Obsolete("use Object.Destroy")]
		public static void DestroyObject(Object obj, float t = 0.0f)
		{
			Destroy(obj, t);
		}

		/// <summary>
		/// Called when the object is really destroyed; GameObject and Component tear down their parts.
		/// </summary>
		internal virtual void OnEngineDestroy()
		{
			m_destroyed = true;
			EngineLoop.TreeChanged();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone(original, null, false);
			Cloner.Place(clone, position, rotation);
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			Object clone = Cloner.Clone(original, parent, false);
			Cloner.Place(clone, position, rotation);
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>
		/// Active objects of the loaded scenes (and their components) that are of the type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			EngineLoop.VisitSceneObjects(go =>
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						found.Add(c);
					}
				}
			});
			return found.ToArray();
		}
		#endregion
	}
}
