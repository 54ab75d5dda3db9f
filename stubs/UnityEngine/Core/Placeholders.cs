// Part of the Unity engine stand-in: blank placeholders for the game's missing art and prefabs.
// A path that holds nothing gives a blank object of the asked type; a blank prefab's GetComponent<T>
// gives a T whose serialized engine-object fields hold blank objects, so a screen opens with empty
// art, and it carries the game's script named as the prefab; a game script's button handlers get
// blank buttons that call them, and its own press handlers an EventTrigger. An array of parts holds
// a few blank parts; lists stay empty; a list's row template carries the row script found from the
// screen's code (CodeScan).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;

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
		/// How many blank parts an array of parts holds (the game indexes fixed arrays up to 3),
		/// unless the script tells otherwise (PartCount).
		/// </summary>
		private const int BLANK_ARRAY_LENGTH = 4;
		private static readonly Dictionary<Type, int> g_partCounts = new Dictionary<Type, int>();
		private static readonly List<Component> g_filling = new List<Component>();
		private static readonly Dictionary<string, Type> g_scripts = new Dictionary<string, Type>();
		private static readonly Dictionary<Type, Type> g_rowInterfaces = new Dictionary<Type, Type>();
		private static readonly Dictionary<string, Type> g_rowScripts = new Dictionary<string, Type>();
		private static readonly Dictionary<Type, Dictionary<string, string>> g_buttons = new Dictionary<Type, Dictionary<string, string>>();
		private static readonly Dictionary<Type, List<FieldInfo[]>> g_views = new Dictionary<Type, List<FieldInfo[]>>();
		private static readonly Regex PRESS = new Regex("^OnButton(Down|Up)(?![a-z])");
		private static Type[] g_gameTypes;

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
				found = GameTypes().FirstOrDefault(t => string.Equals(t.Name, prefabName, StringComparison.OrdinalIgnoreCase) && t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && CanMake(t));
				g_scripts[prefabName] = found;
			}
			return found;
		}

		/// <summary>
		/// The types of the game's scripts and of the plug-ins (every loaded assembly but the engine's).
		/// </summary>
		private static Type[] GameTypes()
		{
			if (g_gameTypes == null)
			{
				g_gameTypes = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => a != typeof(Object).Assembly && !a.IsDynamic)
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
					.ToArray();
			}
			return g_gameTypes;
		}

		/// <summary>
		/// Fills the empty serialized engine-object fields of a placeholder's component: a GameObject,
		/// Transform or component field gets a blank child object, an asset field a blank asset, an
		/// array or list field an empty one.
		/// </summary>
		public static void Fill(Component component)
		{
			BlankControl(component);
			Type type = component.GetType();
			if (g_filling.Count >= MAX_DEPTH || g_filling.Exists(c => c.GetType() == type))
			{
				return;
			}
			g_filling.Add(component);
			try
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(FLAGS))
					{
						if (f.IsInitOnly || f.IsLiteral || !Cloner.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)
							|| (f.FieldType == typeof(GameObject) && RowInterface(type) != null) || IsRuntimeReference(t, f))
						{
							continue;
						}
						object value = f.GetValue(component);
						if (value is Array)
						{
							FillEntries((Array)value, f.Name, component.gameObject);
						}
						if (value != null)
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
				g_filling.Remove(component);
			}
		}

		/// <summary>
		/// A blank scroll view gets a viewport as large as the screen, which holds as many rows as
		/// the screen shows, and a content in it that its drags move; a blank slider a handle on a
		/// track across it, which a finger drags (as the engine's default controls are made).
		/// </summary>
		private static void BlankControl(Component component)
		{
			UI.ScrollRect scroll = component as UI.ScrollRect;
			if (scroll != null && scroll.content == null)
			{
				RectTransform viewport = (RectTransform)AddBlankChild(component.gameObject, "Viewport").transform;
				// Hung from the list's upper-left corner, so its first row is where the list's was.
				viewport.anchorMin = viewport.anchorMax = viewport.pivot = new Vector2(0f, 1f);
				viewport.sizeDelta = new Vector2(Screen.width, Screen.height);
				viewport.anchoredPosition = Vector2.zero;
				scroll.viewport = viewport;
				// The content hangs from the viewport's upper-left corner, as in the engine's default
				// scroll view, so that a list's first row starts the view.
				RectTransform content = (RectTransform)AddBlankChild(viewport.gameObject, "Content").transform;
				content.anchorMin = new Vector2(0f, 1f);
				content.anchorMax = Vector2.one;
				content.pivot = new Vector2(0f, 1f);
				content.sizeDelta = Vector2.zero;
				content.anchoredPosition = Vector2.zero;
				scroll.content = content;
			}
			UI.Slider slider = component as UI.Slider;
			if (slider != null && slider.handleRect == null)
			{
				RectTransform track = (RectTransform)AddBlankChild(component.gameObject, "Handle Slide Area").transform;
				track.anchorMin = Vector2.zero;
				track.anchorMax = Vector2.one;
				track.sizeDelta = Vector2.zero;
				slider.handleRect = (RectTransform)AddBlankChild(track.gameObject, "Handle").transform;
			}
		}

		/// <summary>
		/// A field of a game script's type that its script's code or a derived script's sets (a tile's
		/// building, a walker's destination, a dragon's public building that a monster inherits): a
		/// reference to another object of the scene, which the prefab left empty. A field's
		/// initializer (its constructor's store) doesn't make it one.
		/// </summary>
		private static bool IsRuntimeReference(Type owner, FieldInfo f)
		{
			return f.FieldType.Namespace == null && f.FieldType.Assembly != typeof(Object).Assembly && typeof(Component).IsAssignableFrom(f.FieldType)
				&& GameTypes().Any(t => owner.IsAssignableFrom(t) && CodeScan.ScanMethods(t).Exists(i => i.Key == OpCodes.Stfld && f.Equals(i.Value)));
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
		/// A button handler of a game script: a public OnButton... or Click... method, or a screen's
		/// own public method (with no parameter or an index) that no code calls, as a prefab's button
		/// did (UIDock's GetTitem).
		/// </summary>
		private static bool IsHandler(Type script, MethodInfo m)
		{
			if (m.IsSpecialName)
			{
				return false;
			}
			if (m.Name.StartsWith("OnButton") || m.Name.StartsWith("Click"))
			{
				return true;
			}
			ParameterInfo[] parameters = m.GetParameters();
			HashSet<object> called = CodeScan.Called(script.Assembly);
			return m.DeclaringType == script && !m.IsVirtual && !m.IsGenericMethod && m.ReturnType == typeof(void)
				&& (parameters.Length == 0 || (parameters.Length == 1 && parameters[0].ParameterType == typeof(int)))
				&& script.GetCustomAttributesData().Any(a => a.AttributeType.Name == "UIAttribute") && !called.Contains(m) && !called.Contains(m.Name);
		}

		/// <summary>
		/// A game script's button handlers (IsHandler) get a blank button each, named as the handler,
		/// whose click calls it, as the prefab's buttons did; a part that is the handler's button
		/// (Buttons) is that button. A handler that
		/// takes an index gets a button for each index a blank array of parts holds, named with its
		/// index ("OnButtonBuy(0)"), passing it as the prefab's buttons passed theirs; one whose
		/// parameter is optional (a list's focus) gets one button, passing the default; one that
		/// takes a value is called by the moves of its slider (SliderFor).
		/// </summary>
		private static void AddHandlerButtons(Component component)
		{
			foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				ParameterInfo[] parameters = m.GetParameters();
				EventSystems.EventTriggerType pointerEvent;
				if (m.Name.StartsWith("OnPointer") && parameters.Length == 0 && Enum.TryParse(m.Name.Substring(2), out pointerEvent))
				{
					AddPointerEvent(component.gameObject, component, pointerEvent, m.Name);
					// The row's own button (a crop's buttonItem) covers its picture: a press on it is the row's.
					foreach (FieldInfo f in component.GetType().GetFields(FLAGS).Where(f => typeof(UI.Button).IsAssignableFrom(f.FieldType)))
					{
						Component button = f.GetValue(component) as Component;
						if (button != null && button.transform.IsChildOf(component.transform))
						{
							AddPointerEvent(button.gameObject, component, pointerEvent, m.Name);
						}
					}
				}
				if (!IsHandler(component.GetType(), m))
				{
					continue;
				}
				if (parameters.Length == 0 || parameters[0].IsOptional)
				{
					AddHandlerButton(component, m.Name, m.Name, parameters.Length == 0 ? null : parameters[0].DefaultValue);
				}
				else if (parameters.Length == 1 && parameters[0].ParameterType == typeof(int))
				{
					for (int i = 0; i < PartCount(component); i++)
					{
						AddHandlerButton(component, m.Name + "(" + i + ")", m.Name, i);
					}
				}
				else if (parameters.Length == 1 && parameters[0].ParameterType == typeof(float) && SliderFor(component, m.Name) != null)
				{
					SliderFor(component, m.Name).onValueChanged.AddPersistentCall(component, m.Name, Events.UnityEventBase.EVENT_VALUE);
				}
			}
		}

		/// <summary>
		/// The slider whose moves a handler that takes a value (OnButtonBGMVolume(float)) is called
		/// with, as the prefab wired it: of the script's sliders the one whose name shares most of
		/// the handler's words (slBGMVolume), or null.
		/// </summary>
		private static UI.Slider SliderFor(Component component, string handler)
		{
			List<string> words = Words(handler);
			return component.GetType().GetFields(FLAGS)
				.Where(f => f.FieldType == typeof(UI.Slider) && f.GetValue(component) != null && Words(f.Name).Any(words.Contains))
				.OrderByDescending(f => Words(f.Name).Count(words.Contains))
				.Select(f => (UI.Slider)f.GetValue(component))
				.FirstOrDefault();
		}

		/// <summary>
		/// How many parts the script's arrays and index buttons hold: as many as its own unserialized
		/// array made for them holds (new Graphic[3][], a row a part), else as many as the cases that
		/// its index handler (an OnButtonX(int), as the friend screen's five tabs), or a method of the
		/// game that it hands the index on to (the options' help tabs), switches over, and at least
		/// BLANK_ARRAY_LENGTH.
		/// </summary>
		private static int PartCount(Component component)
		{
			Type script = component.GetType();
			int count;
			if (!g_partCounts.TryGetValue(script, out count))
			{
				FieldInfo own = script.GetFields(FLAGS).FirstOrDefault(f => f.FieldType.IsArray && !Cloner.IsSerialized(f) && f.GetValue(component) != null
					&& typeof(Object).IsAssignableFrom(f.FieldType.GetElementType().IsArray ? f.FieldType.GetElementType().GetElementType() : f.FieldType.GetElementType()));
				if (own != null)
				{
					return g_partCounts[script] = ((Array)own.GetValue(component)).Length;
				}
				count = BLANK_ARRAY_LENGTH;
				foreach (MethodInfo m in script.GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					ParameterInfo[] parameters = m.GetParameters();
					if (m.Name.StartsWith("OnButton") && parameters.Length == 1 && parameters[0].ParameterType == typeof(int) && !parameters[0].IsOptional)
					{
						List<KeyValuePair<OpCode, object>> code = new List<KeyValuePair<OpCode, object>>();
						CodeScan.ScanMethod(m, code);
						foreach (MethodInfo callee in code.Select(i => i.Value as MethodInfo).Where(c => c != null && c.Module == script.Module
							&& c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(int)).ToList())
						{
							CodeScan.ScanMethod(callee, code);
						}
						count = code.Where(i => i.Key == OpCodes.Switch).Select(i => (int)i.Value).Aggregate(count, Math.Max);
					}
				}
				g_partCounts[script] = count;
			}
			return count;
		}

		/// <summary>
		/// A script's own press handler (a public OnPointerDown() or OnPointerUp() of a list row, an
		/// OnButtonDown...() of a button) is called by an EventTrigger on the object, as the prefab's
		/// trigger called it.
		/// </summary>
		private static void AddPointerEvent(GameObject pressed, Component component, EventSystems.EventTriggerType eventType, string handler)
		{
			EventSystems.EventTrigger trigger = pressed.GetComponentExisting(typeof(EventSystems.EventTrigger)) as EventSystems.EventTrigger
				?? (EventSystems.EventTrigger)pressed.AttachComponent(typeof(EventSystems.EventTrigger));
			EventSystems.EventTrigger.Entry entry = new EventSystems.EventTrigger.Entry();
			entry.eventID = eventType;
			entry.callback.AddPersistentCall(component, handler);
			trigger.triggers.Add(entry);
		}

		/// <summary>
		/// The handler's button; a press handler's (OnButtonDownHarvest, OnButtonUp...) calls it on
		/// the press or the release itself, the others on the click.
		/// </summary>
		private static void AddHandlerButton(Component component, string name, string handler, object argument)
		{
			Transform part = component.transform.m_children.Find(t => t.name == name);
			UI.Button button = part == null ? null : part.gameObject.GetComponentExisting(typeof(UI.Button)) as UI.Button;
			if (part != null && (button == null ? !Buttons(component.GetType()).ContainsValue(name) : button.onClick.GetPersistentEventCount() > 0))
			{
				return;
			}
			// Of the type that the code takes from it (UIButton, which the tutorial locks), if it does.
			Type type = CodeScan.ButtonsTaken(component.GetType().Assembly).Where(t => t.Key.DeclaringType.IsAssignableFrom(component.GetType())
				&& Buttons(component.GetType()).Contains(new KeyValuePair<string, string>(t.Key.Name, name))).Select(t => t.Value).FirstOrDefault();
			button = button ?? (UI.Button)(part == null ? AddBlankChild(HolderOf(component, name), name) : part.gameObject).AttachComponent(type ?? typeof(UI.Button));
			Match press = PRESS.Match(name);
			if (press.Success && argument == null)
			{
				AddPointerEvent(button.gameObject, component, "Down" == press.Groups[1].Value ? EventSystems.EventTriggerType.PointerDown : EventSystems.EventTriggerType.PointerUp, handler);
				return;
			}
			button.onClick.AddPersistentCall(component, handler, argument);
		}

		/// <summary>
		/// What holds the button of a script's own handler that no part is (Buttons): of two views
		/// that the script's code shows one at a time (hides one as it shows the other), the one
		/// with a word of its own (that the other's name lacks) that a constant the handler passes
		/// names (UIQuest.OnButtonGetReward plays QUEST_COMPLETE: its button lies in
		/// m_rtCompleteMainBG, hidden while the quest is unfinished); else the script's object.
		/// </summary>
		private static GameObject HolderOf(Component component, string handler)
		{
			Type script = component.GetType();
			MethodInfo method = script.GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null || Buttons(script).ContainsValue(handler))
			{
				return component.gameObject;
			}
			List<FieldInfo[]> pairs;
			if (!g_views.TryGetValue(script, out pairs))
			{
				List<KeyValuePair<OpCode, object>> code = SetActiveCode(script.GetMethods(FLAGS));
				// Field, shown or hidden, SetActive: one hidden as the other is shown.
				Func<int, bool> shows = i => SetsActive(code, i);
				pairs = g_views[script] = Enumerable.Range(0, Math.Max(0, code.Count - 5)).Where(i => shows(i) && shows(i + 3) && !code[i].Value.Equals(code[i + 3].Value) && !code[i + 1].Value.Equals(code[i + 4].Value))
					.Select(i => new[] { (FieldInfo)code[i].Value, (FieldInfo)code[i + 3].Value }).Where(pair => pair.All(f => f.FieldType == typeof(GameObject) || typeof(Transform).IsAssignableFrom(f.FieldType))).ToList();
			}
			List<KeyValuePair<OpCode, object>> own = new List<KeyValuePair<OpCode, object>>();
			CodeScan.ScanMethod(method, own, true);
			HashSet<string> named = new HashSet<string>();
			for (int i = 0; i < own.Count; i++)
			{
				// The constants just before a call are its last arguments: an enum's is named.
				MethodBase called = own[i].Value as MethodBase;
				int constants = Enumerable.Range(0, i).Reverse().TakeWhile(j => own[j].Key.Name.StartsWith("ldc")).Count();
				ParameterInfo[] parameters = called == null ? new ParameterInfo[0] : called.GetParameters();
				foreach (ParameterInfo p in parameters.Where(p => p.ParameterType.IsEnum && parameters.Length - p.Position <= constants && own[i - parameters.Length + p.Position].Value is int))
				{
					named.UnionWith(Words(Enum.GetName(p.ParameterType, own[i - parameters.Length + p.Position].Value) ?? ""));
				}
			}
			List<FieldInfo> holders = pairs.SelectMany(pair => pair.Where(f => PartWords(f.Name).Except(PartWords(pair.First(o => o != f).Name)).Any(named.Contains))).Distinct().ToList();
			object holder = holders.Count == 1 ? holders[0].GetValue(component) : null;
			return holder is Component ? ((Component)holder).gameObject : holder as GameObject ?? component.gameObject;
		}

		/// <summary>
		/// The null entries of an array that the script made itself (new T[3]) get blank parts, as
		/// the prefab's array held parts in every slot.
		/// </summary>
		private static void FillEntries(Array array, string name, GameObject owner)
		{
			Type elementType = array.GetType().GetElementType();
			for (int i = 0; i < array.Length && typeof(Object).IsAssignableFrom(elementType); i++)
			{
				if (array.GetValue(i) == null)
				{
					array.SetValue(Numbered(BlankFor(elementType, name + "[" + i + "]", owner), i), i);
				}
			}
		}

		/// <summary>
		/// A part's own number (a dock tab's SlotIndex), which the prefab's author set on each part of
		/// the array and no code sets: its place in the array, counted from 1 where its script reads
		/// it less one, or beside a number that it counts from 1 (a day it stores as one more, as
		/// EventFiveItem's m_iNowDay).
		/// </summary>
		private static object Numbered(object part, int place)
		{
			Component component = part as Component;
			if (component == null || component.GetType().Namespace != null)
			{
				return part;
			}
			List<KeyValuePair<OpCode, object>> code = CodeScan.Scan(component.GetType());
			foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.FieldType == typeof(int) && f.Name.EndsWith("Index") && !code.Exists(i => i.Key == OpCodes.Stfld && f.Equals(i.Value)))
				{
					bool fromOne = Enumerable.Range(1, Math.Max(0, code.Count - 1)).Any(i => (code[i].Key == OpCodes.Sub && code[i - 1].Key == OpCodes.Ldfld && f.Equals(code[i - 1].Value))
						|| (code[i].Key == OpCodes.Ldfld && code[i - 1].Key == OpCodes.Ldfld && (f.Equals(code[i].Value) || f.Equals(code[i - 1].Value))
							&& Enumerable.Range(1, code.Count - 2).Any(j => code[j].Key == OpCodes.Stfld && code[j - 1].Key == OpCodes.Add
								&& code[j].Value.Equals(f.Equals(code[i].Value) ? code[i - 1].Value : code[i].Value))));
					f.SetValue(component, place + (fromOne ? 1 : 0));
				}
			}
			return part;
		}

		/// <summary>
		/// As many parts as an enum's values reach where the script indexes the array by an enum less
		/// one (trMenuButtons[(int)eConstructionType - 1]: six), or 0.
		/// </summary>
		private static int EnumIndexed(Type script, string field)
		{
			List<KeyValuePair<OpCode, object>> code = CodeScan.Scan(script);
			int count = 0;
			for (int i = 0; i + 1 < code.Count; i++)
			{
				FieldInfo array = code[i].Value as FieldInfo;
				Type index = code[i + 1].Value is MethodInfo ? ((MethodInfo)code[i + 1].Value).ReturnType : code[i + 1].Value is FieldInfo ? ((FieldInfo)code[i + 1].Value).FieldType : null;
				if (code[i].Key == OpCodes.Ldfld && array.Name == field && array.FieldType.IsArray && index != null && index.IsEnum && i + 2 < code.Count && code[i + 2].Key == OpCodes.Sub)
				{
					count = Math.Max(count, Enum.GetValues(index).Cast<object>().Max(v => Convert.ToInt32(v)));
				}
			}
			return count;
		}

		/// <summary>
		/// The script's parts that are a handler's button (field name to handler), as the prefab's
		/// author made them: a part (not a label or a picture) named as a button ("btnRequest",
		/// "goButtonReward", "objBuffBtn") or whose button the code takes (tsShop)
		/// is that of the shortest handler whose name holds its other words (OnButtonRequest,
		/// OnButtonReward, OnButtonBuffInfo); a script's only button that no name claims is that of
		/// its only own OnButton... handler (not one it overrides) that has no part (UIDock's btnStart,
		/// OnButtonSail).
		/// </summary>
		private static Dictionary<string, string> Buttons(Type script)
		{
			Dictionary<string, string> buttons;
			if (g_buttons.TryGetValue(script, out buttons))
			{
				return buttons;
			}
			buttons = g_buttons[script] = new Dictionary<string, string>();
			List<MethodInfo> handlers = script.GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.Where(m => m.GetParameters().Length == 0 && !PRESS.IsMatch(m.Name) && IsHandler(script, m)).OrderBy(m => Words(m.Name).Count).ToList();
			List<FieldInfo> parts = new List<FieldInfo>();
			for (Type t = script; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				parts.AddRange(t.GetFields(FLAGS).Where(f => Cloner.IsSerialized(f) && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && !typeof(UI.Graphic).IsAssignableFrom(f.FieldType)));
			}
			foreach (FieldInfo f in parts)
			{
				List<string> words = PartWords(f.Name);
				MethodInfo handler = handlers.FirstOrDefault(m => !buttons.ContainsValue(m.Name) && words.Except(new[] { "btn", "button" }).All(Words(m.Name).Contains));
				if (handler != null && (Words(f.Name).Intersect(new[] { "btn", "button" }).Any() || CodeScan.ButtonsTaken(script.Assembly).ContainsKey(f)) && words.Except(new[] { "btn", "button" }).Any())
				{
					buttons[f.Name] = handler.Name;
				}
			}
			List<FieldInfo> others = parts.Where(f => typeof(UI.Button).IsAssignableFrom(f.FieldType) && !buttons.ContainsKey(f.Name)).ToList();
			List<MethodInfo> own = handlers.Where(m => m.GetBaseDefinition().DeclaringType == script && m.Name.StartsWith("OnButton") && !buttons.ContainsValue(m.Name)).ToList();
			if (others.Count == 1 && own.Count == 1)
			{
				buttons[others[0].Name] = own[0].Name;
			}
			return buttons;
		}

		/// <summary>
		/// The component of that type that a part's owners carry (a part's field pointing back at the
		/// screen that holds it, as the prefab set it), or null.
		/// </summary>
		private static Component OwnerOfType(Type type, GameObject owner)
		{
			for (Transform t = owner.transform; t != null; t = t.m_parent)
			{
				Component c = t.gameObject.GetComponentExisting(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		private static object BlankFor(Type fieldType, string name, GameObject owner)
		{
			if (fieldType.IsArray)
			{
				// A prefab's array of parts (tabs, stars, slots) is indexed by number; a blank one
				// holds a few blank parts, as many as the game's fixed indexes reach.
				Type elementType = fieldType.GetElementType();
				object first = BlankFor(elementType, name + "[0]", owner);
				Array array = Array.CreateInstance(elementType, first == null ? 0 : Math.Max(PartCount(g_filling[g_filling.Count - 1]), EnumIndexed(g_filling[g_filling.Count - 1].GetType(), name)));
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Numbered(i == 0 ? first : BlankFor(elementType, name + "[" + i + "]", owner), i), i);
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
				Component ownerPart = g_filling.Exists(c => c.GetType() == fieldType) ? OwnerOfType(fieldType, owner) : null;
				if (ownerPart != null)
				{
					return ownerPart;
				}
				// A holder of its own between the part and its owner, so code that hides a part's
				// parent hides the part only; a handler's button is its part, so what the code hides
				// of it can't be tapped.
				string handler;
				if (!Buttons(g_filling[g_filling.Count - 1].GetType()).TryGetValue(name, out handler) || owner.transform.m_children.Exists(t => t.name == handler))
				{
					handler = null;
				}
				GameObject child = handler == null ? AddBlankChild(AddBlankChild(owner, name), name) : AddBlankChild(owner, handler);
				if (fieldType == typeof(GameObject))
				{
					return child;
				}
				if (typeof(Transform).IsAssignableFrom(fieldType))
				{
					return child.transform;
				}
				child.SetActive(!ShownTween(g_filling[g_filling.Count - 1].GetType(), fieldType, name));
				Component part = child.AttachComponent(fieldType);
				FillRowTemplates(part, g_filling[g_filling.Count - 1].GetType(), name);
				return part;
			}
			return Blank(fieldType, name);
		}

		/// <summary>
		/// True for a tween (uTools' uTweener) that the script's code shows (SetActive(part, true)):
		/// the prefab hid it until then, so its tween plays when shown (UIEventFive's white flash,
		/// whose end hides the window).
		/// </summary>
		private static bool ShownTween(Type script, Type fieldType, string name)
		{
			Type t = fieldType;
			while (t != null && t.Name != "uTweener")
			{
				t = t.BaseType;
			}
			if (t == null)
			{
				return false;
			}
			List<KeyValuePair<OpCode, object>> code = SetActiveCode(script.GetMethods(FLAGS).Concat(script.GetNestedTypes(BindingFlags.NonPublic).SelectMany(n => n.GetMethods(FLAGS))));
			return Enumerable.Range(0, code.Count).Any(i => SetsActive(code, i) && ((FieldInfo)code[i].Value).Name == name && 1.Equals(code[i + 1].Value));
		}

		/// <summary>
		/// The methods' code with its constants, a part's gameObject left out (a field, then
		/// SetActive's argument, then SetActive, whether the field is the object or a component).
		/// </summary>
		private static List<KeyValuePair<OpCode, object>> SetActiveCode(IEnumerable<MethodInfo> methods)
		{
			List<KeyValuePair<OpCode, object>> code = new List<KeyValuePair<OpCode, object>>();
			foreach (MethodInfo m in methods)
			{
				CodeScan.ScanMethod(m, code, true);
			}
			code.RemoveAll(i => i.Value is MethodInfo && ((MethodInfo)i.Value).Name == "get_gameObject");
			return code;
		}

		/// <summary> The code at i loads a field, then a constant, then calls SetActive. </summary>
		private static bool SetsActive(List<KeyValuePair<OpCode, object>> code, int i)
		{
			return i + 2 < code.Count && code[i].Key == OpCodes.Ldfld && code[i + 1].Value is int && code[i + 2].Value is MethodInfo && ((MethodInfo)code[i + 2].Value).Name == "SetActive";
		}

		#region Row templates
		/// <summary>
		/// The interface a list script asks its rows for (a GetComponent&lt;I&gt; of an interface in
		/// its code, as ReuseableScroller asks for IReuseableScrollerElement), or null. Such a list's
		/// GameObject fields are its row templates.
		/// </summary>
		private static Type RowInterface(Type listType)
		{
			Type found;
			if (!g_rowInterfaces.TryGetValue(listType, out found))
			{
				found = CodeScan.Scan(listType)
					.Select(i => i.Value as MethodInfo)
					.Where(m => m != null && m.IsGenericMethod && m.Name == "GetComponent" && m.GetGenericArguments()[0].IsInterface)
					.Select(m => m.GetGenericArguments()[0])
					.FirstOrDefault();
				g_rowInterfaces[listType] = found;
			}
			return found;
		}

		/// <summary>
		/// A blank list made as a part of a screen gets its row templates as the screen's prefab set
		/// them: a blank prefab carrying the row script that the screen's rows use. A template that
		/// the screen's code sets itself stays empty, for the screen loads its own.
		/// </summary>
		private static void FillRowTemplates(Component list, Type screenType, string fieldName)
		{
			Type rowInterface = RowInterface(list.GetType());
			if (rowInterface == null)
			{
				return;
			}
			List<KeyValuePair<OpCode, object>> code = CodeScan.Scan(screenType);
			for (Type t = list.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(FLAGS))
				{
					if (f.FieldType != typeof(GameObject) || !Cloner.IsSerialized(f) || f.GetValue(list) != null
						|| SetsItself(code, list.GetType(), fieldName, f))
					{
						continue;
					}
					Type row = RowScript(rowInterface, screenType, fieldName);
					if (row != null)
					{
						f.SetValue(list, Blank(typeof(GameObject), row.Name));
					}
				}
			}
		}

		/// <summary>
		/// True when the screen's code sets the template of its list field itself: a store to the
		/// template whose nearest list field read before it is that field.
		/// </summary>
		private static bool SetsItself(List<KeyValuePair<OpCode, object>> code, Type listType, string fieldName, FieldInfo template)
		{
			FieldInfo list = null;
			foreach (KeyValuePair<OpCode, object> i in code)
			{
				FieldInfo f = i.Value as FieldInfo;
				if (f != null && i.Key == OpCodes.Ldfld && f.FieldType == listType)
				{
					list = f;
				}
				else if (i.Key == OpCodes.Stfld && template.Equals(f) && list != null && list.Name == fieldName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The row script of a screen's list, found from the screen's code: of the scripts with the
		/// row interface, those that the screen's code names or whose row type (what their rows are
		/// cast to) it names; of these the one whose name the list's field name shares most of, then
		/// one whose row type the screen reads its rows back as, one whose row type it names, one it
		/// names itself.
		/// </summary>
		private static Type RowScript(Type rowInterface, Type screenType, string fieldName)
		{
			string key = screenType.FullName + "." + fieldName;
			Type found;
			if (!g_rowScripts.TryGetValue(key, out found))
			{
				found = g_rowScripts[key] = FindRowScript(rowInterface, screenType, fieldName);
			}
			return found;
		}

		private static Type FindRowScript(Type rowInterface, Type screenType, string fieldName)
		{
			List<KeyValuePair<OpCode, object>> code = CodeScan.Scan(screenType);
			HashSet<Type> named = CodeScan.NamedTypes(code);
			HashSet<Type> readBack = new HashSet<Type>(code.Where(i => i.Key == OpCodes.Castclass || i.Key == OpCodes.Unbox_Any).Select(i => i.Value as Type));
			List<string> fieldWords = Words(fieldName);
			Type best = null;
			double bestScore = 0;
			foreach (Type row in GameTypes().Where(t => rowInterface.IsAssignableFrom(t) && CanMake(t)))
			{
				bool direct = named.Contains(row);
				HashSet<Type> rowTypes = RowTypes(row, rowInterface);
				bool linked = rowTypes.Overlaps(named);
				if (!direct && !linked)
				{
					continue;
				}
				// A plain value (a boxed int) as the row tells less than a row class does.
				bool plain = rowTypes.All(t => t.IsPrimitive || t.IsEnum || t == typeof(string));
				List<string> rowWords = Words(row.Name);
				double score = 100.0 * rowWords.Count(w => fieldWords.Contains(w)) / rowWords.Count
					+ (rowTypes.Overlaps(readBack) && !plain ? 4 : 0) + (linked ? (plain ? 1 : 2) : 0) + (direct ? 1 : 0);
				if (score > bestScore)
				{
					best = row;
					bestScore = score;
				}
			}
			return best;
		}

		/// <summary>
		/// The types a row script's interface methods cast their row to (each method's first cast).
		/// </summary>
		private static HashSet<Type> RowTypes(Type row, Type rowInterface)
		{
			HashSet<Type> types = new HashSet<Type>();
			foreach (MethodInfo m in row.GetInterfaceMap(rowInterface).TargetMethods)
			{
				List<KeyValuePair<OpCode, object>> code = new List<KeyValuePair<OpCode, object>>();
				CodeScan.ScanMethod(m, code);
				Type cast = code
					.Where(i => i.Key == OpCodes.Castclass || i.Key == OpCodes.Isinst || i.Key == OpCodes.Unbox_Any || i.Key == OpCodes.Unbox)
					.Select(i => i.Value as Type)
					.FirstOrDefault();
				if (cast != null && cast != typeof(object))
				{
					types.Add(cast);
				}
			}
			return types;
		}

		/// <summary>
		/// A name's words, lower case: "skinReuseScroll" gives skin, reuse, scroll; "UIDragonSkin"
		/// gives ui, dragon, skin.
		/// </summary>
		private static List<string> Words(string name)
		{
			return Regex.Matches(name, "[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]+").Cast<Match>().Select(m => m.Value.ToLowerInvariant()).ToList();
		}

		/// <summary>
		/// A part's words without its prefixes: "m_rtCompleteMainBG" gives complete, main, bg;
		/// "tsShop" gives shop.
		/// </summary>
		private static List<string> PartWords(string field)
		{
			return Words(Regex.Replace(Regex.Replace(field, "^m_", ""), "^[a-z]+(?=[A-Z])", ""));
		}
		#endregion
	}
}
