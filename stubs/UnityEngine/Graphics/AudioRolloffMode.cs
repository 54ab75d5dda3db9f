// Stand-in for the Unity engine's UnityEngine.AudioRolloffMode (the engine can't be had here): the engine's values.
namespace UnityEngine
{
	/// <summary>
	/// How a 3D sound fades with distance.
	/// </summary>
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}
}
