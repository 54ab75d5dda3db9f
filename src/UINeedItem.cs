/*
 * Shows one required ingredient or currency with its owned/needed count, enough/not-enough
 * styling, an optional buy button with a price, and an embedded UIItem icon for the description
 * popup. SetNeedItem is the entry point: it reads the owned amount from the user's currency fields
 * or item storage by item number, computes a price from the needed count, styles the row and
 * creates the icon once. The buy button opens the matching lack-of-currency or lack-of-item popup,
 * and the item popup's confirm callback adds the missing items, sends a storage purchase and
 * refreshes the row. UpdateUI runs SetNeedItem again when a message carries this row's item
 * number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UINeedItemInfo : ElementInfo
{
	public int	ItemNo;
	public int	ItemNeedCount;
	public bool bIndividualPurchase;
	public bool bShowRequireCount = true;
}

public class UINeedItem : UIBehaviour, IReuseableScrollerElement
{
	#region Cache
	private const string ATLAS = "UI/Depth3/Depth3";
	private CfgProduct cfg;
	private UIItem uiItem;
	/// <summary>
	/// ObscuredInt values convert implicitly to and from int for the properties and arithmetic.
	/// </summary>
	private ObscuredInt itemNo;
	private ObscuredInt itemCount;
	private ObscuredInt itemNeedCount;
	private ObscuredInt itemNeedPrice;
	private bool bIndividualPurchase;
	#endregion

	#region Component
	public GameObject goEnough;
	public GameObject goBtnBuy;
	public Image imgBG;
	public Text txtItemCount;
	public Text txtNeedPrice;
	bool bShowRequireCount = true;
	#endregion

	#region [Property]
	public int ItemNo		{get{return itemNo;}}
	public int ItemCount	{get{return itemCount;}}
	public int NeedCount	{get{return itemNeedCount;}}
	/// <summary>
	/// Example: needing 5 while owning 3 gives 2.
	/// </summary>
	public int LackCount	{get{return Mathf.Abs(itemNeedCount - itemCount);}}
	public int NeedPrice	{get{return itemNeedPrice;}}
	public bool IsEnough	{get{return itemCount >= itemNeedCount;}}
	#endregion

	#region [UnityCallBack]
	protected override void OnEnable()
	{
		base.OnEnable();
		// Registers this object so UpdateUI receives update messages.
		MessageManager.AddObserver("UPDATE_UI_NEED_ITEM ", "UpdateUI", gameObject);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion

	#region [UI]
	public static UINeedItem Create(GameObject goParent)
	{
		GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UINeedItem");

		if (null == goPrefab) return null;

		GameObject goSlot = GameObject.Instantiate(goPrefab) as GameObject;
		UIHelper.SetParent(goSlot, goParent);
		UINeedItem uiNeedItem = goSlot.GetComponent<UINeedItem>();

		return uiNeedItem;
	}

	public void OnSetting(object obj)
	{
		UINeedItemInfo itemInfo = (UINeedItemInfo)obj;
		// Only three values are passed, so bIndividualPurchase takes its default of false.
		SetNeedItem(itemInfo.ItemNo, itemInfo.ItemNeedCount, itemInfo.bShowRequireCount);
	}

	public void SetNeedItem(int itemNo, int itemNeedCount, bool bShowRequireCount = false, bool bIndividualPurchase = false)
	{
		this.itemNo = itemNo;
		this.itemNeedCount = itemNeedCount;
		this.bShowRequireCount = bShowRequireCount;
		this.bIndividualPurchase = bIndividualPurchase;
		
		// Item numbers matching an EMoneyType are read from the user's currency fields; any other
		// number is treated as a storage item.
		if(EMoneyType.Cash == (EMoneyType)itemNo)
		{
			itemCount = UserManager.USER.cash;
		}
		else if(EMoneyType.Coin == (EMoneyType)itemNo)
		{
			itemCount = UserManager.USER.coin;
			itemNeedPrice = GameHelper.CashToCoin(itemNeedCount);
		}
		else if(EMoneyType.SCoin == (EMoneyType)itemNo)
		{
			itemCount = UserManager.USER.sCoin;
			itemNeedPrice = GameHelper.CashToSCoin(itemNeedCount);
        }
        else if(EMoneyType.Ticket == (EMoneyType)itemNo)
        {
            itemCount = UserManager.USER.ticket;
            itemNeedPrice = GameHelper.TicketToCash(itemNeedCount);
        }
		else
		{
			cfg = CfgProduct.Get(itemNo);
			itemCount = SingletoneObject<UserManager>.Instance.GetItemCount(itemNo);
			// Example: a cash_price of 10 with 3 needed gives a price of 30.
			itemNeedPrice = cfg.cash_price * itemNeedCount;
		}

		if (bShowRequireCount)
		{
            goEnough.SetActive(IsEnough);
			// Example: owning 3 of 5 shows "3/5" with color 105 and the "off" frame; owning 5 or
			// more uses color 103 and the "on" frame.
			txtItemCount.text = string.Format("{0}/{1}", itemCount, itemNeedCount);
			txtItemCount.color = CommonHelper.NumberToColor((IsEnough) ? 103:105);
			imgBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, (IsEnough) ? "frame_upgradeon":"frame_upgradeoff");
		}
		else
		{
			goEnough.SetActive(false);
			// Without the required count, only the needed amount is shown, in a neutral color.
			txtItemCount.text = string.Format("{0}", itemNeedCount);
			txtItemCount.color = CommonHelper.NumberToColor(100);
			imgBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "frame_upgradeoff");
		}

		if(bIndividualPurchase)
		{
			goBtnBuy.SetActive(true);
			txtNeedPrice.text = itemNeedPrice.ToString();
		}
		else
		{
			goBtnBuy.SetActive(false);
		}

		// Create
		if (null == uiItem)
		{
			// Created once and reused on later calls; it is placed first among the siblings.
			uiItem = UIItem.Create(gameObject);	
			uiItem.SetItemSize(Vector2.one * 85.0f);
			uiItem.transform.SetAsFirstSibling();
		}

		// Setting
		uiItem.SetItem(itemNo);
		// Set after SetItem, which clears the description flags.
		uiItem.showDesTime = true;
		if(null != uiItem.cfgProduct)
			uiItem.showDesContent = uiItem.cfgProduct.LocalizeDes;
		else
			uiItem.showDesContent = Localize.GetValue("ITEM_{0}_DES", itemNo);
	}

	public void OnButtonBuyPrice()
	{
		// Nothing is bought when the user already has enough.
		if(itemCount >= itemNeedCount)
			return;

		if (EMoneyType.Cash == (EMoneyType)(int)itemNo)
		{
			SingletoneObject<UIManager>.Instance.Show<UILackOfCash>();
		}
		else if (EMoneyType.Coin == (EMoneyType)(int)itemNo)
		{
			UILackOfCoin.ShowChargeCoin(itemNeedCount - itemCount);
		}
		else if (EMoneyType.SCoin == (EMoneyType)(int)itemNo)
		{	// 부족한 특수 코인 
		}
        else if (EMoneyType.Ticket == (EMoneyType)(int)itemNo)
        {
            SingletoneObject<UIManager>.Instance.Show<UILackOfTicket>();
        }
		else
		{
			// Offers only the shortfall, e.g. 5 needed with 3 owned offers 2.
			UILackOfItem.Show(new Dictionary<int, int>(){{this.itemNo, this.itemNeedCount - this.itemCount}}, 
						      new UIEventDelegate(()=>
						 			{
										// Checked again at confirm time, and skipped when the item
										// has no cash price.
										if(this.itemCount >= this.itemNeedCount || 0 == this.cfg.cash_price) 
											return;
										
										int itemNeedCount = this.itemNeedCount - this.itemCount;
										
										// Updates the local count first, then sends the purchase
										// request, then redraws this row.
										SingletoneObject<UserManager>.Instance.AddItem(this.itemNo, itemNeedCount);
										Operation.StorageBuyItem(this.itemNo, itemNeedCount);
										
										UpdateUI((int)this.itemNo);
										if(SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorage>())
											MessageManager.NotifyObservers<string>("UPDATE_STORAGE");
						 			}), null, ELackOfItemKind.ItemBuy);
		}
	}
	#endregion

	public override void UpdateUI(object param = null)
	{
		base.UpdateUI (param);

		// A non-int parameter becomes null and is ignored.
		int? updateUI = param as int?;
		if (updateUI == null)
			return;

		if(updateUI.Value == this.itemNo && updateUI != null)
			SetNeedItem(itemNo, itemNeedCount, bShowRequireCount, bIndividualPurchase);
	}
}
