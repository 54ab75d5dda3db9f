/*
 * Popup for a shortage of cash. SetCash shows the shortfall and chains an optional OK callback,
 * and pressing OK runs those callbacks, opens the shop with argument 4 and then hides this popup.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[UI(Type = typeof(UILackOfCash), UniqueID = "UILackOfCash", PrefabPath = "Depth3/UILackOfCash")]
public class UILackOfCash : UIBehaviour
{
    BuildingInfo           buildingInfo;
    public Text            txtCount;
    public Text            txtPrice;

    public void SetCash ( int Count = 0, UIEventDelegate OnButtonEvent = null )
    {
        if ( null != OnButtonEvent)
        {
            m_OnButtonOKEvent += OnButtonEvent;
        }

        // A count of zero or less hides the count text, but its text is still set to that number.
        UIHelper.SetActive(txtCount, Count > 0);
        txtCount.text = Count.ToString();
    }

    public override void OnButtonOK()
    {
        base.OnButtonOK();
        SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(4);
        Hide();
    }
}
