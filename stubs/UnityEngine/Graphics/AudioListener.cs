// Stand-in for the Unity engine's UnityEngine.AudioListener (the engine can't be had here): the
// listener component and the master volume it keeps.
namespace UnityEngine
{
	/// <summary>
	/// The ears of the scene; its static volume scales every sound.
	/// </summary>
	public class AudioListener : Behaviour
	{
		#region Properties

		/// <summary>
		/// Master volume, 1 unless set.
		/// </summary>
		public static float volume { get; set; } = 1f;

		#endregion
	}
}
