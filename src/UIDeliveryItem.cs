using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One order on the delivery board's list: the destination building, the dragon registered to it
/// and its state (open, on its way, cancelled and waiting for the next order, with the time left).
/// The board's ad slot uses the same widget with index -1 and shows the ad's reward item instead.
/// A tap selects it on the board (UIDelivery.OnButtonDeliveryItem).
/// </summary>
public class UIDeliveryItem : MonoBehaviour
{
	#region Component
	[Header("[Order]")]
	public Image imgBuilding;
	public Image imgDragon;
	public GameObject goSelect;
	public GameObject goReady;

	[Header("[State]")]
	public GameObject goSended;
	public GameObject goCancel;
	public Text txtTime;

	[Header("[AD]")]
	public Image imgADItem;
	public Text txtADCount;
	#endregion

	#region Data
	/// <summary>
	/// Row index on the board, the same index as in UserManager.USER.Deliverys; -1 for the ad slot.
	/// </summary>
	[HideInInspector]
	public int index;
	[HideInInspector]
	public DeliveryInfo deliveryInfo;
	/// <summary>
	/// The dragon registered to this order, or null.
	/// </summary>
	[HideInInspector]
	public DragonInfo dragonInfo;
	#endregion

	#region Property
	/// <summary>
	/// Every item the order asks for is in storage. An order with no items counts as ready.
	/// </summary>
	public bool IsReady
	{
		get
		{
			if (null == deliveryInfo)
				return false;

			for (int i = 0; i < deliveryInfo.nItem.Count; ++i)
			{
				if (SingletoneObject<UserManager>.Instance.GetItemCount(deliveryInfo.nItem[i].no) < deliveryInfo.nItem[i].cnt)
					return false;
			}
			return true;
		}
	}
	#endregion

	#region UnityCallBack
	/// <summary>
	/// While the order is on its way or cancelled, the time left counts down; when it runs out the
	/// row shows its new state.
	/// </summary>
	void Update()
	{
		if (null == deliveryInfo || deliveryInfo.et == 0)
			return;

		if (deliveryInfo.IsSended || deliveryInfo.IsCancel)
		{
			txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", deliveryInfo.RemainTime);
		}
		else if (UIHelper.IsActiveSelf(goSended) || UIHelper.IsActiveSelf(goCancel))
		{
			RefreshState();
		}
	}
	#endregion

	#region PublicMethod
	public void SetData(int index, DeliveryInfo deliveryInfo, DragonInfo dragonInfo)
	{
		this.index = index;
		this.deliveryInfo = deliveryInfo;
		this.dragonInfo = dragonInfo;

		UIHelper.SetActive(imgADItem, false);
		UIHelper.SetActive(txtADCount, false);

		// The thumbnail is the building the order goes to.
		BuildingInfo buildingInfo = SingletoneObject<BuildingController>.Instance.GetBuildingInfo(deliveryInfo.bIdx);
		if (null != buildingInfo)
		{
			imgBuilding.sprite = GameHelper.GetBuildingThumbnailSprite(CfgBuild.Get(buildingInfo.bNo));
		}
		UIHelper.SetActive(imgBuilding, null != buildingInfo);

		if (null != dragonInfo)
		{
			imgDragon.sprite = GameHelper.GetDragonThumbnailSprite(dragonInfo.dNo);
		}
		UIHelper.SetActive(imgDragon, null != dragonInfo);

		RefreshState();
	}

	/// <summary>
	/// Turns the row into the board's ad slot showing the ad's reward item and count.
	/// </summary>
	public void SetADData(DeliveryADInfo adInfo)
	{
		index = -1;
		deliveryInfo = null;
		dragonInfo = null;

		UIHelper.SetActive(imgBuilding, false);
		UIHelper.SetActive(imgDragon, false);
		UIHelper.SetActive(goSended, false);
		UIHelper.SetActive(goCancel, false);
		UIHelper.SetActive(goReady, false);
		UIHelper.SetActive(txtTime, false);

		bool bHasItem = null != adInfo && !string.IsNullOrEmpty(adInfo.itemType);
		if (bHasItem)
		{
			imgADItem.sprite = GameHelper.CehckRewardTypeIcon(adInfo.itemType, adInfo.itemNo);
			txtADCount.text = string.Format("x{0}", adInfo.itemCnt);
		}
		UIHelper.SetActive(imgADItem, bHasItem);
		UIHelper.SetActive(txtADCount, bHasItem);
	}

	public void OnSelectItem(bool bSelect = true)
	{
		UIHelper.SetActive(goSelect, bSelect);
	}

	public void OnSelectADItem(bool bSelect)
	{
		UIHelper.SetActive(goSelect, bSelect);
	}

	/// <summary>
	/// The order was cancelled: its dragon leaves it and the row shows the wait for the next order.
	/// </summary>
	public void OnDeleteItem()
	{
		dragonInfo = null;
		UIHelper.SetActive(imgDragon, false);
		RefreshState();
	}

	/// <summary>
	/// Wired to the row's button: selects this row (or the ad slot) on the board.
	/// </summary>
	public void OnButtonClick()
	{
		UIDelivery uiDelivery = GetComponentInParent<UIDelivery>();
		if (null != uiDelivery)
		{
			uiDelivery.OnButtonDeliveryItem(index);
		}
	}
	#endregion

	#region PrivateMethod
	/// <summary>
	/// Shows one of: on its way, cancelled, or open (with the ready mark when every item is in
	/// storage).
	/// </summary>
	private void RefreshState()
	{
		if (null == deliveryInfo)
			return;

		bool bSended = deliveryInfo.IsSended;
		bool bCancel = !bSended && deliveryInfo.IsCancel;

		UIHelper.SetActive(goSended, bSended);
		UIHelper.SetActive(goCancel, bCancel);
		UIHelper.SetActive(txtTime, bSended || bCancel);
		UIHelper.SetActive(goReady, !bSended && !bCancel && IsReady);

		if (bSended || bCancel)
		{
			txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", deliveryInfo.RemainTime);
		}
	}
	#endregion
}
