// Stand-in for the Unity engine's UnityEngine.WrapMode (the engine can't be had here): the engine's values.
namespace UnityEngine
{
	/// <summary>
	/// How a curve or animation continues past its ends.
	/// </summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
