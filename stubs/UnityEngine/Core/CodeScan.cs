// Part of the Unity engine stand-in: reads a script's compiled code (its IL) for what the blank
// prefabs can learn from it, as a prefab's author knew it: the types a script's code names (casts,
// generic arguments, the objects it makes), the fields it sets, the components it asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	internal static class CodeScan
	{
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<short, OpCode> g_opCodes = new Dictionary<short, OpCode>();
		private static readonly Dictionary<Type, List<KeyValuePair<OpCode, object>>> g_scanned = new Dictionary<Type, List<KeyValuePair<OpCode, object>>>();
		private static HashSet<object> g_called;
		private static Dictionary<FieldInfo, Type> g_buttonsTaken;

		static CodeScan()
		{
			foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode op = (OpCode)f.GetValue(null);
				g_opCodes[op.Value] = op;
			}
		}

		/// <summary>
		/// Each instruction of the type's methods (its nested types' too: lambdas, iterators) that
		/// names a type, a method, a field or a string, with what it names (and each switch, with its
		/// case count; each taking one away or adding one, with 1).
		/// </summary>
		public static List<KeyValuePair<OpCode, object>> Scan(Type type)
		{
			List<KeyValuePair<OpCode, object>> found;
			if (!g_scanned.TryGetValue(type, out found))
			{
				found = g_scanned[type] = Collect(type, true);
			}
			return found;
		}

		/// <summary>
		/// The instructions of the type's methods and nested types, without its own constructors
		/// (where a field's initializer, as "= null", stores into it).
		/// </summary>
		public static List<KeyValuePair<OpCode, object>> ScanMethods(Type type)
		{
			return Collect(type, false);
		}

		/// <summary>
		/// The instructions of the type's methods, then of its constructors when asked, then of its
		/// nested types.
		/// </summary>
		private static List<KeyValuePair<OpCode, object>> Collect(Type type, bool constructors)
		{
			List<KeyValuePair<OpCode, object>> found = new List<KeyValuePair<OpCode, object>>();
			foreach (MethodBase m in type.GetMethods(FLAGS))
			{
				ScanMethod(m, found);
			}
			foreach (MethodBase m in constructors ? type.GetConstructors(FLAGS) : new ConstructorInfo[0])
			{
				ScanMethod(m, found);
			}
			foreach (Type nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
			{
				found.AddRange(Scan(nested));
			}
			return found;
		}

		/// <summary>
		/// The instructions of one method that name a type, a method or a field, and its switches
		/// with their case counts; when asked, the constants it loads too (an int's value, a real's
		/// op alone).
		/// </summary>
		public static void ScanMethod(MethodBase method, List<KeyValuePair<OpCode, object>> found, bool constants = false)
		{
			MethodBody body = method.GetMethodBody();
			byte[] il = body == null ? null : body.GetILAsByteArray();
			if (il == null)
			{
				return;
			}
			Type[] typeArgs = method.DeclaringType != null && method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
			Type[] methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
			int i = 0;
			short previous = 0;
			while (i < il.Length)
			{
				short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[++i]) : il[i];
				i++;
				OpCode op;
				if (!g_opCodes.TryGetValue(value, out op))
				{
					return;
				}
				bool byOne = (op == OpCodes.Sub || op == OpCodes.Add) && previous == OpCodes.Ldc_I4_1.Value;
				previous = value;
				if (constants && (op == OpCodes.Ldc_I4 || op == OpCodes.Ldc_I4_S || (value >= OpCodes.Ldc_I4_M1.Value && value <= OpCodes.Ldc_I4_8.Value) || op == OpCodes.Ldc_R4 || op == OpCodes.Ldc_R8))
				{
					found.Add(new KeyValuePair<OpCode, object>(op, op == OpCodes.Ldc_I4 ? BitConverter.ToInt32(il, i) : op == OpCodes.Ldc_I4_S ? (sbyte)il[i]
						: op.OperandType == OperandType.InlineNone ? value - OpCodes.Ldc_I4_0.Value : (object)null));
				}
				switch (op.OperandType)
				{
					case OperandType.InlineNone:
						if (byOne)
						{
							found.Add(new KeyValuePair<OpCode, object>(op, 1));
						}
						break;
					case OperandType.ShortInlineBrTarget:
					case OperandType.ShortInlineI:
					case OperandType.ShortInlineVar:
						i += 1;
						break;
					case OperandType.InlineVar:
						i += 2;
						break;
					case OperandType.InlineI8:
					case OperandType.InlineR:
						i += 8;
						break;
					case OperandType.InlineSwitch:
						found.Add(new KeyValuePair<OpCode, object>(op, BitConverter.ToInt32(il, i)));
						i += 4 + 4 * BitConverter.ToInt32(il, i);
						break;
					case OperandType.InlineString:
						found.Add(new KeyValuePair<OpCode, object>(op, method.Module.ResolveString(BitConverter.ToInt32(il, i))));
						i += 4;
						break;
					case OperandType.InlineType:
					case OperandType.InlineTok:
					case OperandType.InlineMethod:
					case OperandType.InlineField:
						try
						{
							found.Add(new KeyValuePair<OpCode, object>(op, method.Module.ResolveMember(BitConverter.ToInt32(il, i), typeArgs, methodArgs)));
						}
						catch (ArgumentException)
						{
						}
						i += 4;
						break;
					default:
						i += 4;
						break;
				}
			}
		}

		/// <summary>
		/// The methods that the game's or the engine's code calls (or takes as a delegate), and the
		/// names that it gives as strings (a message, an Invoke, an observer's handler).
		/// </summary>
		public static HashSet<object> Called(Assembly game)
		{
			if (g_called == null)
			{
				List<KeyValuePair<OpCode, object>> code = new List<KeyValuePair<OpCode, object>>();
				foreach (Type t in game.GetTypes().Concat(typeof(CodeScan).Assembly.GetTypes()))
				{
					foreach (MethodBase m in t.GetMethods(FLAGS).Cast<MethodBase>().Concat(t.GetConstructors(FLAGS)))
					{
						ScanMethod(m, code);
					}
				}
				g_called = new HashSet<object>(code.Where(i => i.Value is string || i.Value is MethodBase).Select(i => i.Value));
				// A part's field, then GetComponent<T>() of a button type.
				g_buttonsTaken = new Dictionary<FieldInfo, Type>();
				for (int i = 1; i < code.Count; i++)
				{
					MethodInfo m = code[i].Value as MethodInfo;
					if (code[i - 1].Key == OpCodes.Ldfld && m != null && m.Name == "GetComponent" && m.IsGenericMethod && typeof(UI.Button).IsAssignableFrom(m.GetGenericArguments()[0]))
					{
						g_buttonsTaken[(FieldInfo)code[i - 1].Value] = m.GetGenericArguments()[0];
					}
				}
			}
			return g_called;
		}

		/// <summary>
		/// The parts whose button the game's code takes (a field's GetComponent&lt;UIButton&gt;(), as
		/// the tutorial unlocks the HUD's shop button from tsShop), with the button's type.
		/// </summary>
		public static Dictionary<FieldInfo, Type> ButtonsTaken(Assembly game)
		{
			Called(game);
			return g_buttonsTaken;
		}

		/// <summary>
		/// The types the code names: the types it casts to, boxes, makes or asks for, the generic
		/// arguments of the methods it calls and of their types.
		/// </summary>
		public static HashSet<Type> NamedTypes(List<KeyValuePair<OpCode, object>> code)
		{
			HashSet<Type> types = new HashSet<Type>();
			foreach (KeyValuePair<OpCode, object> instruction in code)
			{
				Type type = instruction.Value as Type;
				MethodBase method = instruction.Value as MethodBase;
				if (type != null)
				{
					types.Add(type);
				}
				else if (method != null)
				{
					types.Add(method.DeclaringType);
					types.UnionWith(method.DeclaringType.GetGenericArguments());
					if (method.IsGenericMethod)
					{
						types.UnionWith(method.GetGenericArguments());
					}
				}
			}
			return types;
		}
	}
}
