using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One production slot of a farm or mine screen (UIProductionFacility). A slot is empty, producing
/// (its product's end time is still ahead of the server clock), or finished (the time has run out:
/// it holds the product until it is collected). Products live in the building's queue
/// (BuildingInfo.qu), one per slot number. The farm's own requests are sent here; the mine's slot
/// (UIMineSlot) adds its own after calling the base.
/// </summary>
public class UIProductionFacilitySlot : UIObjectBehaviour, IWebResponseHandler
{
	#region Const
	private const string PREFAB_MINE_SLOT = "Base/UI/Depth2/UIMine/UIMineSlot";
	private const string PREFAB_FARM_SLOT = "Base/UI/Depth2/UIFarm/UIFarmSlot";

	protected enum ESlotState { IDLE, PRODUCTION, COMPLETE }
	#endregion

	#region Component
	[Header("[Slot]")]
	public Image imgProduct;
	public GameObject goEmpty;
	public GameObject goComplete;

	[Header("[Time]")]
	public GameObject goTime;
	public Image imgGauge;
	public Text txtTime;

	[Header("[Infomation]")]
	public GameObject goInfomation;
	public Text txtImmediatelyCash;

	[Header("[Add Slot]")]
	public GameObject goAddSlotEffect;
	#endregion

	#region Data
	/// <summary>
	/// The product in this slot (a BuildingInfo.qu entry), or null when the slot is empty.
	/// </summary>
	[HideInInspector]
	public Product product;

	/// <summary>
	/// Set by a caller for one collection: UIProductionFacility.Acquisition clears it and collects
	/// the slot once.
	/// </summary>
	[HideInInspector]
	public bool isAirport;

	protected int slotIndex;

	/// <summary>
	/// Key of the production request waiting for its answer; 0 when none.
	/// </summary>
	protected long apiKey;

	/// <summary>
	/// Set by StartProduction until the slot's start animation has played (UIMineSlot).
	/// </summary>
	protected bool showStartEffect;

	protected ESlotState eSlotState = ESlotState.IDLE;

	/// <summary>
	/// The product the request under apiKey was sent for.
	/// </summary>
	private Product requestProduct;
	#endregion

	#region Property
	public int SlotIndex { get { return slotIndex; } }

	public bool IsEmpty { get { return null == product || product.IsEmpty; } }

	/// <summary>
	/// A product whose end time is still ahead of the server clock.
	/// </summary>
	public bool IsProduction { get { return !IsEmpty && !product.IsComplete; } }

	/// <summary>
	/// A product whose time has run out, waiting to be collected.
	/// </summary>
	public bool IsProductionComplete { get { return !IsEmpty && product.IsComplete; } }

	public bool IsShowInfomation { get { return UIHelper.IsActiveSelf(goInfomation); } }

	protected bool IsFarm { get { return null != CfgBuild && EBuildingType.FARM == CfgBuild.BuildingType; } }
	#endregion

	#region Create
	/// <summary>
	/// Makes a slot under parent: a UIMineSlot for a mine, a plain slot for a farm.
	/// </summary>
	public static UIProductionFacilitySlot Create(RectTransform parent, EBuildingType buildingType)
	{
		bool bMine = EBuildingType.MINE == buildingType;
		GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(bMine ? PREFAB_MINE_SLOT : PREFAB_FARM_SLOT);

		if (null == goPrefab) return null;

		GameObject goSlot = GameObject.Instantiate(goPrefab) as GameObject;
		UIHelper.SetParent(goSlot, parent);

		if (bMine)
			return goSlot.GetComponent<UIMineSlot>();
		return goSlot.GetComponent<UIProductionFacilitySlot>();
	}
	#endregion

	#region UnityCallBack
	/// <summary>
	/// Counts a producing slot down; when its time runs out the slot turns finished.
	/// </summary>
	protected virtual void Update()
	{
		if (ESlotState.PRODUCTION != eSlotState)
			return;

		if (IsProductionComplete)
		{
			ProductionComplete();
			return;
		}

		if (IsProduction)
			RefreshTime();
	}
	#endregion

