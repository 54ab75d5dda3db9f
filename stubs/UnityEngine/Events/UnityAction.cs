// Stand-in for the Unity engine's UnityEngine.Events.UnityAction delegates (the engine can't be had here).
namespace UnityEngine.Events
{
	/// <summary> A callback with no arguments. </summary>
	public delegate void UnityAction();

	/// <summary> A callback with one argument. </summary>
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary> A callback with two arguments. </summary>
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary> A callback with three arguments. </summary>
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	/// <summary> A callback with four arguments. </summary>
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
}
