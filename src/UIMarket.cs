/*
 * Market panel: shows the boxes from the user's cached market info in a reusable scroller, with a
 * countdown and a cash price for refreshing. Update ticks the countdown every frame; at zero it
 * sends one Market request, and SendState blocks further ticks until SetData runs again after a
 * subkey 1 or 2 response stores new info. Buying goes through SelectItem, the buy popup and
 * StartAddingEff, whose coroutine grants each reward 0.15 s apart, empties the bought box locally
 * and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// Scroller entry; m_MarketBoxInfo stays null for the extra slot-purchase entry.
/// </summary>
public class MarketItemInfo : ElementInfo
{
    public MarketBoxInfo m_MarketBoxInfo;
    public bool isFriendAdd;
}

[UIAttribute(Type = typeof(UIMarket), UniqueID = "UIMarket", PrefabPath = "Depth2/UIMarket/UIMarket", IsObjectUI = true, IsMovable = true)]
public class UIMarket : UIObjectBehaviour, IWebResponseHandler
{
	#region Local Members

	List<MarketBoxInfo> BoxList = new List<MarketBoxInfo>();

	#endregion

	#region UI Components

    public Text txtRefreshTime;
    public Text txtRefreshPrice;
    public ReuseableScroller m_ReuseableScroller;
	
	#endregion

    protected override ESoundEffect UIShowSound
    {
        get { return ESoundEffect.MARKET_POPUP; }
    }

	#region unity messages
	void Awake()
	{
        string remotePath = "Base/UI/Depth2/UIMarket/UIMarketItem";
		if(m_ReuseableScroller.itemPreset == null)
		{
            GameObject obj = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(remotePath);
			m_ReuseableScroller.itemPreset = obj;
		}
	}
	protected override void OnEnable()
	{
		base.OnEnable();
    	WebManager.AddListenerWebResponse(this);
    }

	protected override void OnDisable()
	{
		base.OnDisable();
		WebManager.RemoveListenerWebResponse(this);
    }
    #endregion

    MarketInfo m_MarketInfo;

    private void Update()
    {
        RefreshTime();
    }

    int RefreshCashCount = 0;

    private void RefreshTime()
    {
        if (SendState) return;
        // Seconds until reset, for example r_et 1000 and server time 940 give 60, shown as a
        // clock; the price is recomputed every frame from the same r_et.
        int OpenSec = m_MarketInfo.r_et - WebManager.ServerTime;
        txtRefreshTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", OpenSec);

        RefreshCash();
        if (OpenSec <= 0)
        {
            SendState = true;
            Operation.Market();
        }
    }

    private void RefreshCash()
    {
        // OnButtonRefresh charges this same value, so the label and the charge match.
        RefreshCashCount = GameHelper.MarketRefreshCash(m_MarketInfo.r_et);
        txtRefreshPrice.text = string.Format("{0} {1}", RefreshCashCount, Localize.GetValue("TXT_REFRESH"));
    }

    public override void SetData(MapBuilding mapBuilding)
    {
        base.SetData(mapBuilding);

        SendState = false;
        SendBuyState = false;
        m_MarketInfo = UserManager.USER.ResMarketInfo;
        BoxList = m_MarketInfo.BoxInfo;
        m_ReuseableScroller.Clear();
        int ArrayPos = 0;
        for (int i = 0; i < BoxList.Count; i++)
        {
            MarketItemInfo info = new MarketItemInfo();
            info.m_MarketBoxInfo = BoxList[i];
            // ArrayPos equals i, so each entry's index is its position in BoxInfo, which
            // ItemAdding uses to find the bought box.
            info.index = ArrayPos;
            m_ReuseableScroller.Add(info);
            ArrayPos++;
        }
        int MaxSlotSize = CfgMarketAddSlot.GetMaxValue();
        // While fewer slots than the configured maximum are open, one extra entry without a box,
        // indexed sCnt, is appended for buying a slot.
        if (m_MarketInfo.sCnt < MaxSlotSize)
        {
            MarketItemInfo info = new MarketItemInfo();
            info.index = m_MarketInfo.sCnt;
            m_ReuseableScroller.Add(info);
        }
    }

    public void OnButtonRefresh()
	{
        // Cash is deducted locally before the request; if there is too little, the lack-of-cash
        // popup shows the amount still needed.
        if (SingletoneObject<UserManager>.Instance.DecreaseCash(RefreshCashCount))
        {
            Operation.MarketRefreshCash(RefreshCashCount);
            SoundManager.Play(ESoundEffect.MARKET_REFRESH);
        }
        else
        {
            UILackOfCash ui = SingletoneObject<UIManager>.Instance.Show<UILackOfCash>();
            ui.SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(RefreshCashCount));
        }
	}

    Vector3 m_AddingStartPos;
    MarketItemInfo SelectInfo;
    bool SendState = false, SendBuyState = false;
    public void SelectItem(MarketItemInfo info, Vector3 AddingStartPos)
    {
        // Ignored while a purchase's rewards are being granted; the start position is kept so the
        // rewards fly from there.
        if (SendBuyState)
            return;

        m_AddingStartPos = AddingStartPos;

        UIMarketBuyPopup.Show(info);
        SelectInfo = info;

    }

    System.Collections.IEnumerator ieItemAdding;
    public void StartAddingEff()
    {
        // A running grant is stopped before a new one starts, so two never overlap.
        if (ieItemAdding != null)
        {
            StopCoroutine(ieItemAdding);
            ieItemAdding = null;
        }
        ieItemAdding = ItemAdding();
        StartCoroutine(ieItemAdding);
    }

    IEnumerator ItemAdding()
    {
        // SendBuyState stays set for the whole run and is cleared by SetData through RefreshInfo
        // at the end.
        SendBuyState = true;
        for (int i = 0; i < SelectInfo.m_MarketBoxInfo.item.Count; i++)
        {
            ItemInfo info = SelectInfo.m_MarketBoxInfo.item[i];
            // Type "M" grants cash or coin depending on the item number, "I" grants items, and any
            // other type grants nothing.
            if (SelectInfo.m_MarketBoxInfo.iType == "M")
            {
                if (info.no == (int)EMoneyType.Cash)
                {
                    SingletoneObject<UserManager>.Instance.IncreaseCash(info.cnt, m_AddingStartPos);
                }
                else
                {
                    SingletoneObject<UserManager>.Instance.IncreaseCoin(info.cnt, m_AddingStartPos);
                }
            }
            else if (SelectInfo.m_MarketBoxInfo.iType == "I")
            {
                SingletoneObject<UserManager>.Instance.AddItem(info.no, info.cnt, false, m_AddingStartPos);
            }
            yield return new WaitForSeconds(0.15f);
        }

        // The live market info is changed at SelectInfo.index, and the box is marked empty so the
        // rebuilt list shows it bought.
        MarketBoxInfo boughtBox = UserManager.USER.ResMarketInfo.BoxInfo[SelectInfo.index];
        boughtBox.iType = "NONE";
        boughtBox.item.Clear();
        boughtBox.mIdx = 0;
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        SetData(MapBuilding);
    }
	
		
	#region IWebResponseHandler
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if(api.OpCode != EOpCode.Market)
			return;
		// Subkeys 1 and 2 replace the market info, rebuild the list and scroll to the start; 3 and
		// 4 do nothing; 5 and 6 store slot data with the subkey and rebuild.
		switch(api.SubKey)
		{
			case 1:
			case 2:
                UserManager.USER.SetMarketInfo(api.Data);
                RefreshInfo();
                if (m_ReuseableScroller.Count > 0)
                {
                    m_ReuseableScroller.FocusIndex(0);
                }
                break;
            case 3:
			case 4:
				break;
			case 5:
			case 6:
                UserManager.USER.SetMarketAddSlot(api.Data, api.SubKey);
                RefreshInfo();
				break;
        }
    }
	#endregion
}
