using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One box on the factory's belt (UIFactory). The factory makes its queue (BuildingInfo.qu) one
/// product at a time, box i holding qu[i]. A box is empty, waiting for the handle (a product is in
/// but the machine is busy), producing (the handle reached it; its end time is still ahead of the
/// server clock) or finished (the time has run out: it holds the product until collected).
/// Collecting sends the box off the belt; the boxes behind slide one slot forward (toward slot 0)
/// and the box comes back empty at the last slot. Each move and drop reports to UIFactory, which
/// keeps the slot table.
/// </summary>
public class UIFactoryBox : UIObjectBehaviour, IWebResponseHandler
{
	#region Const
	private const float MOVE_TIME = 0.25f;
	private const float DROP_TIME = 0.3f;
	private const float ACQUISITION_TIME = 0.3f;
	/// <summary> Height the box falls from and leaves by, when its own height is unknown. </summary>
	private const float DEFAULT_DROP_HEIGHT = 150f;
	#endregion

	#region Component
	[Header("[Box]")]
	public Image imgProduct;
	public GameObject goComplete;

	[Header("[Time]")]
	public GameObject goTime;
	public Image imgGauge;
	public Text txtTime;
	#endregion

	#region Cache
	private UIFactory uiFactory;
	private uTools.uTweenPosition tpBox;

	private Product product;
	private CfgProduct cfg;

	/// <summary> The handle reached the box: its product is being made (or done). </summary>
	private bool bStarted;
	/// <summary> The box shows its production counting down. </summary>
	private bool bShowProduction;
	private bool bMove;
	private bool bDrop;
	private bool bAcquisition;

	/// <summary> Where the box last rested, and at which slot; the other slots are found from it. </summary>
	private Vector2 vecRestPos;
	private int nRestSlot = -1;

	private long apiKey;
	private Product requestProduct;
	#endregion

	#region Property
	public int SlotIndex { get; private set; }

	public CfgProduct cfgProduct { get { return cfg; } }

	/// <summary>
	/// No product, and not on its way off the belt.
	/// </summary>
	public bool IsEmpty { get { return null == product && !bAcquisition; } }

	public bool IsMove { get { return bMove; } }

	public bool IsDrop { get { return bDrop; } }

	/// <summary>
	/// Holds a product the machine has not reached yet.
	/// </summary>
	public bool IsProductionIdle { get { return null != product && !bStarted; } }

	/// <summary>
	/// The machine is making this box's product: the handle reached it and its end time is still
	/// ahead.
	/// </summary>
	public bool IsProduction { get { return null != product && bStarted && !product.IsComplete; } }

	/// <summary>
	/// The time has run out: the box holds a finished product.
	/// </summary>
	public bool IsProductionComplete { get { return null != product && bStarted && product.IsComplete; } }

	/// <summary>
	/// Finished and resting in its slot, so it can be collected.
	/// </summary>
	public bool PosibleAcquisition { get { return IsProductionComplete && !bMove && !bDrop && !bAcquisition; } }
	#endregion

	#region UnityCallBack
	/// <summary>
	/// Counts a producing box down. When its time runs out it shows the finished product and the
	/// handle goes on to the next box.
	/// </summary>
	protected virtual void Update()
	{
		if (!bShowProduction || null == product)
			return;

		if (product.IsComplete)
		{
			ShowComplete();
			SoundManager.Play(ESoundEffect.FACTORY_LANDINGBOX);
			if (null != uiFactory)
				uiFactory.SearchHandleTarget(SlotIndex);
			return;
		}

		RefreshTime();
	}
	#endregion

	#region Box
	/// <summary>
	/// Binds the box to slot slotIndex of the factory, with qu[slotIndex] as its product. A queued
	/// product whose start time has come counts as reached by the handle.
	/// </summary>
	public void SetData(MapBuilding mapBuilding, int slotIndex)
	{
		base.SetData(mapBuilding);

		uiFactory = GetComponentInParent<UIFactory>();
		SlotIndex = slotIndex;

		StopTween();
		bMove = false;
		bDrop = false;
		bAcquisition = false;
		nRestSlot = -1;
		transform.localScale = Vector3.one;

		product = slotIndex < BuildingInfo.qu.Count ? BuildingInfo.qu[slotIndex] : null;
		cfg = null != product ? CfgProduct.Get(product.pNo) : null;
		bStarted = null != product && (product.IsComplete || product.et - cfg.m_time <= WebManager.ServerTime);

		ShowProductOnBoxLabel(null != product);

		if (null == product || !bStarted)
			ShowIdle();
		else if (product.IsComplete)
			ShowComplete();
		else
			Production();
	}

