/*
 * Popup that converts a ticket shortfall into a cash price and, on OK, charges that cash. SetData
 * stores the shortfall and shows the price. OnButtonOK charges the same converted amount; if the
 * charge fails it opens UILackOfCash instead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

[UI(Type = typeof(UILackOfTicket), UniqueID = "LACK_OF_TICKET", PrefabPath = "Depth3/UILackOfTicket")]
public class UILackOfTicket : UIBehaviour
{
    /// <summary>
    /// Missing ticket count, stored so OnButtonOK recomputes the same cash price through
    /// GameHelper.TicketToCash.
    /// </summary>
    private ObscuredInt nLackTicket = 0;

    public Text         txtTitle;
    public Text         txtNeedTicket;
    public Text         txtPrice;
    public Image        imgCash;

    //--------------------------------------------
    // Static Method
    public static UILackOfTicket Show(int lackTicket, UIEventDelegate OnButtonEvent = null)
    {
        UILackOfTicket instance = SingletoneObject<UIManager>.Instance.Show<UILackOfTicket>();

        if (null != instance)
        {
            instance.SetData(lackTicket, OnButtonEvent);
        }

        return instance;
    }

    /// <summary>
    /// Unlike the coin popup, no affordability check is done here, so the price and cash icon are
    /// always shown.
    /// </summary>
    public void SetData(int lackTicket, UIEventDelegate OnButtonEvent)
    {
        if (null != OnButtonEvent)
        {
            m_OnButtonOKEvent += OnButtonEvent;
        }

        nLackTicket = lackTicket;

        int RequireCash = GameHelper.TicketToCash(nLackTicket);

        txtPrice.text = RequireCash.ToString();
        txtNeedTicket.text = nLackTicket.ToString();

        txtPrice.text = RequireCash.ToString();
        UIHelper.SetActive(imgCash, true);
    }

    public override void OnButtonOK()
    {
        // Success depends on the return value of DecreaseCash. Only then do the OK callbacks run
        // and observers get the update message.
        if (SingletoneObject<UserManager>.Instance.DecreaseCash(GameHelper.TicketToCash(nLackTicket)))
        {
            base.OnButtonOK();

            MessageManager.NotifyObservers("UPDATE_UI_NEED_ITEM ", 14);
        }
        else
        {
            UILackOfCash uiLackOfCash = SingletoneObject<UIManager>.Instance.Show<UILackOfCash>();
            // On failure the cash popup gets whatever GetNeedCash returns for the converted ticket
            // price, and the OK callbacks here are not run.
            uiLackOfCash.SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(GameHelper.TicketToCash(nLackTicket)));
        }

        Hide();
    }
}
