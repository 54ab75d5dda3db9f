// Part of the Unity engine stand-in: Instantiate's copy of an object tree. As the engine copies
// serialized data, a clone's fields get the original's values, with references to objects inside
// the copied tree pointed at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				// An object that is neither a GameObject nor a Component gets only a shallow
				// MemberwiseClone here, so any list, array or class it holds stays shared with the
				// original. Unity instead makes a new object from the original's serialized data.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject source = go ?? component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			EngineLoop.BeginPrefab();
			try
			{
				clone = CopyTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				{
					if (pair.Key is Component && !(pair.Key is Transform))
					{
						CopyFields(pair.Key, pair.Value, map);
					}
				}
			}
			finally
			{
				EngineLoop.EndPrefab();
			}
			clone.name = source.name + "(Clone)";

			SetScene(clone);
			clone.transform.m_parent = null;
			if (parent != null)
			{
				clone.transform.SetParent(parent, worldPositionStays);
			}
			else
			{
				EngineLoop.AddRoot(clone);
			}
			EngineLoop.RefreshTree(clone);
			return go != null ? clone : (Object)map[component];
		}

		public static void Place(Object clone, Vector3 position, Quaternion rotation)
		{
			Transform t = clone is GameObject ? ((GameObject)clone).transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
		}

		private static void SetScene(GameObject go)
		{
			go.m_isPrefab = false;
			go.m_scene = SceneManagement.SceneManager.GetActiveScene();
			foreach (Transform child in go.transform.m_children)
			{
				SetScene(child.gameObject);
			}
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			copy.m_isPlaceholder = source.m_isPlaceholder;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;

			RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.anchorMin = from.anchorMin;
			to.anchorMax = from.anchorMax;
			to.pivot = from.pivot;
			to.sizeDelta = from.sizeDelta;
			map[from] = to;

			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_gameObject = copy;
				copy.m_components.Add(cc);
				if (c is Behaviour)
				{
					((Behaviour)cc).enabled = ((Behaviour)c).enabled;
				}
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.m_parent = to;
				to.m_children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Copies the serialized fields: a script's public and [SerializeField] fields, and every
		/// field of the engine's own components. The engine's bookkeeping and event listeners stay
		/// the clone's own.
		/// </summary>
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(FLAGS))
				{
					if (f.IsLiteral || !(engineType || IsSerialized(f)))
					{
						continue;
					}
					if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
					{
						CopyPersistentCalls((Events.UnityEventBase)f.GetValue(from), (Events.UnityEventBase)f.GetValue(to), map);
						continue;
					}
					if (f.IsInitOnly || IsEvent(f.FieldType))
					{
						continue;
					}
					object value = f.GetValue(from);
					if (IsCopied(value))
					{
						f.SetValue(to, CopyValue(value, map, 0));
					}
				}
			}
		}

		/// <summary>
		/// An event's persistent calls go to the clone's own event, pointed at the copies of their
		/// targets; its runtime listeners stay the original's.
		/// </summary>
		private static void CopyPersistentCalls(Events.UnityEventBase from, Events.UnityEventBase to, Dictionary<Object, Object> map)
		{
			if (from == null || to == null || from == to)
			{
				return;
			}
			foreach (Events.UnityEventBase.PersistentCall call in from.m_PersistentCalls)
			{
				Object target;
				to.AddPersistentCall(call.target != null && map.TryGetValue(call.target, out target) ? target : call.target, call.methodName, call.argument);
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		/// <summary>
		/// Values the engine serializes; anything else (a dictionary, a cache) stays the clone's own.
		/// </summary>
		private static bool IsCopied(object value)
		{
			if (value == null || value is string || value is Object || value is Array || value.GetType().IsValueType)
			{
				return true;
			}
			Type type = value.GetType();
			return (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(type);
		}

		private static bool IsSerializableClass(Type type)
		{
			return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		private static bool IsEvent(Type t)
		{
			return t.Namespace == "UnityEngine.Events" || typeof(Delegate).IsAssignableFrom(t);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			// Past nesting depth 8, the original array, list or class is put into the clone as it
			// is, so clone and original share it from there down. Unity copies every serialized
			// level and shares nothing.
			if (depth > 8)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type, true);
				if (value is Events.UnityEventBase)
				{
					// An event held in a serialized class (an EventTrigger's entry): its persistent
					// calls, retargeted.
					CopyPersistentCalls((Events.UnityEventBase)value, (Events.UnityEventBase)copy, map);
					return copy;
				}
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(FLAGS))
					{
						if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false))
						{
							f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
						}
					}
				}
				return copy;
			}
			return value;
		}
	}
}
