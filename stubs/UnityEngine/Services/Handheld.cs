// Stand-in for the Unity engine's UnityEngine.Handheld (the engine can't be had here): this machine
// has no vibration motor.
namespace UnityEngine
{
	/// <summary>
	/// Handheld device functions, as the engine's Handheld.
	/// </summary>
	public static class Handheld
	{
		/// <summary>
		/// Vibrates the device: there is no motor here, so nothing happens.
		/// </summary>
		public static void Vibrate()
		{
		}
	}
}
