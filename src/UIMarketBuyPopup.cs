/*
 * Confirmation popup for one market entry, which covers two cases chosen in SetData by whether the
 * entry has a box. With no box it buys an extra market slot, priced in cash or friends from
 * CfgMarketAddSlot; with a box it buys the box's items for coins, at a sale price, or by watching
 * an ad. Show opens the popup through UIManager and fills it. SetData resets every widget with
 * Init and records isFriendAddSlot, isADWatch, isSale and NeedFriendOrCash, which OnButtonOK then
 * reads to decide what to charge and which Operation call to send. A failed payment opens the
 * lack-of-cash or lack-of-coin popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIMarketBuyPopup), UniqueID = "UIMarketBuyPopup", PrefabPath = "Depth2/UIMarket/UIMarketBuy")]
public class UIMarketBuyPopup : UIBehaviour
{
    #region Properties

    // 타이틀
    public Text txtTitle;

    public Text txtMsg;

    public GameObject AddSlot;

    // 아이템 이미지
    public Image[] ItemIcon;

    // 구매할 아이템 갯수 텍스트
    public Text[] txtCount;

    // 할인 중
    public GameObject SaleBtn;

    public Text txtSalePrice;

    // 구매 비용
    public Text txtPrice;

    public GameObject Goods;

    // 광고 시청
    public GameObject ADWatch;

    // 비용 타입
    public GameObject FriendPrice;

    public GameObject CoinPrice;

    public GameObject CashPrice;

    /// <summary>
    /// Set by SetData for slot entries; OnButtonOK reads it to choose between the friend path and
    /// the cash path.
    /// </summary>
    private bool isFriendAddSlot = false;

    /// <summary>
    /// True when the box's price or sale is negative, which marks an ad purchase; OnButtonOK
    /// answers it with a toast and buys nothing.
    /// </summary>
    private bool isADWatch = false;

    /// <summary>
    /// True when sale is above zero; OnButtonOK then charges sale instead of price.
    /// </summary>
    private bool isSale = false;

    /// <summary>
    /// Slot price: need_cash_cnt, replaced by need_friend_cnt for friend slots; also passed to
    /// DecreaseCash and GetNeedCash.
    /// </summary>
    private int NeedFriendOrCash = 0;

    // 선택된 아이템 정보
    private MarketItemInfo m_Info = null;

    #endregion

    #region UI Functions

    /// <summary>
    /// Returns null without filling anything when UIManager gives no popup, so callers must check
    /// the result.
    /// </summary>
    public static UIMarketBuyPopup Show(MarketItemInfo info)
    {
        UIMarketBuyPopup popup = SingletoneObject<UIManager>.Instance.Show<UIMarketBuyPopup>();
        if (null != popup)
            popup.SetData(info);

        return popup;
    }

    // UI 초기화
    private void Init()
    {
        // Hides every optional widget so SetData only has to turn on what the current entry needs,
        // whatever the popup showed before.
        AddSlot.SetActive(false);
        for (int i = 0; i < ItemIcon.Length; i++)
        {
            UIHelper.SetActive(ItemIcon[i], false);
            UIHelper.SetActive(txtCount[i], false);
        }

        SaleBtn.SetActive(false);
        Goods.SetActive(false); 

        ADWatch.SetActive(false);

        FriendPrice.SetActive(false);
        CoinPrice.SetActive(false);
        CashPrice.SetActive(false);
    }

    // Item,AddSlot info로 초기 세팅
    public void SetData(MarketItemInfo info)
    {
        m_Info = info;
        Init();
        // A missing box marks a slot purchase: only the slot widget and price are shown, and the
        // method returns before any item setup.
        if (m_Info.m_MarketBoxInfo == null)
        {
            txtTitle.text = Localize.GetValue("TXT_BUY_SLOT");
            txtMsg.text = Localize.GetValue("TXT_ASK_BUY_SLOT");

            AddSlot.SetActive(true);

            isFriendAddSlot = info.isFriendAdd;
            Goods.SetActive(false);

            CashPrice.SetActive(!isFriendAddSlot);
            FriendPrice.SetActive(isFriendAddSlot);

            // The cash count is read first and overwritten for friend slots, e.g. a friend slot
            // with need_cash_cnt 50 and need_friend_cnt 3 shows 3.
            NeedFriendOrCash = CfgMarketAddSlot.Get(m_Info.index).need_cash_cnt;
            if (m_Info.isFriendAdd)
                NeedFriendOrCash = CfgMarketAddSlot.Get(m_Info.index).need_friend_cnt;
            txtPrice.text = NeedFriendOrCash.ToString();
            return;
        }

        CoinPrice.SetActive(true);

        var item = m_Info.m_MarketBoxInfo.item;
        // Fills one icon and count per item, so ItemIcon and txtCount need at least item.Count
        // entries.
        for (int i = 0; i < item.Count; ++i)
        {
            var element = item[i];
            ItemIcon[i].sprite = GameHelper.GetItemSprite(element.no);

            UIHelper.SetActive(ItemIcon[i], true);
            txtCount[i].text = string.Format("x{0}", element.cnt);
            UIHelper.SetActive(txtCount[i], true);
        }

        // 광고시청 구매
        isADWatch = m_Info.m_MarketBoxInfo.price < 0 || m_Info.m_MarketBoxInfo.sale < 0;
        ADWatch.SetActive(isADWatch);

        txtTitle.text = Localize.GetValue("TXT_BUY_ITEM");
        txtMsg.text = Localize.GetValue("TXT_ASK_BUY");

        if (!isADWatch)
        {
            // 할인 여부
            isSale = m_Info.m_MarketBoxInfo.sale > 0;
            Goods.SetActive(true);

            if (isSale)
            {
                // Boxes with more than one item get the special-sale title only; a single item
                // also shows the old price on SaleBtn, e.g. price 500 and sale 400 show 500 as the
                // old price and 400 as the cost.
                if (m_Info.m_MarketBoxInfo.item.Count > 1)
                    txtTitle.text = Localize.GetValue("TXT_SPECIALSALE_BUY");

                else
                {
                    txtTitle.text = Localize.GetValue("TXT_SALE_BUY");
                    SaleBtn.SetActive(true);
                    txtSalePrice.text = m_Info.m_MarketBoxInfo.price.ToString();
                }
                txtPrice.text = m_Info.m_MarketBoxInfo.sale.ToString();

            }
            else
            {
                txtPrice.text = m_Info.m_MarketBoxInfo.price.ToString();
            }
        }
        else
        {
            txtMsg.text = Localize.GetValue("TXT_ASK_WATCHVIDEO");
        }
    }
    #endregion
    
    public override void OnButtonOK()
    {
        base.OnButtonOK();

        // Slot purchase: a cash slot pays NeedFriendOrCash and sends AddMarketSlot, or opens
        // UILackOfCash with the amount from GetNeedCash; the popup hides in every slot case.
        if (m_Info.m_MarketBoxInfo == null)
        {
            if (isFriendAddSlot == true)
            {
            }
            else if (SingletoneObject<UserManager>.Instance.DecreaseCash(NeedFriendOrCash))
            {
                Operation.AddMarketSlot(m_Info.index);
            }
            else
            {
                SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(NeedFriendOrCash));
            }
            Hide();
            return;
        }

        else if (isADWatch == true)
        {
            // Ad entries only show the MSG_READY toast and leave the popup open.
            SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_READY");
            return;
        }

        if (m_Info.m_MarketBoxInfo == null)
            return;

        if (m_Info.m_MarketBoxInfo.iType == "I")
        {
            var overCount = 0;
            var itemInfoList = m_Info.m_MarketBoxInfo.item;
            for (var i = 0; i < itemInfoList.Count; ++i)
            {
                var itemInfo = itemInfoList[i];
                overCount += itemInfo.cnt;
            }
            var currentCount = SingletoneObject<UserManager>.Instance.StorageCount + overCount;
            if (currentCount > SingletoneObject<UserManager>.Instance.StorageMaxCount)
            {
                SingletoneObject<UIManager>.Instance.Show<UIStorageFull>();
                return;
            }
        }
        int price = 0;
        if (isSale)
            price = m_Info.m_MarketBoxInfo.sale;
        else
            price = m_Info.m_MarketBoxInfo.price;

        // Paid in coins: sends BuyMarketItem, starts the market effect and sound, then hides.
        if (SingletoneObject<UserManager>.Instance.DecreaseCoin(price))
        {
            Operation.BuyMarketItem(m_Info.m_MarketBoxInfo.mIdx);
            SingletoneObject<UIManager>.Instance.GetUI<UIMarket>().StartAddingEff();
            SoundManager.Play(ESoundEffect.MARKET_BUY);
            Hide();
        }
        else
        {
            // Too few coins: UILackOfCoin gets the shortfall, e.g. price 400 with 250 coins gives
            // 150, and its callback buys through BuyMarketItemCash and then runs the same effect,
            // sound and hide.
            UILackOfCoin.Show(price - UserManager.USER.coin, (() =>
            {
                Operation.BuyMarketItemCash(m_Info.m_MarketBoxInfo.mIdx);
                SingletoneObject<UIManager>.Instance.GetUI<UIMarket>().StartAddingEff();
                SoundManager.Play(ESoundEffect.MARKET_BUY);
                Hide();
            }));
        }
    }
}