	#region Slot
	/// <summary>
	/// Binds the slot to slotIndex of the building and shows its product's state. bAddSlot marks a
	/// refresh after a slot was bought: the newest slot plays its added effect.
	/// </summary>
	public virtual void SetData(MapBuilding mapBuilding, int slotIndex, bool bAddSlot)
	{
		base.SetData(mapBuilding);

		this.slotIndex = slotIndex;
		showStartEffect = false;

		product = BuildingInfo.qu.Find(item => item.slot == slotIndex && !item.IsEmpty);

		bool bNewSlot = bAddSlot && slotIndex == CfgBuild.slot_init + BuildingInfo.ex_c - 1;
		UIHelper.SetActive(goAddSlotEffect, bNewSlot);

		ShowInfomation(false);

		if (IsEmpty)
			Idle();
		else if (IsProduction)
			Production();
		else
			ProductionComplete();
	}

	/// <summary> Shows the slot empty. </summary>
	public virtual void Idle()
	{
		eSlotState = ESlotState.IDLE;

		UIHelper.SetActive(imgProduct, false);
		UIHelper.SetActive(goEmpty, true);
		UIHelper.SetActive(goTime, false);
		UIHelper.SetActive(goComplete, false);
		ShowInfomation(false);
	}

	/// <summary> Shows the slot producing: its product, the time left and the gauge. </summary>
	public virtual void Production()
	{
		eSlotState = ESlotState.PRODUCTION;

		SetProductImage();
		UIHelper.SetActive(goEmpty, false);
		UIHelper.SetActive(goTime, true);
		UIHelper.SetActive(goComplete, false);
		RefreshTime();
	}

	/// <summary> Shows the finished product waiting to be collected. </summary>
	public virtual void ProductionComplete()
	{
		eSlotState = ESlotState.COMPLETE;

		SetProductImage();
		UIHelper.SetActive(goEmpty, false);
		UIHelper.SetActive(goTime, false);
		UIHelper.SetActive(goComplete, true);
		ShowInfomation(false);
	}

	/// <summary>
	/// Puts product pNo in this slot, running from now for the product's m_time, and adds it to the
	/// building's queue. A farm sends its feed request here (with cash for missing items when
	/// bLackOfItem is set); the answer fixes the product's qNo and start time.
	/// </summary>
	public virtual void StartProduction(int pNo, bool bLackOfItem = false)
	{
		CfgProduct cfgProduct = CfgProduct.Get(pNo);

		product = new Product();
		product.slot = slotIndex;
		product.pNo = pNo;
		product.rt = WebManager.ServerTime;
		product.et = product.rt + cfgProduct.m_time;
		BuildingInfo.qu.Add(product);

		requestProduct = product;
		showStartEffect = true;
		WebManager.AddListenerWebResponse(this);

		if (IsFarm)
		{
			if (bLackOfItem)
				apiKey = Operation.FarmFeedUseCash(BuildingInfo.bIdx, slotIndex, pNo, product.rt);
			else
				apiKey = Operation.FarmFeed(BuildingInfo.bIdx, slotIndex, pNo, product.rt);
		}

		Production();
	}

	/// <summary>
	/// Collects a finished product into storage with its exp and takes it out of the building's
	/// queue. False, and nothing changes, when the slot holds no finished product or the storage is
	/// full. A farm also sends its collect request and clears the slot; the mine does so itself.
	/// </summary>
	public virtual bool Acquisition()
	{
		if (!IsProductionComplete)
			return false;

		CfgProduct cfgProduct = CfgProduct.Get(product.pNo);
		Vector3 fromPos = transform.position;

		if (!SingletoneObject<UserManager>.Instance.AddItem(cfgProduct.no, cfgProduct.product_cnt, false, fromPos))
		{
			if (!SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorageFull>())
				SingletoneObject<UIManager>.Instance.Show<UIStorageFull>();
			return false;
		}

		SingletoneObject<UserManager>.Instance.IncreaseExp(cfgProduct.exp, fromPos);
		BuildingInfo.qu.Remove(product);

		if (IsFarm)
		{
			Operation.FarmAcquisition(product.qNo);
			MapBuilding.RemoveMapUIItem(product);
			product = null;
		}

		Idle();
		return true;
	}
	#endregion

