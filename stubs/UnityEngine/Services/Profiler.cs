// Stand-in for the Unity engine's UnityEngine.Profiling.Profiler (the engine can't be had here): a
// stand-in engine has no native memory, so native figures are zero.
namespace UnityEngine.Profiling
{
	/// <summary>
	/// Memory and profiling figures, as the engine's Profiler.
	/// </summary>
	public static class Profiler
	{
		/// <summary>
		/// Native memory the object uses: none here (nothing is loaded into native memory).
		/// </summary>
		public static long GetRuntimeMemorySizeLong(Object o)
		{
			return 0L;
		}
	}
}