	/// <summary>
	/// Puts product pNo in the box and queues it after the building's other products: it starts
	/// when the last one ends, or now. bUseItem: the materials were taken from storage; otherwise
	/// the missing ones are paid with cash (the cash request). With the machine free, the handle
	/// moves to this box and starts it.
	/// </summary>
	public void InputItem(int pNo, bool bUseItem)
	{
		cfg = CfgProduct.Get(pNo);

		int now = WebManager.ServerTime;
		int startTime = now;
		for (int i = 0; i < BuildingInfo.qu.Count; ++i)
		{
			if (BuildingInfo.qu[i].et > startTime)
				startTime = BuildingInfo.qu[i].et;
		}

		product = new Product();
		product.pNo = pNo;
		product.rt = now;
		product.et = startTime + cfg.m_time;
		BuildingInfo.qu.Add(product);
		bStarted = false;

		requestProduct = product;
		WebManager.AddListenerWebResponse(this);
		if (bUseItem)
			apiKey = Operation.FactoryProduction(BuildingInfo.bIdx, pNo, now);
		else
			apiKey = Operation.FactoryProductionUseCash(BuildingInfo.bIdx, pNo, now);

		ShowProductOnBoxLabel(true);
		ShowIdle();
		SoundManager.Play(ESoundEffect.FACTORY_MATERIAL);

		if (startTime == now && null != uiFactory)
			uiFactory.MoveHandle(this);
	}

	/// <summary>
	/// The handle reached the box: its product starts.
	/// </summary>
	public void StartProduction()
	{
		if (null == product)
			return;

		bStarted = true;
		if (product.IsComplete)
		{
			// Already done when the handle arrives: the handle goes straight on.
			ShowComplete();
			if (null != uiFactory)
				uiFactory.SearchHandleTarget(SlotIndex);
		}
		else
			Production();
	}

	/// <summary>
	/// Shows the box producing: the time left and the gauge.
	/// </summary>
	public void Production()
	{
		if (null == product)
			return;

		bStarted = true;
		bShowProduction = true;
		UIHelper.SetActive(goComplete, false);
		UIHelper.SetActive(goTime, true);
		RefreshTime();
	}

	/// <summary>
	/// Shows or hides the product's icon on the box.
	/// </summary>
	public void ShowProductOnBoxLabel(bool bShow)
	{
		if (bShow && null != cfg)
		{
			Sprite sprite = GameHelper.GetItemSprite(cfg.no);
			if (null != sprite)
				imgProduct.sprite = sprite;
		}
		UIHelper.SetActive(imgProduct, bShow && null != cfg);
	}

	/// <summary>
	/// Collects the finished product into storage with its exp, takes it out of the queue and sends
	/// the box off the belt. UIFactory checks the storage's room first.
	/// </summary>
	public void Acquisition()
	{
		if (!PosibleAcquisition)
			return;

		Vector3 fromPos = transform.position;
		if (!SingletoneObject<UserManager>.Instance.AddItem(cfg.no, cfg.product_cnt, false, fromPos))
			return;

		SingletoneObject<UserManager>.Instance.IncreaseExp(cfg.exp, fromPos);
		Operation.FactoryAcquisition(product.qNo);
		BuildingInfo.qu.Remove(product);
		MapBuilding.RemoveMapUIItem(product);
		SoundManager.Play(ESoundEffect.FACTORY_GET);

		product = null;
		cfg = null;
		bStarted = false;
		bAcquisition = true;
		ShowProductOnBoxLabel(false);
		ShowIdle();

		vecRestPos = rectTransform.anchoredPosition;
		nRestSlot = SlotIndex;

		int slot = SlotIndex;
		uiFactory.NotifyAcquisitionStart(slot);

		PlayTween(vecRestPos, vecRestPos + Vector2.down * DropHeight, ACQUISITION_TIME, () =>
		{
			bAcquisition = false;
			UIHelper.SetActive(this, false);
			uiFactory.NotifyAcquisitionEnd(slot);
		});
	}

