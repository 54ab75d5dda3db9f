// Part of the Unity engine stand-in: blank placeholders for the game's missing art and prefabs.
// A path that holds nothing gives a blank object of the asked type; a blank prefab's GetComponent<T>
// gives a T whose serialized engine-object fields hold blank objects, so a screen opens with empty
// art. Arrays and lists stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// How deep blank parts are made inside blank parts (a part's own parts, and so on).
		/// </summary>
		private const int MAX_DEPTH = 4;
		private static readonly List<Type> g_filling = new List<Type>();

		public static bool CanMake(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		/// <summary>
		/// A blank asset of the type: a prefab (with the component when a component is asked for),
		/// or an empty asset such as a Sprite or an AudioClip. Null when the type can't be made.
		/// </summary>
		public static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				GameObject prefab;
				EngineLoop.BeginPrefab();
				try
				{
					prefab = new GameObject(name);
				}
				finally
				{
					EngineLoop.EndPrefab();
				}
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					return prefab;
				}
				return prefab.GetComponent(type);
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>
		/// Fills the empty serialized engine-object fields of a placeholder's component: a GameObject,
		/// Transform or component field gets a blank child object, an asset field a blank asset, an
		/// array or list field an empty one.
		/// </summary>
		public static void Fill(Component component)
		{
			Type type = component.GetType();
			if (g_filling.Count >= MAX_DEPTH || g_filling.Contains(type))
			{
				return;
			}
			g_filling.Add(type);
			try
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(FLAGS))
					{
						if (f.IsInitOnly || f.IsLiteral || !Cloner.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false) || f.GetValue(component) != null)
						{
							continue;
						}
						object blank = BlankFor(f.FieldType, f.Name, component.gameObject);
						if (blank != null)
						{
							f.SetValue(component, blank);
						}
					}
				}
			}
			finally
			{
				g_filling.Remove(type);
			}
		}

		private static object BlankFor(Type fieldType, string name, GameObject owner)
		{
			if (fieldType.IsArray)
			{
				return Array.CreateInstance(fieldType.GetElementType(), 0);
			}
			if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(fieldType);
			}
			if (!typeof(Object).IsAssignableFrom(fieldType))
			{
				return null;
			}
			if (fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType))
			{
				if (fieldType != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(fieldType) && !CanMake(fieldType))
				{
					return null;
				}
				GameObject child;
				if (owner.m_isPrefab)
				{
					EngineLoop.BeginPrefab();
				}
				try
				{
					child = new GameObject(name);
				}
				finally
				{
					if (owner.m_isPrefab)
					{
						EngineLoop.EndPrefab();
					}
				}
				child.m_isPlaceholder = true;
				child.transform.m_parent = owner.transform;
				owner.transform.m_children.Add(child.transform);
				EngineLoop.RemoveRoot(child);
				if (fieldType == typeof(GameObject))
				{
					return child;
				}
				if (typeof(Transform).IsAssignableFrom(fieldType))
				{
					return child.transform;
				}
				return child.AttachComponent(fieldType);
			}
			return Blank(fieldType, name);
		}
	}
}
