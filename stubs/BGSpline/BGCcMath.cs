// Stand-in for BG Curve's BansheeGz.BGSpline.Components.BGCcMath (the plug-in can't be had here): the project's files only name the namespace (using BansheeGz.BGSpline.Components in GameManager) and read no curve, so the stand-in holds the namespace and nothing else.
namespace BansheeGz.BGSpline.Components
{
	/// <summary>
	/// BG Curve's math component (positions along a curve). No member is called by the project.
	/// </summary>
	public class BGCcMath
	{
	}
}
