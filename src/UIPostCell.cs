/*
 * Fills one mailbox list row from a PostCellInfo and handles its action button. OnSetting writes
 * the title, message preview, expiry timer, button label, icon and count, and text-only posts
 * (type 0) get a shortened preview and a mail icon. OnButtonGet runs its checks in a fixed order:
 * storage space for "I" items, expiry, reading for text-only posts through UIPostMsgPopup, and egg
 * capacity for "EG". It then hands the claim to the owning list through m_UIPost.GetPost, with
 * this row's index and the button position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPostCell : MonoBehaviour, IReuseableScrollerElement
{
    public Image ItemIcon;
    public Text txtItemCount;
    public Text txtPostTitle;
    public Text txtPostMsg;
    public Text txtBtn;
    public Text txtGetTime;
    public Transform BtnGet;


    /// <summary>
    /// OnSetting sets this and OnButtonGet reads it, so OnSetting must run first.
    /// </summary>
    private PostCellInfo m_Info = null;
    
    public void OnSetting(object obj)
    {
        m_Info = (PostCellInfo)obj;
        txtBtn.text = m_Info.postInfo.itemType.Equals("G") ? Localize.GetValue("BTN_OPEN", false) : Localize.GetValue("TXT_GET", false);

        string postMsg;
        // Turns literal backslash-n sequences into real line breaks and stores the result back on
        // postInfo, so UIPostMsgPopup later shows the converted text as well.
        string item = m_Info.postInfo.msg.Replace("\\n", "\n");
        m_Info.postInfo.msg = item;
        postMsg = item;

        if (m_Info.postInfo.type == 0)
        {
            int enterCount = 0;
            int msgCharCount = 0;
            string newMsg = string.Empty;
            // Copies characters up to, but not including, the second line break. For "A\nB\nC" the
            // loop stops at the second '\n' with newMsg "A\nB" and enterCount 2, which gives
            // "A\nB.....".
            for (int i = 0; i < postMsg.Length; i++)
            {
                char data = postMsg[i];
                if (data.Equals('\n'))
                {
                    enterCount++;

                    if (enterCount >= 2)
                    {
                        break;
                    }
                    newMsg += postMsg[i];
                }
                else
                {
                    newMsg += postMsg[i];
                }

                msgCharCount++;
            }

            // When the loop runs without a break, msgCharCount equals the message length. A
            // message of 112 or more characters with at most one break therefore also gets the
            // ellipsis, appended after its full text.
            if (enterCount >= 2 || msgCharCount >= 112)
            {
                postMsg = string.Format("{0}{1}", newMsg, ".....");
            }
        }

        txtPostTitle.text = m_Info.postInfo.title;
        txtPostMsg.text = postMsg;
        txtGetTime.color = CommonHelper.NumberToColor(EColorTable.Color103);
        GameHelper.GetTimerText(ref txtGetTime, m_Info.postInfo.et);

        // Text-only posts replace the label set at the top with BTN_READ and return before the
        // item switch.
        if (m_Info.postInfo.type == 0)
        {
            txtBtn.text = Localize.GetValue("BTN_READ", false);
            ItemIcon.sprite = GameHelper.GetAtlasSprite("Depth2/Post", "icon_txt_mail");
            txtItemCount.text = string.Empty;

            return;
        }

        // Several item types below clear this again and show only the icon.
        txtItemCount.text = CommonHelper.GetThousandCommaText(m_Info.postInfo.itemCnt);

        // An itemType not listed here leaves ItemIcon.sprite as it was.
        switch (m_Info.postInfo.itemType)
        {
            case "A":
                ItemIcon.sprite = GameHelper.GetItemSprite(904);
                txtItemCount.text = string.Empty;
                break;

            case "D":
                ItemIcon.sprite = GameHelper.GetAtlasSprite("Depth2/Post", "icon_egg_mail");
                txtItemCount.text = string.Empty;
                break;

            case "B":
                ItemIcon.sprite = GameHelper.GetBuildingThumbnailSprite(CfgBuild.Get(m_Info.postInfo.itemNo));
                break;

            case "EG":
                CfgEgg cfgEgg = CfgEgg.Get(m_Info.postInfo.itemNo);
                ItemIcon.sprite = GameHelper.getEggIcon(cfgEgg.egg_rarity);
                txtItemCount.text = string.Empty;
                break;

            case "G":
                ItemIcon.sprite = GameHelper.GetItemSprite(m_Info.postInfo.itemNo);
                txtItemCount.text = string.Empty;
                break;

            case "M":
            case "I":
            case "P":
                ItemIcon.sprite = GameHelper.GetItemSprite(m_Info.postInfo.itemNo);
                break;

            case "S":
                ItemIcon.sprite = GameHelper.GetSpiritIcon(m_Info.postInfo.itemNo);
                break;
            case "NONE":
                ItemIcon.sprite = GameHelper.GetAtlasSprite("Depth2/Post", "icon_txt_mail");
                break;
        }
    }

    public void OnButtonGet()
    {
        if (m_Info.postInfo.itemType.Equals("I") && SingletoneObject<UserManager>.Instance.isStorageFull())
        {
            SingletoneObject<UIManager>.Instance.Show<UIPostStorageFull>(null, null);
            return;
        }
        
        // A null difference skips the expiry check, and the claim goes on.
        long? nullable = CommonHelper.GetDiffSecondDateTime(DateTime.UtcNow, m_Info.postInfo.et);

        // Zero or fewer seconds left counts as expired, and confirming the alert removes this row
        // from the list.
        if (nullable.HasValue && !(nullable.GetValueOrDefault() > 0L))
        {
            UIAlert.Show("TXT_ALARM", "MSG_MAIL_TIMEOVER", "BTN_OK", new UIEventDelegate(() =>
            {
                m_Info.m_UIPost.RemoveCell(m_Info.index);
            }), false, false);
             return;
        }


        if (m_Info.postInfo.type == 0)
        {
            UIPostMsgPopup uipostMsg = SingletoneObject<UIManager>.Instance.Show<UIPostMsgPopup>(null, null);
            // A text-only post is claimed only through the popup's delete button, which runs this
            // callback before hiding.
            uipostMsg.SetInfo(m_Info.postInfo, () => {
                m_Info.m_UIPost.GetPost(m_Info.index, m_Info.postInfo, BtnGet.position);
            });
            return;
        }

        if (m_Info.postInfo.itemType.Equals("EG") && CheckFullEgg())
        {
            SingletoneObject<UIManager>.Instance.Show<UIFullEggPopup>(null, null);
            return;
        }

        m_Info.m_UIPost.GetPost(m_Info.index, m_Info.postInfo, BtnGet.position);
    }

    /// <summary>
    /// Counts eggs whose et is negative, and seven or more blocks claiming another egg. For
    /// example, eggs with et values -1, -1 and 5 count 2, so the check passes.
    /// </summary>
    bool CheckFullEgg()
    {
        List<EggInfo> eggs = UserManager.USER.eggs;
        int count = 0;

        for (int i = 0; i < eggs.Count; i++)
        {
            if (eggs[i].et >= 0)
                continue;

            count++;
        }

        return count >= 7;
    }
}
