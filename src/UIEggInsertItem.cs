/*
 * Shows a popup above an egg deal target comparing how many of one item the player owns with how
 * many are needed, and lets them insert the item, pay cash for a shortfall, give it as help in a
 * friend's village, or request help. SetInfo must run first: it loads the item, caches the counts
 * and indices, positions the popup and colours the count text. ClickInsert and ClickHelp then act
 * on those cached values. Inserts go through InsertItem, which picks a path, and SetInsert, which
 * deducts items, grants exp and sends the server operation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[UI(Type = typeof(UIEggInsertItem) , UniqueID = "UIEggInsertItem", PrefabPath = "Depth2/UIEggDeal/UIEggInsertItem", CanvasType = EUICanvasType.MIDDLE, UseDim = false, OverlapType = EUIOverlapType.UNIQUE_UPDATE, ParentType = new Type[] { typeof(UIEggDeal)})]
public class UIEggInsertItem : UIBehaviour
{
    public UIItem uiItem;
    public Text txtItemCount;
    public GameObject Doit;
    public UIButton BtnInsert;
    public Text txtBtnInsert;

    [Header("help")]
    public UIButton BtnHelp;
    public Image BG;
    public GameObject goFriendIcon;
    public Text txtHelp;

    // Index 0 is the normal background and index 1 the one used after help was requested; both are
    // loaded once, on the first SetInfo.
    Sprite[] BGSprite;
    // 1 means help has been requested for this slot, 0 means it has not.
    int isHelp;


    Transform TargetParent;
    Vector3 AddPosY;
    // Owned minus needed, so a negative value is the shortfall; owning 3 of 5 gives -2.
    int NeedItemCount;
    EInsertItemUI UITarget;
    // Set by SetInsert and cleared only by SetInfo, so ClickInsert ignores further clicks until
    // the popup is set up again.
    bool checkTouch = false;
    int ItemNo = 0;
    int ItemNeedCount;
    int SlotIndex;
    int BoxIndex;
    int TargetIndex;
    CfgProduct cfgProduct;
    UnityAction  m_UnityAction;

    protected override void OnDisable()
    {
        base.OnDisable();
        Hide();
    }

    protected override void Start()
    {
        base.Start();

        // SetInfo repeats this check because it may run before Start.
        if (null == uiItem)
        {
            uiItem = UIItem.Create(this.gameObject);
            uiItem.SetItemSize(Vector2.one * 80);
        }
    }

    public void SetInfo(EInsertItemUI type, Transform parent, Vector3 addPosY, int iNo, int iCnt,int mNo, int bNo,int Slot ,UnityAction action = null, UIEventDelegate HideCallBack = null , int _isHelp = 0)
    {
        if (null == uiItem)
        {
            uiItem = UIItem.Create(this.gameObject);
            uiItem.SetItemSize(Vector2.one * 80);
        }

        uiItem.SetItem(iNo);
        uiItem.showDesTime = true;
        uiItem.showDesRemainCount = true;


        if (uiItem.cfgProduct != null)
        {
            uiItem.showDesContent = uiItem.cfgProduct.LocalizeDes;
        }


        if(BGSprite == null)
        {
            BGSprite = new Sprite[2];
            BGSprite[0] = GameHelper.GetAtlasSprite("Depth2/EggDeal", "scale_dralist_popbase");
            BGSprite[1] = GameHelper.GetAtlasSprite("Depth2/EggDeal", "scale_dralist_popbase2");
        }

        isHelp = _isHelp;
        CheckHelp();

        checkTouch = false;
        m_UnityAction = null;
        m_UnityAction = action;

        // The callback is added with += rather than assigned, so handlers from earlier SetInfo
        // calls stay subscribed.
        m_OnButtonCloseEvent += HideCallBack;

        UIHelper.SetActive(this, true);

        UITarget = type;
        TargetParent = parent;
        AddPosY = addPosY;

        // Offset is added in world space to the parent's position.
        transform.position = TargetParent.position + AddPosY;

        ItemNo = iNo;
        ItemNeedCount = iCnt;

        TargetIndex = mNo;
        BoxIndex = bNo;
        SlotIndex = Slot;

        cfgProduct = CfgProduct.Get(ItemNo);

        int HaveCount = SingletoneObject<UserManager>.Instance.GetItemCount(ItemNo);
        int NeedCount = ItemNeedCount;

        NeedItemCount = HaveCount - NeedCount;

        Doit.SetActive(false);

        // A shortfall is drawn in red.
        if (NeedItemCount < 0)
        {
            txtItemCount.text = string.Format("<color=#CE0606>{0}</color>/{1}", HaveCount, NeedCount);
        }
        else
        {
            txtItemCount.text = string.Format("{0}/{1}", HaveCount, NeedCount);
        }

        GiveHelpCheck();
    }

    void GiveHelpCheck()
    {
        // In a friend's village the insert button works only when the player holds enough; at home
        // it is always enabled.
        if (UserManager.IsVisitingFriendVillage)
        {
            bool b = (SingletoneObject<UserManager>.Instance.GetItemCount(ItemNo) >= ItemNeedCount);
            BtnInsert.interactable = b;
            UIHelper.SetOutlineColor(txtBtnInsert, b ? EColorTable.Color106 : EColorTable.Color110);
        }
        else
        {
            BtnInsert.interactable = true;
            UIHelper.SetOutlineColor(txtBtnInsert, EColorTable.Color106);
        }
    }

    void CheckHelp()
    {
        // The help button is enabled only when this slot has no request and the egg deal screen
        // reports EggDealNowHelp as false.
        bool isHelped = SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().EggDealNowHelp;
        BG.sprite = isHelp==1 ? BGSprite[1] : BGSprite[0];
        goFriendIcon.SetActive(isHelp==1);
        UIHelper.SetOutlineColor(txtHelp, isHelp == 0 && !isHelped ? EColorTable.Color109 : EColorTable.Color110);
        BtnHelp.interactable = (isHelp == 0 && !isHelped);
    }
    
    void SetInsert(EInsertType type)
    {
        checkTouch = true;

        // Only the EggDeal target is handled; any other value just sets checkTouch.
        switch (UITarget)
        {
            case EInsertItemUI.EggDeal:
            {
                // Runs for all three insert types, so items are removed and exp granted before the
                // server call, even for cash and help.
                itemInsert();

                switch (type)
                {
                    case EInsertType.Item:
                    {
                        Operation.InsertTradeNeedItem(TargetIndex, BoxIndex, 0);
                        break;
                    }
                    case EInsertType.Cash:
                    {
                        var cfgProduct = CfgProduct.Get(ItemNo);
                        // Cash price times the missing count; a price of 10 and NeedItemCount of
                        // -2 gives 20.
                        var NeedCash = cfgProduct.cash_price * (NeedItemCount * -1);

                        Operation.InsertTradeNeedItem(TargetIndex, BoxIndex, NeedCash);
                        break;
                    }
                    case EInsertType.Help:
                        Operation.SocialGiveHelp(UserManager.OTHER_USER.uNo, (int)EHelpType.EggDeal, TargetIndex, BoxIndex);
                        break;
                }
            }
                break;
        }
    }


    public void itemInsert()
    {
        if (m_UnityAction != null)
        {
            m_UnityAction.Invoke();
        }

        // Removes the full needed count, not just what is owned.
        SingletoneObject<UserManager>.Instance.RemoveItem(ItemNo, ItemNeedCount, true);

        // Exp per item times the needed count, rounded up by Mathf.CeilToInt.
        var exp = cfgProduct.exp * ItemNeedCount;
        SingletoneObject<UserManager>.Instance.IncreaseExp(Mathf.CeilToInt(exp), transform.position);
    }

    public void ClickInsert()
    {
        if(ItemNo == -1 || checkTouch == true)
        {
            return;
        }
        
        // A slot with a help request is checked on the server instead of being inserted directly.
        if(isHelp == 1)
        {
            Operation.CheckEggDealHelpItem(TargetIndex, BoxIndex);
        }
        else
        {
            InsertItem();
        }
    }


    public void InsertItem(bool isHelpComplete = false)
    {
        // Shows a toast and refreshes the egg deal screen without inserting anything.
        if (isHelpComplete)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_HELP_MSG_1");
            SingletoneObject<UIManager>.Instance.GetUI<UIEggDeal>().RefreshEggDeal();
        }
        else if(NeedItemCount < 0)
        {
            // Opens the lack-of-item dialog with the missing count; confirming it pays cash
            // through SetInsert using the fields cached here.
            UILackOfItem.Show(new Dictionary<int, int>{{ItemNo,Mathf.Abs(NeedItemCount)}}, new UIEventDelegate(() =>
            {
                SetInsert(EInsertType.Cash);
            }));
        }
        else
        {
            // In a friend's village the player's own items go to the friend's slot as help.
            SetInsert(UserManager.IsVisitingFriendVillage ? EInsertType.Help : EInsertType.Item);
        }
            

        // Runs on every path, so the cash callback fires after the popup is already hidden.
        Hide();
    }

    public void ClickHelp()
    {
        // Sends the request with this slot's bNo, then marks the slot as helped in the cached
        // merchant info and redraws the help state.
        Operation.SocialHelpRequest((int)EHelpType.EggDeal, TargetIndex ,SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo().need[SlotIndex].bNo);
        isHelp = 1;
        SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo().need[SlotIndex].is_help = 1;
        CheckHelp();
    }
}
