// Stand-in for the Unity engine's UnityEngine.Screen, SleepTimeout and ScreenOrientation (the engine
// can't be had here): a fixed device resolution taken from environment variables.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The device screen, as the engine's Screen. The size is the build's fixed device resolution:
	/// environment variables UNITY_SCREEN_WIDTH and UNITY_SCREEN_HEIGHT, else 1280x720.
	/// </summary>
	public static class Screen
	{
		#region Properties

		/// <summary>Screen width in pixels.</summary>
		public static int width { get { return ReadSize("UNITY_SCREEN_WIDTH", 1280); } }

		/// <summary>Screen height in pixels.</summary>
		public static int height { get { return ReadSize("UNITY_SCREEN_HEIGHT", 720); } }

		/// <summary>Dots per inch of the stand-in device (the Android baseline density).</summary>
		public static float dpi { get { return 160f; } }

		/// <summary>Sleep timeout in seconds, or a SleepTimeout constant.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		static ScreenOrientation? m_orientation;

		/// <summary>
		/// Screen orientation; until set, landscape when wider than tall, else portrait.
		/// </summary>
		public static ScreenOrientation orientation
		{
			get
			{
				if (m_orientation.HasValue)
					return m_orientation.Value;
				return width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			}
			set { m_orientation = value; }
		}

		#endregion

		#region Helpers

		static int ReadSize(string variable, int fallback)
		{
			int value;
			string text = Environment.GetEnvironmentVariable(variable);
			return !string.IsNullOrEmpty(text) && int.TryParse(text, out value) && value > 0 ? value : fallback;
		}

		#endregion
	}

	/// <summary>
	/// Special values for Screen.sleepTimeout.
	/// </summary>
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>
	/// Orientation of the screen.
	/// </summary>
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}
}
