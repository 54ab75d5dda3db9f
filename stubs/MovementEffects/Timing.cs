// Stand-in for More Effective Coroutines' MovementEffects.Timing (the plug-in can't be had here): the project's files only name the namespace (using MovementEffects in PackageCell, PackageInfoItem, PackageShop, UIPackageDragonInfoPopup, UIServerSelection) and run no coroutine through it, so the stand-in holds the namespace and nothing else.
namespace MovementEffects
{
	/// <summary>
	/// The coroutine runner of More Effective Coroutines. No member is called by the project.
	/// </summary>
	public class Timing
	{
	}
}
