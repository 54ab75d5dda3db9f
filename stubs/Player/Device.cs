// Stand-in for the device under the Unity player (there is none here): the typed commands that
// advance time, show what the screen shows, tap a button, touch, drag and pinch, and press the back
// key, each done through the engine stand-in's input and event calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// The device's part, a command a line: wait, screen, tap, touch, drag, pinch, back, pause, resume,
	/// quit.
	/// </summary>
	public static class Device
	{
		#region Define
		private const string HELP = "commands: wait <seconds> | screen | tap <button name or path> | touch <x> <y> | drag <shown element or x,y> <x,y> [<x,y> ...] | drag <slider> <value> | pinch <pixels> | type <input field> [<text>] | back | pause | resume | quit";
		/// <summary> Pixels a finger moves in a frame at most. </summary>
		private const float STEP_PIXELS = 16f;
		/// <summary> A sibling index in a path, as "[1]" in "row[1]". </summary>
		private static readonly Regex SIBLING_MARK = new Regex(@"\[\d+\]");
		/// <summary> Pixels between the two fingers when a pinch starts. </summary>
		private const float PINCH_PIXELS = 200f;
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
				case "drag":	Drag(arg);									break;
				case "pinch":	Pinch(arg);									break;
				case "type":	Type(arg);									break;
				case "back":	Input.PressKey(KeyCode.Escape);				break;
				case "pause":	Pause(true);								break;
				case "resume":	Pause(false);								break;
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
			Stopwatch clock = Stopwatch.StartNew();
			for (int i = 0; i < frames && !Application.quitRequested; i++)
			{
				Program.RunFrame();
				// No faster than the clock, as on a device: the server's times (a voyage's end) are
				// clock times.
				int aheadMs = (int)(((i + 1) * EngineLoop.FrameStep - clock.Elapsed.TotalSeconds) * 1000.0);
				if (aheadMs > 0)
				{
					Thread.Sleep(aheadMs);
				}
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
			foreach (InputField field in go.GetComponents<InputField>())
			{
				if (field.isActiveAndEnabled)
				{
					sb.AppendLine("  input " + go.name + ": \"" + field.text + "\"  (" + Path(go) + ")");
				}
			}
			foreach (Slider slider in go.GetComponents<Slider>())
			{
				if (slider.isActiveAndEnabled && slider.IsInteractable())
				{
					sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  slider {0}: {1:0.##}  ({2})", go.name, slider.value, Path(go)));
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

		/// <summary>
		/// Whether the typed name, path or end of path names the object at the path; sibling
		/// indices may be left out or given where the path has none ("UIAlert/OnButtonOK" for
		/// "UIAlert[4]/OnButtonOK", "row[0]" for a single "row"). Exactly: only as typed.
		/// </summary>
		private static bool Names(string path, string arg, bool exactly = false)
		{
			if (path == arg || path.EndsWith("/" + arg))
			{
				return true;
			}
			string p = SIBLING_MARK.Replace(path, ""), a = SIBLING_MARK.Replace(arg, "");
			return !exactly && (p == a || p.EndsWith("/" + a));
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
					if (!found.Contains(button) && Names(path, arg))
					{
						found.Add(button);
					}
				}
			}
			List<Button> exact = found.FindAll(b => Names(Path(b.gameObject), arg, true));
			if (found.Count > 1 && 1 == exact.Count)
			{
				found = exact;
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

		#region Type
		/// <summary>
		/// Types the text into the shown input field, as the device's keyboard does: a tap on the
		/// field, the text (none: the field emptied), and the keyboard's done key.
		/// </summary>
		private static void Type(string arg)
		{
			string[] words = arg.Split(new[] { ' ' }, 2);
			InputField field = Array.Find(UnityEngine.Object.FindObjectsOfType<InputField>(), f => f.isActiveAndEnabled && !IsHidden(f.gameObject) && Names(Path(f.gameObject), words[0]));
			if (null == field)
			{
				Console.WriteLine("type <shown input field> [<text>]");
				return;
			}
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.button = PointerEventData.InputButton.Left;
			field.OnPointerClick(data);
			field.text = words.Length > 1 ? words[1] : string.Empty;
			field.DeactivateInputField();
			Console.WriteLine("typed \"" + field.text + "\" into " + Path(field.gameObject));
		}
		#endregion

		#region Touch
		/// <summary>
		/// Puts a finger down and lifts it at the screen point of the map's tile (x, y), or on a shown
		/// element: a frame with the press, a frame with the release. A tile off the screen can't be
		/// touched.
		/// </summary>
		private static void Touch(string arg)
		{
			Vector2 point = Vector2.zero;
			string[] xy = arg.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject element = 1 == xy.Length ? Element(xy[0]) : null;
			if (null != element)
			{
				// A shown element's art (a factory's box) under the finger, as a drag's end is.
				StandaloneInputModule.pressTarget = StandaloneInputModule.overTarget = element;
				StandaloneInputModule.overPoint = point = ScreenPoint(element);
				SetFinger(0, point, TouchPhase.Began);
				SetFinger(0, point, TouchPhase.Ended);
				StandaloneInputModule.overTarget = null;
				Console.WriteLine("touched " + Path(element));
				return;
			}
			string error = 2 == xy.Length ? TilePoint(xy[0] + "," + xy[1], out point) : "touch <x> <y> | touch <shown element>";
			if (null != error)
			{
				Console.WriteLine(error);
				return;
			}
			SetFinger(0, point, TouchPhase.Began);
			SetFinger(0, point, TouchPhase.Ended);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "touched tile {0} {1} at screen ({2:0.#}, {3:0.#})", xy[0], xy[1], point.x, point.y));
		}

		/// <summary>
		/// A finger put down on a shown element (name or path) or a tile ("x,y"), moved through the
		/// next tiles or elements and lifted on the last one; the points are where they are on the
		/// screen when the finger goes down. On a list's row the finger moves the list (a row's
		/// place is where it is before the list moves); on a slider, to a value, it moves the
		/// slider's handle along its track to that value.
		/// </summary>
		private static void Drag(string arg)
		{
			string[] words = arg.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			List<Vector2> points = new List<Vector2>();
			List<GameObject> elements = new List<GameObject>();
			GameObject element;
			Vector2 point;
			float value = 0f;
			Slider slider = 2 == words.Length && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				? Array.Find(UnityEngine.Object.FindObjectsOfType<Slider>(), f => f.isActiveAndEnabled && f.IsInteractable() && !IsHidden(f.gameObject) && Names(Path(f.gameObject), words[0])) : null;
			if (null != slider && null != slider.handleRect)
			{
				// The handle, then the point of the value on the track (the handle's parent).
				RectTransform track = (RectTransform)slider.handleRect.parent;
				int axis = Slider.Direction.LeftToRight == slider.direction || Slider.Direction.RightToLeft == slider.direction ? 0 : 1;
				float along = Mathf.InverseLerp(slider.minValue, slider.maxValue, value);
				along = Slider.Direction.RightToLeft == slider.direction || Slider.Direction.TopToBottom == slider.direction ? 1f - along : along;
				Vector2 local = track.rect.center;
				local[axis] = track.rect.min[axis] + along * track.rect.size[axis];
				points.Add(DragPoint(slider.handleRect.position));
				points.Add(DragPoint(track.TransformPoint(local)));
				elements.Add(slider.handleRect.gameObject);
				elements.Add(null);
				words = new[] { Path(slider.gameObject), words[1] };
			}
			for (int i = 0; i < words.Length && null == slider; i++)
			{
				string error = TilePoint(words[i], out point);
				if (null == error)
				{
					points.Add(point);
					elements.Add(null);
				}
				else if (null != (element = Element(words[i])))
				{
					points.Add(ScreenPoint(element));
					elements.Add(element);
				}
				else
				{
					Console.WriteLine(error);
					return;
				}
			}
			ScrollRect scroll = null;
			if (null != elements[0] && ExecuteEvents.GetEventHandler<IDragHandler>(elements[0]) is GameObject list && list.TryGetComponent(out scroll))
			{
				// A list's row: the finger moves the list, measured as the list measures it.
				for (int i = 0; i < points.Count; i++)
				{
					points[i] = DragPoint(null != elements[i] ? elements[i].transform.position : (Vector3)points[i]);
				}
			}
			if (points.Count < 2)
			{
				Console.WriteLine("drag <shown element or x,y> <element or x,y> [...] | drag <shown slider> <value>");
				return;
			}

			StandaloneInputModule.pressTarget = elements[0];
			SetFinger(0, points[0], TouchPhase.Began);
			for (int i = 1; i < points.Count; i++)
			{
				int steps = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(points[i - 1], points[i]) / STEP_PIXELS));
				for (int n = 1; n <= steps; n++)
				{
					// On a named element the finger is over it, as over its art on the device.
					StandaloneInputModule.overTarget = n == steps ? elements[i] : null;
					StandaloneInputModule.overPoint = points[i];
					SetFinger(0, Vector2.Lerp(points[i - 1], points[i], (float)n / steps), TouchPhase.Moved);
				}
			}
			SetFinger(0, points[points.Count - 1], TouchPhase.Ended);
			StandaloneInputModule.overTarget = null;
			Console.WriteLine("dragged from " + (null != elements[0] ? Path(elements[0]) : words[0]) + " to " + words[words.Length - 1] + "; " + (null != slider ? string.Format(CultureInfo.InvariantCulture, "slider at {0:0.##}", slider.value)
				: null != scroll && null != scroll.content ? string.Format(CultureInfo.InvariantCulture, "list {0} scrolled to ({1:0.#}, {2:0.#})", Path(scroll.gameObject), scroll.content.anchoredPosition.x, scroll.content.anchoredPosition.y) : MapCameraState()));
		}

		/// <summary>
		/// Two fingers on the middle of the screen, spread apart by that many pixels (closed for a
		/// negative number), then lifted.
		/// </summary>
		private static void Pinch(string arg)
		{
			float pixels;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out pixels))
			{
				Console.WriteLine("pinch <pixels> (fingers spread apart; negative closes them)");
				return;
			}
			Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			float from = PINCH_PIXELS, to = Math.Max(1f, PINCH_PIXELS + pixels);
			int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(to - from) / STEP_PIXELS));
			for (int n = 0; n <= steps + 1; n++)
			{
				float half = (n > steps ? to : from + (to - from) * n / steps) * 0.5f;
				TouchPhase phase = 0 == n ? TouchPhase.Began : (n > steps ? TouchPhase.Ended : TouchPhase.Moved);
				Input.SetTouches(Finger(0, centre - new Vector2(half, 0f), phase), Finger(1, centre + new Vector2(half, 0f), phase));
				Program.RunFrame();
			}
			Program.RunFrame();
			Console.WriteLine("pinched " + arg + " pixels; " + MapCameraState());
		}

		/// <summary> One frame with one finger at the point. </summary>
		private static void SetFinger(int fingerId, Vector2 point, TouchPhase phase)
		{
			Input.SetTouches(Finger(fingerId, point, phase));
			Program.RunFrame();
		}

		private static Touch Finger(int fingerId, Vector2 point, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.fingerId = fingerId;
			touch.position = point;
			touch.rawPosition = point;
			touch.phase = phase;
			touch.tapCount = 1;
			touch.deltaTime = EngineLoop.FrameStep;
			return touch;
		}

		/// <summary>
		/// The screen point of the map's tile "x,y" (a fraction, as "40.5,36", a point between tiles);
		/// null when it is on the screen, else why not.
		/// </summary>
		private static string TilePoint(string word, out Vector2 point)
		{
			point = Vector2.zero;
			string[] xy = word.Split(',');
			float x, y;
			if (2 != xy.Length || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				return "no shown element is " + word;
			}
			MapManager map = UnityEngine.Object.FindObjectOfType<MapManager>();
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			MapTile tile = null == map ? null : map.GetTile(x0, y0);
			MapTile nextX = null == map ? null : map.GetTile(x0 + 1, y0);
			MapTile nextY = null == map ? null : map.GetTile(x0, y0 + 1);
			if (null == tile || null == map.baseCamera || (x > x0 && null == nextX) || (y > y0 && null == nextY))
			{
				return "no map tile at " + word;
			}
			Vector3 world = tile.transform.position;
			if (x > x0)
			{
				world += (x - x0) * (nextX.transform.position - tile.transform.position);
			}
			if (y > y0)
			{
				world += (y - y0) * (nextY.transform.position - tile.transform.position);
			}
			point = map.baseCamera.WorldToScreenPoint(world);
			if (point.x >= 0f && point.y >= 0f && point.x < Screen.width && point.y < Screen.height)
			{
				return null;
			}
			return string.Format(CultureInfo.InvariantCulture, "tile {0} is off the screen, at ({1:0.#}, {2:0.#}): drag the map there first", word, point.x, point.y);
		}

		/// <summary> The shown object with that name, path or end of path (the first one found). </summary>
		private static GameObject Element(string arg)
		{
			// As typed first, then with its sibling marks read loosely.
			foreach (bool exactly in new[] { true, false })
			{
				foreach (GameObject root in ScreenRoots())
				{
					GameObject found = FindShown(root, arg, exactly);
					if (null != found)
					{
						return found;
					}
				}
			}
			return null;
		}

		private static GameObject FindShown(GameObject go, string arg, bool exactly)
		{
			if (!go.activeInHierarchy || HideFlags.None != go.hideFlags)
			{
				return null;
			}
			string path = Path(go);
			if (Names(path, arg, exactly))
			{
				return go;
			}
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject found = FindShown(go.transform.GetChild(i).gameObject, arg, exactly);
				if (null != found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The screen point that a list or a slider reads a dragging finger at, for a point of it: a
		/// press put on a named element comes with no raycaster, so no camera (an overlay's point).
		/// </summary>
		private static Vector2 DragPoint(Vector3 world)
		{
			return RectTransformUtility.WorldToScreenPoint(null, world);
		}

		/// <summary> Where an element is on the screen, through its canvas's camera. </summary>
		private static Vector2 ScreenPoint(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			Camera cam = null;
			if (null != canvas && RenderMode.ScreenSpaceOverlay != canvas.renderMode)
			{
				cam = null != canvas.worldCamera ? canvas.worldCamera : Camera.main;
			}
			return RectTransformUtility.WorldToScreenPoint(cam, go.transform.position);
		}

		private static string MapCameraState()
		{
			MapManager map = UnityEngine.Object.FindObjectOfType<MapManager>();
			if (null == map || null == map.baseCamera)
			{
				return "no map camera";
			}
			Vector3 position = map.baseCamera.transform.position;
			return string.Format(CultureInfo.InvariantCulture, "map camera at ({0:0.##}, {1:0.##}) size {2:0.##}", position.x, position.y, map.baseCamera.orthographicSize);
		}
		#endregion

		#region Pause
		/// <summary>
		/// The game goes to the background (pause) or comes back (resume), as the device's home key
		/// and its return do: OnApplicationPause to every script, then the local notifications the
		/// device holds for the game, one a line.
		/// </summary>
		private static void Pause(bool paused)
		{
			EngineLoop.Pause(paused);
			Console.WriteLine((paused ? "in the background" : "back") + ", " + LocalNotification.Scheduled.Count + " notification(s) scheduled");
			foreach (LocalNotification.ScheduledNotification n in LocalNotification.Scheduled)
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  notification {0} at {1:yyyy-MM-dd HH:mm:ss} UTC (in {2:0}s): {3}: \"{4}\"", n.Id, n.FireTime, (n.FireTime - DateTime.UtcNow).TotalSeconds, n.Title, n.Message));
			}
		}
		#endregion
	}
}
