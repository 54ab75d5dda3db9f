// Stand-in for the Unity engine's UnityEngine.UI layout interfaces (the engine can't be had here).
namespace UnityEngine.UI
{
	/// <summary> A component that reports the size it wants in a layout. </summary>
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	/// <summary> A component that places or sizes RectTransforms. </summary>
	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	/// <summary> A layout controller that places its children. </summary>
	public interface ILayoutGroup : ILayoutController { }

	/// <summary> A layout controller that sizes its own RectTransform. </summary>
	public interface ILayoutSelfController : ILayoutController { }

	/// <summary> An element that layout groups skip. </summary>
	public interface ILayoutIgnorer
	{
		bool ignoreLayout { get; }
	}
}
