using System;

/// <summary>
/// Row data of an item cell (UIItem) in a product or material list: the item, how the cell looks
/// and what its description shows. The description defaults match UIItem's own.
/// </summary>
public class UIItemInfo : ElementInfo
{
	#region Item
	/// <summary>
	/// 아이템 번호 (CfgProduct)
	/// </summary>
	public int ItemNo;
	/// <summary>
	/// 선택 상태
	/// </summary>
	public bool isSelect;
	/// <summary>
	/// 보유 수량 표시
	/// </summary>
	public bool showCount;
	/// <summary>
	/// Shown as "owned/required" when set; otherwise the owned count alone.
	/// </summary>
	public int? itemRequireCount;
	#endregion

	#region Look
	public bool useOutline;
	public bool useTweenScale;
	/// <summary>
	/// Grays the cell while the user's level is below the item's open level.
	/// </summary>
	public bool checkRequireLevelGrayScale;
	#endregion

	#region Description
	public bool showDesTime = false;
	public string showDesContent = string.Empty;
	public bool showDesRequireItem = false;
	public bool showDesRemainCount = true;
	#endregion

	#region Event
	/// <summary>
	/// Called with the cell when it is pressed.
	/// </summary>
	public Action<UIItem> PointDownCallBack;
	#endregion
}
