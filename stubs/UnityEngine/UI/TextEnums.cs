// Stand-in for the Unity engine's UnityEngine text enums (the engine can't be had here).
namespace UnityEngine
{
	/// <summary> Where text sits inside its rectangle. </summary>
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	/// <summary> The style of a font. </summary>
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	/// <summary> Whether text wraps at the rectangle's width or runs past it. </summary>
	public enum HorizontalWrapMode
	{
		Wrap = 0,
		Overflow = 1
	}

	/// <summary> Whether text is cut at the rectangle's height or runs past it. </summary>
	public enum VerticalWrapMode
	{
		Truncate = 0,
		Overflow = 1
	}
}
