// Part of the Unity engine stand-in: finds a script's message methods by name (private ones
// too), as the engine does for Awake, Update, SendMessage, Invoke and the rest.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> g_methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		/// <summary>
		/// The methods of that name, the most derived first, with no parameter or one.
		/// </summary>
		private static List<MethodInfo> Find(Type type, string name)
		{
			Dictionary<string, List<MethodInfo>> byName;
			if (!g_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, List<MethodInfo>>();
				g_methods[type] = byName;
			}
			List<MethodInfo> methods;
			if (!byName.TryGetValue(name, out methods))
			{
				methods = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(FLAGS))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
							&& !methods.Exists(k => k.GetBaseDefinition() == m.GetBaseDefinition()))
						{
							methods.Add(m);
						}
					}
				}
				byName[name] = methods;
			}
			return methods;
		}

		private static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo noParameter = null;
			foreach (MethodInfo m in Find(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					noParameter = noParameter ?? m;
				}
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))
				{
					if (value != null || noParameter == null)
					{
						return m;
					}
				}
			}
			return noParameter;
		}

		/// <summary>
		/// Calls the named method if the object has one; false when it has none. An exception the
		/// method throws is logged, as the engine does, and kept in EngineLoop.Exceptions.
		/// </summary>
		public static bool Call(object target, string name, object value, bool allowParameter)
		{
			MethodInfo m = Pick(target.GetType(), name, allowParameter ? value : null);
			if (m == null)
			{
				return false;
			}
			Run(target, m, value);
			return true;
		}

		public static object Invoke(object target, string name, object value)
		{
			MethodInfo m = Pick(target.GetType(), name, value);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which does not exist.");
				return null;
			}
			return Run(target, m, value);
		}

		private static object Run(object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				EngineLoop.Report(e.InnerException ?? e);
				return null;
			}
		}
	}
}