	/// <summary>
	/// Slides the box from its slot to slot targetSlot (the next one toward slot 0). The slot table
	/// takes the box at the start; at the end the box slides on while the slot ahead is free.
	/// </summary>
	public void Move(int targetSlot)
	{
		int fromSlot = SlotIndex;
		if (!bMove && !bDrop)
		{
			vecRestPos = rectTransform.anchoredPosition;
			nRestSlot = fromSlot;
		}

		SlotIndex = targetSlot;
		bMove = true;
		uiFactory.NotifyMoveStart(fromSlot);

		PlayTween(rectTransform.anchoredPosition, GetSlotPosition(targetSlot), MOVE_TIME, () =>
		{
			bMove = false;
			Rest();
			uiFactory.NotifyMoveEnd(SlotIndex);
		});
	}

	/// <summary>
	/// Drops the empty box from above into slot targetSlot (the last one).
	/// </summary>
	public void Drop(int targetSlot)
	{
		SlotIndex = targetSlot;
		bDrop = true;

		Vector2 to = GetSlotPosition(targetSlot);
		rectTransform.anchoredPosition = to + Vector2.up * DropHeight;
		UIHelper.SetActive(this, true);
		uiFactory.NotifyDropStart(targetSlot);

		PlayTween(rectTransform.anchoredPosition, to, DROP_TIME, () =>
		{
			bDrop = false;
			Rest();
			SoundManager.Play(ESoundEffect.FACTORY_LANDINGBOX);
			uiFactory.NotifyDropEnd(SlotIndex);
		});
	}
	#endregion

	#region Network
	/// <summary>
	/// The answer to this box's production request gives the product's qNo and the server's
	/// request time; the end time moves with it so the production length is kept.
	/// </summary>
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (0 == apiKey || _apiKey != apiKey || api.OpCode != EOpCode.Factory)
			return;

		if (2 != api.SubKey && 3 != api.SubKey)
			return;

		Dictionary<string, object> data = api.Data;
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
	/// <summary>
	/// Distance between two slots: the box's width plus the belt layout's spacing.
	/// </summary>
	private float SlotStep
	{
		get
		{
			float spacing = 0f;
			HorizontalLayoutGroup layout = null != transform.parent ? transform.parent.GetComponent<HorizontalLayoutGroup>() : null;
			if (null != layout)
				spacing = layout.spacing;
			return rectTransform.rect.width + spacing;
		}
	}

	private float DropHeight
	{
		get
		{
			float height = rectTransform.rect.height;
			return height > 0f ? height : DEFAULT_DROP_HEIGHT;
		}
	}

	/// <summary>
	/// Position of a slot, counted from where the box last rested. Example: rested at slot 2 at x
	/// 300 with a step of 120, slot 1 is at x 180.
	/// </summary>
	private Vector2 GetSlotPosition(int slot)
	{
		if (nRestSlot < 0)
		{
			vecRestPos = rectTransform.anchoredPosition;
			nRestSlot = SlotIndex;
		}
		return vecRestPos + Vector2.right * (SlotStep * (slot - nRestSlot));
	}

	private void Rest()
	{
		vecRestPos = rectTransform.anchoredPosition;
		nRestSlot = SlotIndex;
	}

	private void PlayTween(Vector2 from, Vector2 to, float duration, UnityEngine.Events.UnityAction onFinished)
	{
		if (null == tpBox)
		{
			tpBox = GetComponent<uTools.uTweenPosition>();
			if (null == tpBox)
				tpBox = gameObject.AddComponent<uTools.uTweenPosition>();
		}

		tpBox.enabled = false;
		tpBox.ClearFinishedEvent();
		tpBox.from = new Vector3(from.x, from.y, 0f);
		tpBox.to = new Vector3(to.x, to.y, 0f);
		tpBox.duration = duration;
		tpBox.delay = 0f;
		tpBox.loopStyle = uTools.LoopStyle.Once;
		tpBox.AddFinishedEvent(() =>
		{
			tpBox.ClearFinishedEvent();
			onFinished();
		});
		tpBox.enabled = true;
	}

	private void StopTween()
	{
		if (null == tpBox)
			return;

		tpBox.ClearFinishedEvent();
		tpBox.enabled = false;
	}

	/// <summary>
	/// Empty, or holding a product that waits for the handle.
	/// </summary>
	private void ShowIdle()
	{
		bShowProduction = false;
		UIHelper.SetActive(goTime, false);
		UIHelper.SetActive(goComplete, false);
	}

	private void ShowComplete()
	{
		bShowProduction = false;
		UIHelper.SetActive(goTime, false);
		UIHelper.SetActive(goComplete, true);
	}

	private void RefreshTime()
	{
		txtTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", GameHelper.GetRemainTime(product.et));
		imgGauge.fillAmount = UIHelper.GetProgressAmount(product.et - cfg.m_time, product.et);
	}
	#endregion
}
