using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item an order asks for on the delivery board: its icon and "owned/needed", coloured by
/// whether the storage holds enough, with a mark once it does.
/// </summary>
public class UIDeliveryNeedItem : MonoBehaviour
{
	#region Component
	public Image imgItem;
	public Text txtCount;
	public GameObject goEnough;
	#endregion

	#region Cache
	private int itemNo;
	private int needCount;
	#endregion

	#region Property
	public int ItemNo		{ get { return itemNo; } }
	public int NeedCount	{ get { return needCount; } }
	public int ItemCount	{ get { return SingletoneObject<UserManager>.Instance.GetItemCount(itemNo); } }
	public bool IsEnough	{ get { return ItemCount >= needCount; } }
	#endregion

	#region PublicMethod
	/// <summary>
	/// Shows item no with the count needed. Example: owning 3 of 5 shows "3/5" in the short colour.
	/// </summary>
	public void SetData(int no, int cnt)
	{
		itemNo = no;
		needCount = cnt;

		Sprite sprite = GameHelper.GetItemSprite(no);
		if (null != sprite)
		{
			imgItem.sprite = sprite;
		}

		Refresh();
	}

	/// <summary>
	/// Re-reads the owned count.
	/// </summary>
	public void Refresh()
	{
		txtCount.text = string.Format("{0}/{1}", ItemCount, needCount);
		GameHelper.SetItemTextColor(txtCount, itemNo, needCount);

		if (null != goEnough)
		{
			goEnough.SetActive(IsEnough);
		}
	}
	#endregion
}
