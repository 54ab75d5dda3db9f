/*
 * Popup offering to cover a coin shortfall with cash. One of three static entry points opens it
 * and calls SetData. The building variant also stores buildingInfo, and the charge variant also
 * sets chargeCoin. SetData computes the cash price and whether the user can pay it. OnButtonOK
 * then either charges cash and adjusts coins according to the flags set at show time, or opens the
 * shop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


[UI(Type = typeof(UILackOfCoin), UniqueID = "UILackOfCoin", PrefabPath = "Depth3/UILackOfCoin")]
public class UILackOfCoin : UIBehaviour
{
    private BuildingInfo buildingInfo;
    private bool        bEnoughCash;
    private bool        chargeCoin;
    /// <summary>
    /// Amount of missing coin, kept from SetData so OnButtonOK can charge the same cash price and
    /// grant the same coin.
    /// </summary>
    private ObscuredInt nLackCoin = 0;

    public Text         txtTitle;
    public Text         txtNeedCoin;
    public Text         txtPrice;
    public Image        imgCash;

    //-------------------------------------------------
    // Static Method
    public static UILackOfCoin Show(int lackCoin, UIEventDelegate OnButtonEvent = null)
    {
        UILackOfCoin instance = SingletoneObject<UIManager>.Instance.Show<UILackOfCoin>();

        if (null != instance)
        {
            instance.SetData(lackCoin, OnButtonEvent);
        }

        return instance;
    }

    public static UILackOfCoin ShowChargeCoin(int lackCoin, UIEventDelegate OnButtonEvent = null)
    {
        UILackOfCoin instance = SingletoneObject<UIManager>.Instance.Show<UILackOfCoin>();

        if (null != instance)
        {
            instance.chargeCoin = true;
            instance.SetData(lackCoin, OnButtonEvent);
        }

        return instance;
    }

    public static UILackOfCoin ShowBuyBuilding(BuildingInfo buildingInfo, int lackCoin, UIEventDelegate OnButtonEvent = null)
    {
        UILackOfCoin instance = SingletoneObject<UIManager>.Instance.Show<UILackOfCoin>();

        if (null != instance)
        {
            instance.buildingInfo = buildingInfo;
            instance.SetData(lackCoin, OnButtonEvent);
        }

        return instance;
    }

    /// <summary>
    /// Callbacks are added with +=, so each call with a non-null delegate adds another OK handler
    /// on top of earlier ones.
    /// </summary>
    public void SetData(int lackCoin, UIEventDelegate OnButtonEvent)
    {
        if (null != OnButtonEvent)
        {
            m_OnButtonOKEvent += OnButtonEvent;
        }

        nLackCoin = lackCoin;

        // The cash price is derived from the coin shortfall through GameHelper.CashToCoin. The
        // same call is repeated in OnButtonOK, so the price shown matches the price charged.
        int RequireCash = GameHelper.CashToCoin(nLackCoin);

        txtPrice.text = RequireCash.ToString();
        txtNeedCoin.text = nLackCoin.ToString();

        // The result decides both what the price label shows here and which branch OnButtonOK
        // takes.
        bEnoughCash = UserManager.USER.cash >= RequireCash;

        if (bEnoughCash)
        {
            txtPrice.text = RequireCash.ToString();
            UIHelper.SetActive(imgCash, true);
        }
        else
        {
            // When cash is short, the price label shows a localized go-to-shop text and the cash
            // icon is hidden, so the OK button leads to the shop.
            txtPrice.text = Localize.GetValue("TXT_GOTOSHOP");
            UIHelper.SetActive(imgCash, false);
        }
    }

    public override void OnButtonOK()
    {
        if (bEnoughCash)
        {
            base.OnButtonOK();

            // Cash is taken before coins are touched, and the return value of DecreaseCash is not
            // checked, because bEnoughCash was already tested in SetData.
            SingletoneObject<UserManager>.Instance.DecreaseCash(GameHelper.CashToCoin(nLackCoin));

            if (null != buildingInfo)
            {
                // For a building purchase, the user's whole current coin balance is subtracted,
                // and buildingInfo is cleared so a later use of this instance takes another
                // branch.
                SingletoneObject<UserManager>.Instance.DecreaseCoin(UserManager.USER.coin);
                buildingInfo = null;
            }
            else if (chargeCoin)
            {
                // Only the charge-coin path adds the bought coins to the user and calls
                // Operation.UserInfoBuyCoinWithCash.
                SingletoneObject<UserManager>.Instance.IncreaseCoin(nLackCoin);

                Operation.UserInfoBuyCoinWithCash(nLackCoin);
            }
            else
            {
                SingletoneObject<UserManager>.Instance.DecreaseCoin(UserManager.USER.coin);
            }

            MessageManager.NotifyObservers ("UPDATE_UI_NEED_ITEM ", 12);
        }
        else
        {
            // Shop is opened with argument 3, and the OK callbacks are not run in this branch.
            SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(3);
        }
        Hide();
    }
}
