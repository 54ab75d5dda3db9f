/// <summary>
/// Component on the root of a ReuseableScroller's item prefab. Elements are reused, so one element
/// is told a new row each time it comes into view.
/// </summary>
public interface IReuseableScrollerElement
{
	/// <summary>
	/// Called when the element is shown for a row, with that row's object (usually an ElementInfo;
	/// null for a row added as null).
	/// </summary>
	void OnSetting(object obj);
}
