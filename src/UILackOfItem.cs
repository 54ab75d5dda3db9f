/*
 * Popup listing the items a user lacks, with one button that pays cash for all of them. Show
 * stores the kind in a static field, then SetData fills either a reusable scroller or a fixed grid
 * and totals the cash price. OnButtonOK charges that total. On success it removes the items and
 * runs the OK callbacks; on failure it opens UILackOfCash. Pressing OK sets m_bClickButtonState,
 * so the close callback runs only when the popup is disabled without the button being pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[UI(Type = typeof(UILackOfItem), UniqueID = "UILackOfItem", PrefabPath = "Depth3/UILackOfItem", IsMovable = true) ]
public class UILackOfItem : UIBehaviour
{
    /// <summary>
    /// Row widgets for the non-scroll grid, reused between SetData calls; it is rebuilt from the
    /// grid's children each time that layout is used.
    /// </summary>
    List<UINeedItem>            ltUINeedItem        = new List<UINeedItem>();
    Dictionary<int, int>        dtLackItem;
    ObscuredInt                 nTotalPrice;
    UIEventDelegate             m_OnCloseEvent;

    public Text                 txtTitle;
    public Text                 txtBtn;

    public GameObject           goNonScrollGrid;
    public ReuseableScroller    m_ReuseableScroller;

    /// <summary>
    /// Static, so the kind is shared by all instances. Show must set it before SetData, which reads
    /// it to choose the button text, and OnButtonOK also reads it.
    /// </summary>
    static ELackOfItemKind      eLackOfItemKind;

    private bool m_bClickButtonState = false; // 버튼 누른 상태 아니면 false (예, 아니오 버튼 같은걸 누르버리면 true)

    /// <summary>
    /// Loads the row prefab from resources only when the scroller has none assigned, so a preset
    /// set in the prefab is kept.
    /// </summary>
    private void Awake()
    {
        string path = "Base/UI/Parts/UINeedItem";
        if( m_ReuseableScroller.itemPreset == null )
        {
            GameObject item = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(path);
            m_ReuseableScroller.itemPreset = item;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_bClickButtonState = false;
    }

    /// <summary>
    /// Close callback fires only on a close that did not come from OnButtonOK. It is then cleared,
    /// so it runs at most once per SetData.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if( null != m_OnCloseEvent && false == m_bClickButtonState )
        {
            m_OnCloseEvent();
        }
        m_OnCloseEvent = null;
    }

    public static UILackOfItem Show(Dictionary<int, int>dtLackItem, UIEventDelegate OnButtonBuyAndRunEvent, UIEventDelegate OnCloseEvent = null, ELackOfItemKind kind = ELackOfItemKind.Base)
    {
        UILackOfItem instance = SingletoneObject<UIManager>.Instance.Show<UILackOfItem>();

        eLackOfItemKind = kind;

        if (null != instance)
        {
            instance.SetData(dtLackItem, OnButtonBuyAndRunEvent, OnCloseEvent);
        }
        return instance;
    }

    /// <summary>
    /// nTotalPrice is reset before the null check, so a null dictionary leaves a price of 0 and
    /// keeps earlier callbacks and rows.
    /// </summary>
    public void SetData(Dictionary<int, int>dtLackItem, UIEventDelegate OnButtonBuyAndRunEvent, UIEventDelegate OnCloseEvent)
    {
        nTotalPrice = 0;

        if (null == dtLackItem) return;

        this.dtLackItem = dtLackItem;
        // OK callbacks accumulate with +=, while the close callback replaces the previous one.
        m_OnButtonOKEvent += OnButtonBuyAndRunEvent;
        m_OnCloseEvent = OnCloseEvent;

        int		nCount = 0;
        m_ReuseableScroller.Clear();
        // Hides grid rows from an earlier call, so stale rows do not stay visible when the
        // scroller layout is used.
        for (int i = 0 ; i < ltUINeedItem.Count ; i++)
        {
            UIHelper.SetActive(ltUINeedItem[i], false);
        }

        // More than three entries go into the scroller; three or fewer go into the fixed grid.
        if ( 3 < dtLackItem.Count)
        {
            foreach (var each in dtLackItem)
            {
                UINeedItemInfo info = new UINeedItemInfo();
                info.index = nCount;
                info.ItemNo = each.Key;
                info.ItemNeedCount = each.Value;
                m_ReuseableScroller.Add(info);

                int tempPrice = 0;

                // Keys 11 to 14 are treated as EMoneyType values and converted with GameHelper. A
                // Cash entry adds nothing, since it is already cash.
                if (each.Key >= 11 && each.Key <= 14)
                {
                    switch ((EMoneyType)each.Key)
                    {
                    case EMoneyType.Cash:
                        break;
                    case EMoneyType.Coin:
                        tempPrice = GameHelper.CashToCoin(each.Value);
                        break;
                    case EMoneyType.SCoin:
                        tempPrice = GameHelper.CashToSCoin(each.Value);
                        break;
                    case EMoneyType.Ticket:
                        tempPrice = GameHelper.TicketToCash(each.Value);
                        break;
                    }
                }
                else
                {
                    // Any other key is priced from CfgProduct. For example, cash_price 5 with a
                    // need of 3 adds 15 to the total.
                    CfgProduct UseCfg = CfgProduct.Get(each.Key);
                    tempPrice = UseCfg.cash_price * each.Value;
                }

                nTotalPrice += tempPrice;
                nCount++;
            }
        }
        else
        {
            UINeedItem[] items = goNonScrollGrid.GetComponentsInChildren<UINeedItem>();
            ltUINeedItem = new List<UINeedItem> (items);

            if( null != ltUINeedItem && 0 < ltUINeedItem.Count )
            {
                // 제거 되어야 할 UI를 정리 한다 공유 UI 인데 다른 놈을 지우면 다른 놈이 삭제되버림.
                for( int i = ltUINeedItem.Count - 1 ; 0 <= i ; i-- )
                {
                    if( null == ltUINeedItem[i] )
                    {
                        ltUINeedItem.RemoveAt(i);
                        continue;
                    }
                    UIHelper.SetActive( ltUINeedItem[i], false );
                }
            }

            UINeedItem	uiNeedItem	= null;
            foreach (var each in dtLackItem)
            {
                // Existing rows are reused in order, and a new one is created only when they run
                // out. With two rows and three entries, the third entry creates a row.
                if ( ltUINeedItem.Count == nCount )
                {
                    uiNeedItem = UINeedItem.Create(goNonScrollGrid);
                    ltUINeedItem.Add(uiNeedItem);
                }
                else
                {
                    uiNeedItem = ltUINeedItem[nCount];
                }

                uiNeedItem.SetNeedItem(each.Key, each.Value, false);
                UIHelper.SetActive(uiNeedItem, true);
                // In the grid layout the price comes from the row widget's NeedPrice after
                // SetNeedItem, not from the formulas used for the scroller.
                nTotalPrice	+= uiNeedItem. NeedPrice;
                nCount++;
            }
        }

        switch (eLackOfItemKind)
        {
            case ELackOfItemKind.Base:
                // Button shows the total and a localized label; any other kind leaves the existing
                // text untouched.
                txtBtn.text = string.Format("{0}  {1}", nTotalPrice, Localize.GetValue("BTN_BUY_ALL"));
                break;

            case ELackOfItemKind.ItemBuy:
                txtBtn.text = string.Format("{0}  {1}", nTotalPrice, Localize.GetValue("BTN_BUY"));
                break;

            default:
                break;
        }
    }

    public override void OnButtonOK()
    {
        // Set first, so the Hide at the end does not trigger the close callback in either branch.
        m_bClickButtonState = true;

        //캐쉬 감소
        if (SingletoneObject<UserManager>.Instance.DecreaseCash(nTotalPrice))
        {
            foreach (var each in dtLackItem)
            {
                //리뉴얼에서 Remove
                if (eLackOfItemKind != ELackOfItemKind.ItemBuy)
                {
                    // The ItemBuy kind charges cash but removes no items.
                    SingletoneObject<UserManager>.Instance.RemoveItem(each.Key, each.Value, true);
                }
            }

            base.OnButtonOK();
            MessageManager.NotifyObservers<string>("UPDATE_UI");
        }
        else
        {
            UILackOfCash uiLackOfCash = SingletoneObject<UIManager>.Instance.Show<UILackOfCash>();
            // The amount passed is whatever GetNeedCash returns for the total price.
            uiLackOfCash.SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(nTotalPrice));
        }

        Hide();
    }
}