	#region Button
	/// <summary>
	/// A tap on the slot: a producing slot shows or hides its information, a finished one is
	/// collected.
	/// </summary>
	public virtual void OnButtonSlot()
	{
		if (IsProduction)
			OnButtonSlotProduction();
		else if (IsProductionComplete)
			Acquisition();
	}

	/// <summary>
	/// A tap on a producing slot toggles its information (time left and the buy-now price).
	/// </summary>
	public virtual void OnButtonSlotProduction()
	{
		ShowInfomation(!IsShowInfomation);
	}

	/// <summary>
	/// Shows the information only while producing.
	/// </summary>
	public virtual void ShowInfomation(bool bShow)
	{
		bool bActive = bShow && IsProduction;
		UIHelper.SetActive(goInfomation, bActive);

		if (bActive)
			RefreshTime();
	}

	/// <summary>
	/// Buys the rest of the production time with cash (the price of the time left) and finishes the
	/// product at once. Short of cash, the lack-of-cash popup opens.
	/// </summary>
	public virtual void OnButtonImmediatelyComplete()
	{
		if (!IsProduction)
			return;

		int needCash = GameHelper.CashPerSecond(GameHelper.GetRemainTime(product.et));
		if (needCash == 0)
			return;

		if (SingletoneObject<UserManager>.Instance.DecreaseCash(needCash))
		{
			ImmediatelyCompleteOperation(BuildingInfo.bIdx, slotIndex, product.qNo, needCash);
			product.et = WebManager.ServerTime;
			ProductionComplete();
		}
		else
		{
			SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(needCash));
		}
	}

	/// <summary>
	/// The building's buy-now request; the farm's here.
	/// </summary>
	public virtual void ImmediatelyCompleteOperation(long bIdx, int slot, long qNo, int uCash)
	{
		Operation.FarmImmediatelyComplete(bIdx, slot, qNo, uCash);
	}
	#endregion

	#region Network
	/// <summary>
	/// The answer to this slot's production request (farm or mine, sub-keys 2 and 3) gives the
	/// product's qNo and the server's start time; the end time moves with the start so the
	/// production length is kept.
	/// </summary>
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (0 == apiKey || _apiKey != apiKey)
			return;

		if (api.OpCode != EOpCode.Farm && api.OpCode != EOpCode.Mine)
			return;

		switch (api.SubKey)
		{
			case 2:
			case 3:
				ResProduction(api.Data);
				break;
		}
	}

	private void ResProduction(Dictionary<string, object> data)
	{
		if (null != requestProduct && null != data)
		{
			if (data.ContainsKey("qNo"))
				requestProduct.qNo = Convert.ToInt64(data["qNo"]);

			if (data.ContainsKey("rt"))
			{
				int nRt = Convert.ToInt32(data["rt"]);
				requestProduct.et += nRt - requestProduct.rt;
				requestProduct.rt = nRt;
			}
		}

		apiKey = 0;
		requestProduct = null;
		WebManager.RemoveListenerWebResponse(this);
	}
	#endregion

	#region etc
	private void SetProductImage()
	{
		if (IsEmpty)
			return;

		Sprite sprite = GameHelper.GetItemSprite(product.pNo);
		if (null != sprite)
			imgProduct.sprite = sprite;
		UIHelper.SetActive(imgProduct, true);
	}

	/// <summary>
	/// Time left, the gauge and the buy-now price of a producing slot.
	/// </summary>
	private void RefreshTime()
	{
		if (!IsProduction)
			return;

		int remainTime = GameHelper.GetRemainTime(product.et);
		txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", remainTime);
		imgGauge.fillAmount = UIHelper.GetProgressAmount(product.rt, product.et);

		if (IsShowInfomation)
			txtImmediatelyCash.text = GameHelper.CashPerSecond(remainTime).ToString();
	}
	#endregion
}
