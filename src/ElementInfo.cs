/// <summary>
/// Base of every row a ReuseableScroller shows. The element shown for the row gets this object
/// through IReuseableScrollerElement.OnSetting and casts it to its own row type.
/// </summary>
public class ElementInfo
{
	#region Variable
	/// <summary>
	/// The row's number as the list that filled the scroller set it. The scroller sets it only in
	/// Add(index, info) and never renumbers it.
	/// </summary>
	public int index;
	#endregion
}
