// Stand-in for the Unity engine's UnityEngine.Playables namespace (the engine can't be had here):
// the project only names the namespace; its play state enum is given.
namespace UnityEngine.Playables
{
	/// <summary>
	/// Whether a playable is playing.
	/// </summary>
	public enum PlayState
	{
		Paused = 0,
		Playing = 1,
	}
}
