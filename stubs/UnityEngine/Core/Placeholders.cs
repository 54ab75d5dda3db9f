// Part of the Unity engine stand-in: blank placeholders for the game's missing art and prefabs.
// A path that holds nothing gives a blank object of the asked type; a blank prefab's GetComponent<T>
// gives a T whose serialized engine-object fields hold blank objects, so a screen opens with empty
// art, and it carries the game's script named as the prefab; a game script's button handlers get
// blank buttons that call them. An array of parts holds a few blank parts; lists stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
		/// <summary>
		/// How many blank parts an array of parts holds (the game indexes fixed arrays up to 3).
		/// </summary>
		private const int BLANK_ARRAY_LENGTH = 4;
		private static readonly List<Type> g_filling = new List<Type>();
		private static readonly Dictionary<string, Type> g_scripts = new Dictionary<string, Type>();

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
					Type script = ScriptNamed(name);
					if (script != null)
					{
						prefab.GetComponent(script);
					}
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
		/// The game's script named as a prefab (a prefab's root script bears its name), or null.
		/// </summary>
		private static Type ScriptNamed(string prefabName)
		{
			Type found;
			if (!g_scripts.TryGetValue(prefabName, out found))
			{
				found = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
					.FirstOrDefault(t => string.Equals(t.Name, prefabName, StringComparison.OrdinalIgnoreCase) && t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && CanMake(t));
				g_scripts[prefabName] = found;
			}
			return found;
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
				if (type.Namespace == null && type.Assembly != typeof(Object).Assembly)
				{
					AddHandlerButtons(component);
				}
			}
			finally
			{
				g_filling.Remove(type);
			}
		}

		/// <summary>
		/// A blank part of a placeholder: an empty child object, itself a placeholder, sent no
		/// messages until its owner's are.
		/// </summary>
		public static GameObject AddBlankChild(GameObject owner, string name)
		{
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
			return child;
		}

		/// <summary>
		/// A game script's button handlers (its public OnButton... methods without parameters) get
		/// a blank button each, named as the handler, whose click calls it, as the prefab's buttons
		/// did.
		/// </summary>
		private static void AddHandlerButtons(Component component)
		{
			foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!m.Name.StartsWith("OnButton") || m.GetParameters().Length != 0 || m.IsSpecialName
					|| component.transform.m_children.Exists(t => t.name == m.Name))
				{
					continue;
				}
				UI.Button button = (UI.Button)AddBlankChild(component.gameObject, m.Name).AttachComponent(typeof(UI.Button));
				button.onClick.AddPersistentCall(component, m.Name);
			}
		}

		private static object BlankFor(Type fieldType, string name, GameObject owner)
		{
			if (fieldType.IsArray)
			{
				// A prefab's array of parts (tabs, stars, slots) is indexed by number; a blank one
				// holds a few blank parts, as many as the game's fixed indexes reach.
				Type elementType = fieldType.GetElementType();
				object first = BlankFor(elementType, name + "[0]", owner);
				Array array = Array.CreateInstance(elementType, first == null ? 0 : BLANK_ARRAY_LENGTH);
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(i == 0 ? first : BlankFor(elementType, name + "[" + i + "]", owner), i);
				}
				return array;
			}
			if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
			{
				// A serialized list of parts is a prefab's array too: as many blank parts.
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(fieldType);
				Array parts = (Array)BlankFor(fieldType.GetGenericArguments()[0].MakeArrayType(), name, owner);
				foreach (object part in parts)
				{
					list.Add(part);
				}
				return list;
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
				GameObject child = AddBlankChild(owner, name);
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
