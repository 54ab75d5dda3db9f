// Stand-in for the Unity engine's UnityEngine.Input, Touch, TouchPhase and KeyCode (the engine can't
// be had here): the host sets the pointer, touch and key state; the frame loop clears the
// "this frame" flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Device input, as the engine's Input. There is no device: the host feeds the state through the
	/// stand-in setters (SetMouse, SetTouches, PressKey) and the frame loop calls EndFrame after each
	/// frame.
	/// </summary>
	public static class Input
	{
		#region Fields

		static Vector3 m_mousePosition;
		static readonly bool[] mouseHeld = new bool[3];
		static readonly bool[] mouseDown = new bool[3];
		static readonly bool[] mouseUp = new bool[3];
		static readonly List<Touch> m_touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysTapped = new HashSet<KeyCode>();

		#endregion

		#region Mouse

		/// <summary>Pointer position in screen pixels (z is 0).</summary>
		public static Vector3 mousePosition { get { return m_mousePosition; } }

		/// <summary>True while the mouse button is held.</summary>
		public static bool GetMouseButton(int button) { return ValidButton(button) && mouseHeld[button]; }

		/// <summary>True in the frame the mouse button went down.</summary>
		public static bool GetMouseButtonDown(int button) { return ValidButton(button) && mouseDown[button]; }

		/// <summary>True in the frame the mouse button was released.</summary>
		public static bool GetMouseButtonUp(int button) { return ValidButton(button) && mouseUp[button]; }

		#endregion

		#region Touch

		/// <summary>
		/// Kept as set; every finger is reported still, as the Android player (the game's stores
		/// are Android ones) reports them.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>Whether the device has a touch screen (the host may send touches).</summary>
		public static bool touchSupported { get { return true; } }

		/// <summary>Number of touches this frame.</summary>
		public static int touchCount { get { return m_touches.Count; } }

		/// <summary>The touches of this frame.</summary>
		public static Touch[] touches
		{
			get
			{
				Touch[] result = new Touch[touchCount];
				m_touches.CopyTo(0, result, 0, result.Length);
				return result;
			}
		}

		/// <summary>One touch of this frame.</summary>
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
				throw new ArgumentException("Index out of bounds.");
			return m_touches[index];
		}

		#endregion

		#region Keys

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>True while any key or mouse button is held.</summary>
		public static bool anyKey { get { return keysHeld.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2]; } }

		/// <summary>True in the frame any key or mouse button went down.</summary>
		public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; } }

		#endregion

		#region Stand-in setters (host)

		/// <summary>
		/// Stand-in only: moves the pointer and sets a mouse button's state; a change raises the
		/// button's down or up flag for this frame.
		/// </summary>
		public static void SetMouse(Vector3 position, bool down, int button = 0)
		{
			m_mousePosition = new Vector3(position.x, position.y, 0f);
			if (!ValidButton(button))
				return;
			if (down && !mouseHeld[button]) mouseDown[button] = true;
			if (!down && mouseHeld[button]) mouseUp[button] = true;
			mouseHeld[button] = down;
		}

		/// <summary>
		/// Stand-in only: replaces the touches of this frame. After the frame, Began and Moved touches
		/// become Stationary and Ended or Canceled ones are removed.
		/// </summary>
		public static void SetTouches(params Touch[] touches)
		{
			m_touches.Clear();
			if (touches != null)
				m_touches.AddRange(touches);
		}

		/// <summary>
		/// Stand-in only: a key tap. The key is down and held this frame and reads as released in
		/// the next one.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			if (keysHeld.Add(key))
				keysDown.Add(key);
			keysTapped.Add(key);
		}

		/// <summary>
		/// Stand-in only, called by the frame loop (EngineLoop) after each frame: clears the
		/// "this frame" flags, releases tapped keys and ages the touches.
		/// </summary>
		public static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = false;
				mouseUp[i] = false;
			}
			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode key in keysTapped)
			{
				keysHeld.Remove(key);
				keysUp.Add(key);
			}
			keysTapped.Clear();

			for (int i = m_touches.Count - 1; i >= 0; i--)
			{
				Touch t = m_touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					m_touches.RemoveAt(i);
					continue;
				}
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				m_touches[i] = t;
			}
		}

		#endregion

		#region Helpers

		static bool ValidButton(int button) { return button >= 0 && button < 3; }

		#endregion
	}

	/// <summary>
	/// One finger on the screen.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	/// <summary>
	/// Stage of a touch.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	/// <summary>
	/// Key codes (the engine's numbers; the keys a phone and a desk keyboard have).
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
		K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
		U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
		F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}
}
