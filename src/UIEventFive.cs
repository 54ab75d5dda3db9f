/*
 * Window for the five-day event calendar. It reads the event's day configs once, then on each
 * SetData hides the slots, sets the localized texts, passes each slot its config with the current
 * day and status, and reveals them. GetReward, called from a slot tap, flashes white, closes when
 * the flash ends, sets stat to 1, advances the day, reports it and runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

[UIAttribute(
    Type = typeof(UIEventFive), 
    UniqueID = "UIEventFive",
    PrefabPath = "Depth2/UIEvent/UIEventFive/UIEventFive",
    IsMovable = true)]
public class UIEventFive : UIBehaviour
{
    public Text txtTitle;
    public Text txtEventLabel;
    public Text txtExplanationChat;
    public Image imgEventLabel;

    public uTweenAlpha WhiteEff;

    public EventInfo m_EventInfo;
    public List<EventFiveItem> ListItem;
    
    private List<CfgEventCross> m_CfgEventCrossList;

    private UnityEngine.Events.UnityAction m_UnityAction;

    public void SetData(EventInfo _EventInfo, UnityEngine.Events.UnityAction unityAction = null)
    {
        m_EventInfo = _EventInfo;

        if(m_EventInfo == null)
        {
            return;
        }

        m_UnityAction = unityAction;
        
        // Later SetData calls reuse the first event's day list; ListItem must cover its count.
        if(m_CfgEventCrossList == null)
            m_CfgEventCrossList = m_EventInfo.CfgEvent.ListEventCross;

        HideAllItemList();

        SetItemListData();

        SetEventCrossItem();

        ShowAllItemList();
    }

    public void GetReward()
    {
        WhiteEff.GetComponent<Image>().color = Color.white;
        UIHelper.SetActive(WhiteEff, true);
        WhiteEff.AddFinishedEvent(() =>
            {
                WhiteEff.ClearFinishedEvent();

                UIHelper.SetActive(WhiteEff, false);

                Hide();
            });

        // stat 1 makes SetInfo and EventItem treat today as claimed.
        m_EventInfo.stat = 1;

        int _iEventNo = m_EventInfo.eNo;
        // The new day is sent, e.g. day 4 becomes 5 and EventComplete gets 5.
        int _iEventDay = ++m_EventInfo.day;

        Operation.EventComplete(_iEventNo, _iEventDay);

        if(m_UnityAction != null)
            m_UnityAction();
    }

    void SetItemListData()
    {
        txtTitle.text = Localize.GetValue(m_EventInfo.CfgEvent.text_id_title);
        txtEventLabel.text = Localize.GetValue(m_EventInfo.CfgEvent.text_id_label);
        txtExplanationChat.text = Localize.GetValue(m_EventInfo.CfgEvent.text_id_explain);
    }

    void SetEventCrossItem()
    {
        for(int i = 0; i < m_CfgEventCrossList.Count; ++i)
        {
            ListItem[i].SetInfo(m_CfgEventCrossList[i], m_EventInfo.day, m_EventInfo.stat);
        }
    }

    void ShowAllItemList()
    {
        for(int i = 0; i < m_CfgEventCrossList.Count; ++i)
        {
            UIHelper.SetActive(ListItem[i], true);
        }
    }

    void HideAllItemList()
    {
        for(int i = 0; i < m_CfgEventCrossList.Count; ++i)
        {
            UIHelper.SetActive(ListItem[i], false);
        }
    }
}
