// Stand-in for DOTween's DG.Tweening.DOTween (the plug-in can't be had here): the project's files only name the namespace (using DG.Tweening in MapBank and UILevel) and start no tween, so the stand-in holds the namespace and nothing else.
namespace DG.Tweening
{
	/// <summary>
	/// DOTween's entry class. No member is called by the project.
	/// </summary>
	public class DOTween
	{
	}
}
