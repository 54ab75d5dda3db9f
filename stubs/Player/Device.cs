// Stand-in for the device under the Unity player (there is none here): the typed commands that
// advance time, show what the screen shows, tap a button, touch the map and press the back key,
// each done through the engine stand-in's input and event calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// The device's part, a command a line: wait, screen, tap, touch, back, quit.
	/// </summary>
	public static class Device
	{
		#region Define
		private const string HELP = "commands: wait <seconds> | screen | tap <button name or path> | touch <x> <y> | back | quit";
		#endregion

		#region Command
		/// <summary>
		/// Runs one typed command; the answer goes to standard output.
		/// </summary>
		public static void Execute(string command)
		{
			Console.WriteLine("> " + command);
			string[] words = command.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0].ToLowerInvariant())
			{
				case "wait":	Wait(arg);									break;
				case "screen":	Console.Write(ShowScreen());				break;
				case "tap":		Tap(arg);									break;
				case "touch":	Touch(arg);									break;
				case "back":	Input.PressKey(KeyCode.Escape);				break;
				case "quit":	Application.Quit();							break;
				default:		Console.WriteLine(HELP);					break;
			}
		}

		/// <summary>
		/// Runs the frames of that many seconds of game time at once, without waiting real time.
		/// </summary>
		private static void Wait(string arg)
		{
			float seconds;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
			{
				Console.WriteLine("wait <seconds>");
				return;
			}
			int frames = (int)Math.Ceiling(seconds / EngineLoop.FrameStep - 0.0001);
			for (int i = 0; i < frames && !Application.quitRequested; i++)
			{
				Program.RunFrame();
			}
		}
		#endregion

		#region Screen
		/// <summary>
		/// The scene, then the open screens: the scene's own canvas, then each open screen
		/// (UIBehaviour), map UI (MapUIBehaviour), the main HUD (UserManager) and the toasts that
		/// are up, with their shown texts and the buttons that take a tap.
		/// </summary>
		public static string ShowScreen()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
			if (IsBlocked())
			{
				sb.AppendLine("(the screen takes no touch now: UIManager blocks events)");
			}
			foreach (GameObject root in ScreenRoots())
			{
				sb.AppendLine("[" + Path(root) + "]");
				List<Button> buttons = new List<Button>();
				Walk(root, sb, buttons);
				foreach (Button button in buttons)
				{
					sb.AppendLine("  button " + button.gameObject.name + "  (" + Path(button.gameObject) + ")");
				}
			}
			if (0 == ScreenRoots().Count)
			{
				sb.AppendLine("(nothing on the screen)");
			}
			return sb.ToString();
		}

		/// <summary>
		/// The scene's active root objects that carry a Canvas, then the active screens and map UIs
		/// that no other screen holds. Objects with hideFlags set are not shown.
		/// </summary>
		private static List<GameObject> ScreenRoots()
		{
			List<GameObject> roots = new List<GameObject>();
			Canvas canvas;
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				if (root.activeInHierarchy && root.TryGetComponent(out canvas) && !IsHidden(root))
				{
					roots.Add(root);
				}
			}
			foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (IsScreen(mb) && !roots.Contains(mb.gameObject) && !IsHidden(mb.gameObject) && !HasScreenAbove(mb.transform))
				{
					roots.Add(mb.gameObject);
				}
			}
			return roots;
		}

		/// <summary>
		/// True while UIManager's touch block covers the screen, so a tap would land on it.
		/// </summary>
		private static bool IsBlocked()
		{
			UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
			return null != ui && ui.IsBlockEvent;
		}

		private static bool IsScreen(Component c)
		{
			return c is global::UIBehaviour || c is MapUIBehaviour || c is ToastUIMessage || c is ToastUITop || IsHudUp(c);
		}

		/// <summary>
		/// The main HUD is up once the user's (or a visited friend's) part of it is shown:
		/// UserManager.Init hides both before a login.
		/// </summary>
		private static bool IsHudUp(Component c)
		{
			UserManager hud = c as UserManager;
			return null != hud && ((null != hud.goUser && hud.goUser.activeSelf) || (null != hud.goOtherUser && hud.goOtherUser.activeSelf));
		}

		private static bool HasScreenAbove(Transform t)
		{
			for (Transform p = t.parent; null != p; p = p.parent)
			{
				foreach (MonoBehaviour mb in p.GetComponents<MonoBehaviour>())
				{
					if (IsScreen(mb))
					{
						return true;
					}
				}
			}
			return false;
		}

		private static bool IsHidden(GameObject go)
		{
			for (Transform t = go.transform; null != t; t = t.parent)
			{
				if (HideFlags.None != t.gameObject.hideFlags)
				{
					return true;
				}
				// Faded out all the way (a screen's hide animation), the device draws nothing.
				CanvasGroup group;
				if (t.TryGetComponent(out group) && group.alpha <= 0f)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the shown texts under go, in tree order, and gathers the buttons that take a tap:
		/// active objects only, none with hideFlags set.
		/// </summary>
		private static void Walk(GameObject go, StringBuilder sb, List<Button> buttons)
		{
			if (!go.activeInHierarchy || HideFlags.None != go.hideFlags)
			{
				return;
			}
			foreach (Text text in go.GetComponents<Text>())
			{
				if (text.isActiveAndEnabled)
				{
					string value = (text.text ?? string.Empty).Replace("\n", "\\n");
					sb.AppendLine("  text " + go.name + ": \"" + value + "\"");
				}
			}
			foreach (Button button in go.GetComponents<Button>())
			{
				if (button.isActiveAndEnabled && button.IsInteractable())
				{
					buttons.Add(button);
				}
			}
			for (int i = 0; i < go.transform.childCount; i++)
			{
				Walk(go.transform.GetChild(i).gameObject, sb, buttons);
			}
		}

		/// <summary>
		/// The names from the root down; a name that siblings share carries its sibling index, as
		/// "row[1]".
		/// </summary>
		private static string Path(GameObject go)
		{
			string path = null;
			for (Transform t = go.transform; null != t; t = t.parent)
			{
				string name = t.gameObject.name;
				if (null != t.parent && SharesName(t))
				{
					name += "[" + t.GetSiblingIndex() + "]";
				}
				path = (null == path) ? name : name + "/" + path;
			}
			return path;
		}

		private static bool SharesName(Transform t)
		{
			for (int i = 0; i < t.parent.childCount; i++)
			{
				Transform sibling = t.parent.GetChild(i);
				if (sibling != t && sibling.name == t.name)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Tap
		/// <summary>
		/// Clicks the shown button with that name, path, or end of path, as a finger's click would.
		/// </summary>
		private static void Tap(string arg)
		{
			if (IsBlocked())
			{
				Console.WriteLine("the screen takes no touch now: UIManager blocks events");
				return;
			}
			List<Button> found = new List<Button>();
			foreach (GameObject root in ScreenRoots())
			{
				List<Button> buttons = new List<Button>();
				Walk(root, new StringBuilder(), buttons);
				foreach (Button button in buttons)
				{
					string path = Path(button.gameObject);
					if (!found.Contains(button) && (button.gameObject.name == arg || path == arg || path.EndsWith("/" + arg)))
					{
						found.Add(button);
					}
				}
			}
			if (1 != found.Count)
			{
				Console.WriteLine(0 == found.Count ? "no shown button is " + arg : arg + " names several buttons; give the path:");
				foreach (Button button in found)
				{
					Console.WriteLine("  " + Path(button.gameObject));
				}
				return;
			}

			GameObject target = found[0].gameObject;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.button = PointerEventData.InputButton.Left;
			data.clickCount = 1;
			data.clickTime = Time.unscaledTime;
			data.pointerPress = target;
			data.rawPointerPress = target;
			ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
			Console.WriteLine("tapped " + Path(target));
		}
		#endregion

		#region Touch
		/// <summary>
		/// Presses and releases the pointer at the screen point of the map's tile (x, y), off the UI:
		/// a frame with the press, a frame with the release.
		/// </summary>
		private static void Touch(string arg)
		{
			string[] xy = arg.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
			int x, y;
			if (2 != xy.Length || !int.TryParse(xy[0], out x) || !int.TryParse(xy[1], out y))
			{
				Console.WriteLine("touch <x> <y>");
				return;
			}
			MapManager map = UnityEngine.Object.FindObjectOfType<MapManager>();
			MapTile tile = null == map ? null : map.GetTile(x, y);
			if (null == tile || null == map.baseCamera)
			{
				Console.WriteLine("no map tile at " + x + " " + y);
				return;
			}

			Vector3 point = map.baseCamera.WorldToScreenPoint(tile.transform.position);
			if (null != EventSystem.current)
			{
				EventSystem.current.pointerOverGameObject = false;
			}
			Input.SetMouse(point, true);
			Program.RunFrame();
			Input.SetMouse(point, false);
			Program.RunFrame();
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "touched tile {0} {1} at screen ({2:0.#}, {3:0.#})", x, y, point.x, point.y));
		}
		#endregion
	}
}
