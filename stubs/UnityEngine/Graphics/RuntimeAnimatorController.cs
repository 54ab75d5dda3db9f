// Stand-in for the Unity engine's UnityEngine.RuntimeAnimatorController (the engine can't be had
// here): a named animator controller asset with no states.
namespace UnityEngine
{
	/// <summary>
	/// The controller asset an Animator runs.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		#region Constructors

		protected RuntimeAnimatorController()
		{
		}

		#endregion
	}
}
