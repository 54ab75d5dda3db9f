/*
 * A scroll list cell for one event. OnSetting fills it from an EventItemInfo, or shows an empty
 * state when the element is null. A tap opens the window named by the config's ui_type. The window
 * later calls CallbackAction.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class EventItemInfo : ElementInfo
{
    public EventInfo  EventInfo { get; set; }
    public System.Action<EventItem>  OnButtonClick;
}

public class EventItem : MonoBehaviour, IReuseableScrollerElement
{
    public Image imgEventIcon;
    public GameObject[] goType;

    public Image m_imgNewPoint;     // 빨간 포인트

    public EventItemInfo EventItemInfo { get; set; }
    public EventInfo EventInfo{ get { return (EventItemInfo != null) ? EventItemInfo.EventInfo : null; } }

    public void OnSetting(object obj)
    {
        // goType needs two entries: 0 is the filled cell, 1 the empty one.
        for (int i = 0; i < this.goType.Length; i++)
        {
            this.goType[i].SetActive(false);
        }

        if (obj == null)
        {
            this.goType[1].SetActive(true);
            return;
        }

        this.goType[0].SetActive(true);

        EventItemInfo = (EventItemInfo)obj;
        // The red point shows while stat converts to false, e.g. 0 before today's claim.
        m_imgNewPoint.enabled = !Convert.ToBoolean(EventInfo.stat);
        this.imgEventIcon.sprite = GameHelper.GetObjectSprite(EventInfo.CfgEvent.icon_id);
        this.imgEventIcon.SetNativeSize();
    }

    public void OnButtonClick()
    {
        if(EventInfo == null)
            return;

        // Only "five" and "eight" open a window; any other ui_type does nothing.
        if(EventInfo.CfgEvent.ui_type == "five")
        {
            SingletoneObject<UIManager>.Instance.Show<UIEventFive>().SetData(EventInfo, CallbackAction);
        }
        if(EventInfo.CfgEvent.ui_type == "eight")
        {
            SingletoneObject<UIManager>.Instance.Show<UIEventEight>().SetData(EventInfo, CallbackAction);
        }
    }

    public void OnButtonPackageShop()
    {
        SingletoneObject<UserManager>.Instance.OnButtonPackageShop();
    }

    public void CallbackAction()
    {
        int endDay = 8;
        // GetReward already incremented day, so claiming on day 7 reaches 8 and removes the event.
        if(EventInfo.day == endDay)
        {
            UserManager.USER.RemoveEventItem(EventInfo);
        }
        //각이벤트 창 닫으면 new 마크 사라짐
        else
        {
            m_imgNewPoint.enabled = !Convert.ToBoolean(EventInfo.stat);
        }
    }

}
