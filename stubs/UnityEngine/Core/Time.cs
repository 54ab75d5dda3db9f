// Stand-in for the Unity engine's UnityEngine.Time (the engine can't be had here): the frame loop
// (EngineLoop) advances it by a fixed step each frame, so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1.0f;
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float timeSinceLevelLoad { get { return time - EngineLoop.LevelLoadTime; } }

		/// <summary>
		/// Advances with the frames as well: the stand-in has one clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
	}
}
