/*
 * Scroller cell for one market entry, drawn by OnSetting in one of three layouts: an add-slot card
 * when the entry has no box, a single-item card, or a package card when the box holds three or
 * more items. Init first hides every piece. OnSetting then works out Price and isPackage, lets
 * setSaleFrame choose the sale or normal frame and the ad icon, and draws either a sold-out card
 * for type NONE or the item icons and counts. OnButtonItem passes a tap on to UIMarket.SelectItem,
 * except for sold-out cards and friend slot entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarketItem : MonoBehaviour, IReuseableScrollerElement
{
    #region Normal

    [Header("[Normal]")]
    [SerializeField] private GameObject goNormal = null;

    [SerializeField] private Text txtCount = null;

    [SerializeField] private Text txtPrice = null;

    [SerializeField] private Image imgItem = null;

    [SerializeField] private GameObject goNormalTrey = null;    // 상품 일반 틀
    [SerializeField] private GameObject goNormalTreyFront = null;

    [SerializeField] private GameObject goNormalPanel = null;   // 가격 일반 틀

    [SerializeField] private GameObject goSaleTrey = null;    // 상품 세일 틀
    [SerializeField] private GameObject goSaleTreyFront = null;

    [SerializeField] private GameObject goSalePanel = null;   // 가격 세일 틀

    [SerializeField] private GameObject txtSoldOut = null;

    [SerializeField] private GameObject txtSale = null;

    [SerializeField] private GameObject AdIcon = null;

    #endregion

    #region Package

    [Header("[Package]")]
    [Space(10f)]
    [SerializeField] private GameObject goPackage = null;

    /// <summary>
    /// Parallel to imgPackageItems; both need at least as many entries as the largest package has
    /// items.
    /// </summary>
    [SerializeField] private Text[] txtPackageCounts = null;

    [SerializeField] private Image[] imgPackageItems = null;

    #endregion

    #region AddSlot

    [Header("[AddSlot]")]
    [Space(10f)]
    [SerializeField] private GameObject goAddSlot = null;

    [SerializeField] private Text txtAddMsg = null;

    [SerializeField] private GameObject AddCash = null;

    [SerializeField] private Text txtAddCashPrice = null;

    [SerializeField] private GameObject AddFriend = null;

    [SerializeField] private Text txtAddFriendPrice = null;

    #endregion

    private MarketItemInfo m_Info;
    /// <summary>
    /// Amount shown on the card: sale when above zero, otherwise price.
    /// </summary>
    private int Price = 0;

    /// <summary>
    /// Slot prices read from CfgMarketAddSlot for the entry's index; only the one matching the slot
    /// kind is set.
    /// </summary>
    private int NeedCash = 0;
    private int NeedFriend = 0;
    /// <summary>
    /// True when the box holds three or more items.
    /// </summary>
    private bool isPackage = false;
    /// <summary>
    /// True when the box's price or sale is negative; set only in setSaleFrame, which returns early
    /// for packages.
    /// </summary>
    private bool isADBuy = false;

    private void Init()
    {
        // Hides every layout, badge and icon so nothing from an earlier entry stays visible when
        // OnSetting runs again.
        goNormal.SetActive(false);
        goPackage.SetActive(false);
        goAddSlot.SetActive(false);

        AddCash.SetActive(false);
        AddFriend.SetActive(false);

        txtSoldOut.SetActive(false);

        txtSale.SetActive(false);

        UIHelper.SetActive(imgItem, false);
        UIHelper.SetActive(txtCount.transform.parent, false);
        UIHelper.SetActive(txtPrice.transform.parent, false);

        AdIcon.SetActive(false);


        for (int i = 0; i < imgPackageItems.Length; ++i)
        {
            UIHelper.SetActive(imgPackageItems[i], false);
            UIHelper.SetActive(txtPackageCounts[i], false);
        }
    }

    #region PublicEvents

    public void OnSetting(object obj)
    {
        // The entry arrives as an object and is cast, so any type other than MarketItemInfo throws
        // here.
        m_Info = (MarketItemInfo)obj;
        Init();

        if (m_Info.m_MarketBoxInfo == null) // Add Slot Item
        {
            goAddSlot.SetActive(true);
            // Friend slots show a message with the friend count filled in; cash slots show a fixed
            // message and the cash price.
            if (m_Info.isFriendAdd)
            {
                AddFriend.SetActive(true);

                NeedFriend = CfgMarketAddSlot.Get(m_Info.index).need_friend_cnt;
                txtAddMsg.text = string.Format(Localize.GetValue("TXT_MARKET_ADDBOX_FRIEND_DES"), NeedFriend);
                txtAddFriendPrice.text = NeedFriend.ToString();
            }
            else
            {
                AddCash.SetActive(true);

                NeedCash = CfgMarketAddSlot.Get(m_Info.index).need_cash_cnt;
                txtAddMsg.text = Localize.GetValue("TXT_ADDBOX");
                txtAddCashPrice.text = NeedCash.ToString();
            }
            return;
        }

        // E.g. price 500 and sale 400 gives 400; sale 0 falls back to 500.
        Price = m_Info.m_MarketBoxInfo.sale > 0 ? m_Info.m_MarketBoxInfo.sale : m_Info.m_MarketBoxInfo.price;
        isPackage = m_Info.m_MarketBoxInfo.item.Count >= 3;

        goNormal.SetActive(!isPackage);
        goPackage.SetActive(isPackage);

        // Must run after isPackage is set, since setSaleFrame does nothing for packages.
        setSaleFrame();

        if (m_Info.m_MarketBoxInfo.iType == "NONE") // 구매완료 상태
        {
            // A sold-out box forces the normal frame with the sold-out label and hides the price
            // and sale badge, then returns before any icons are drawn; OnButtonItem checks
            // txtSoldOut to ignore later taps.
            goNormalTrey.SetActive(true);
            UIHelper.SetActive(txtPrice.transform.parent, false);
            goNormalPanel.SetActive(true);
            goSalePanel.SetActive(false);

            goSaleTrey.SetActive(false);
            goSaleTreyFront.SetActive(false);

            goNormalTreyFront.SetActive(true);

            txtSoldOut.SetActive(true);

            txtSale.SetActive(false);
            return;
        }

        // Shown for packages too, though package items draw into imgPackageItems.
        UIHelper.SetActive(imgItem, true);
        UIHelper.SetActive(txtCount.transform.parent, true);

        var item = m_Info.m_MarketBoxInfo.item;
        for (int i = 0; i < item.Count; ++i)
        {
            var element = item[i];

            // Package
            if (isPackage)
            {
                UIHelper.SetActive(imgPackageItems[i], true);
                UIHelper.SetActive(txtPackageCounts[i], true);
            }

            // Both known types draw the same way: packages fill one icon and count per item, while
            // single cards write into imgItem, so with two items the second overwrites the first;
            // any other type draws no icon.
            switch (m_Info.m_MarketBoxInfo.iType)
            {
                case "M":   // 모음 인벤 아이템
                    if(isPackage)
                    {
                        imgPackageItems[i].sprite = GameHelper.GetItemSprite(element.no);
                        txtPackageCounts[i].text = string.Format("x{0}", element.cnt);
                    }
                    else
                    {
                        imgItem.sprite = GameHelper.GetItemSprite(element.no);
                        txtCount.text = string.Format("x{0}", element.cnt);
                        txtPrice.text = Price.ToString();
                    }                
                    break;
                case "I":   // 저장 아이템
                    if (isPackage)
                    {
                        imgPackageItems[i].sprite = GameHelper.GetItemSprite(element.no);
                        txtPackageCounts[i].text = string.Format("x{0}", element.cnt);
                    }
                    else
                    {
                        imgItem.sprite = GameHelper.GetItemSprite(element.no);
                        txtCount.text = string.Format("x{0}", element.cnt);
                        txtPrice.text = Price.ToString();
                    }
                    break;
            }
        }
    }

    #endregion

    #region PrivateEvent

    // 할인중인 아이템
    private void setSaleFrame()
    {
        // Packages get no ad icon and keep whatever frame objects were left active, since Init
        // does not touch them.
        if (isPackage)
            return;

        var isSale = m_Info.m_MarketBoxInfo.sale > 0;
        goNormalTrey.SetActive(!isSale);
        goNormalTreyFront.SetActive(!isSale);
        goNormalPanel.SetActive(!isSale);

        goSaleTrey.SetActive(isSale);
        goSaleTreyFront.SetActive(isSale);
        goSalePanel.SetActive(isSale);
        txtSale.SetActive(isSale);

        // An ad box hides the normal price text just as a sale does, e.g. price -1 shows only
        // AdIcon.
        isADBuy = m_Info.m_MarketBoxInfo.price < 0 || m_Info.m_MarketBoxInfo.sale < 0;
        AdIcon.SetActive(isADBuy);

        UIHelper.SetActive(txtPrice.transform.parent, !isSale && !isADBuy);
    }
    #endregion

    public void OnButtonItem()
    {
        // Sold-out cards ignore taps and friend slots show the MSG_READY toast; every other card
        // goes to UIMarket along with the card's position.
        if (txtSoldOut.activeSelf)
            return;

        if (m_Info.isFriendAdd)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_READY");
            return;
        }
        SingletoneObject<UIManager>.Instance.GetUI<UIMarket>().SelectItem(m_Info, goNormal.transform.position);
    }
}
