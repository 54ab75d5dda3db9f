/*
 * Runs a movable delivery-order panel for one map building. It lists the user's orders in a row of
 * slots plus one advertisement slot. It shows the selected order's reward, required items and
 * attached dragon. It lets the player attach or detach a dragon, cancel the order, start it, or
 * pay to refresh a cancelled order early. SetData opens the panel and UpdateUI redraws it; both go
 * through SetDeliveryItems and SetInfomation, and every handler reads the shared nSelectIndex
 * through SelectDeliveryItem and reuses the cached uiDragon. Starting an order removes the
 * required items and hands SendDelivery to Hide; SendDelivery grants the reward, sets timers and
 * launches the map dragon's flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIDelivery), UniqueID = "UIDelivery", PrefabPath = "Depth2/UIDelivery/UIDelivery", IsObjectUI = true, IsMovable = true)]
public class UIDelivery : UIObjectBehaviour {

    /// <summary>
    /// Atlas for the rank icons in SetInformationHead; the sprite name is icon_deliverymemo_class
    /// followed by the order's rCoinRank.
    /// </summary>
    private const string ATLAS = "UI/Depth2/Delivery";

    /// <summary>
    /// Index into both DeliveryItems and UserManager.USER.Deliverys for the order on display. It is
    /// left unchanged while the advertisement slot is shown, because OnButtonDeliveryItem(-1)
    /// returns without touching it.
    /// </summary>
    private int nSelectIndex = 0;

    [Header("[Delivery Items]")]
    public UIDeliveryItem[] DeliveryItems;

    /// <summary>
    /// Separate from DeliveryItems and shown only from user level 5. OnButtonDeliveryItem treats
    /// index -1 as this slot.
    /// </summary>
    public UIDeliveryItem DeliveryItem_AD;

    [Header("[Infomation]")]
    public Text txtName;
    public Text txtBody;
    public Image imgBodyBuilding;
    public Image imgRank;

    [Header("[Reward]")]
    public GameObject goReward;
    public GameObject goLevelBonus;
    public Text txtRewardCash;
    public Text txtRewardCoin;
    public Text txtRewardExp;
    public Text txtRewardTicket;

    [Header("[Cancel]")]
    public Text txtRefreshTime;
    public Text txtRefreshCash;

    [Header("[Need Items]")]
    public UIDeliveryNeedItem[] NeedItems;

    [Header("AD Infomation")]
    public GameObject goInfomationADView;
    public GameObject goNeedItemGrid;
    public GameObject goAD;
    public Text txtADMsg;
    public UIButton BtnShowAD;
    public Text BtnShowADOutLine;

    [Header("[Button]")]
    public GameObject goButtons;
    public UIButton btnDelete;
    public UIButton btnStart;
    public Text txtStart;

    public GameObject goRegistDragon;
    public RectTransform rtAttachPoint;

    /// <summary>
    /// Dragon view under rtAttachPoint. It is found among existing children or created on first
    /// use, then reused for every order. UnregistDragon's parameter of the same name shadows this
    /// field.
    /// </summary>
    private UIDragon uiDragon;

    /// <summary>
    /// Picker list of dragons. SetData hooks its touch event to RegistDragon, and SetInfomation
    /// switches it on or off per order state.
    /// </summary>
    public UIDragonPlacement DragonPlacement;

    // Properties
    public UIDeliveryItem SelectDeliveryItem
    {
        get
        {
            // No bounds check here. nSelectIndex is set only by SetDeliveryItems and
            // OnButtonDeliveryItem.
            return DeliveryItems[nSelectIndex];
        }
    }

    // Methods
    private bool CheckSelectDeliveryInfo()
    {
        if (null == SelectDeliveryItem)
        {
            return false;
        }

        if (SelectDeliveryItem.deliveryInfo == null)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Per-frame refresh of a cancelled order's countdown and refresh price. It is skipped when no
    /// order is bound or the order's et is 0. The remaining time goes through a three-part clock
    /// pattern, and the price comes from CashPerSecond on the same remaining time.
    /// </summary>
    void Update()
    {
        if (!CheckSelectDeliveryInfo())
        {
            return;
        }

        if (SelectDeliveryItem.deliveryInfo.et == 0)
        {
            return;
        }

        if (SelectDeliveryItem.deliveryInfo.IsCancel)
        {
            txtRefreshTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", SelectDeliveryItem.deliveryInfo.RemainTime);
            txtRefreshCash.text = CommonHelper.GetThousandCommaText(GameHelper.CashPerSecond(SelectDeliveryItem.deliveryInfo.RemainTime));
        }
    }

    /// <summary>
    /// Opening path. After base setup the map camera moves to the building and the picker is
    /// prepared with its touch routed to RegistDragon. A full search (bSearch true) then picks the
    /// order, and only after that does SetInfomation draw it, since drawing reads the selection.
    /// </summary>
    public override void SetData(MapBuilding mapBuilding)
    {
        base.SetData(mapBuilding);
        
        SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(mapBuilding);

        DragonPlacement.SetData(false);
        DragonPlacement.SetTouchEvent(RegistDragon);
        
        SetDeliveryItems(true);

		SetInfomation();
    }

	/// <summary>
	/// Redraws slots and details without a search, so the player's current selection survives.
	/// Nothing is redrawn when no building is bound.
	/// </summary>
	public override void UpdateUI(object param = null)
	{
		base.UpdateUI(param);

		if (null != MapBuilding)
		{
			SetDeliveryItems(false);
			SetInfomation();
		}
	}

    /// <summary>
    /// Only tutorial 10010 is handled. Step 12 unlocks the first dragon in the picker's scroller
    /// and ends the step. Step 15 unlocks the start button and leaves the step for the button press
    /// to finish.
    /// </summary>
    public override void TutorialSequenceUpdate()
    {
        base.TutorialSequenceUpdate();

        switch (TutorialManager.TutorialNo)
        {
            case 10010:

                switch (TutorialManager.TutorialSequence)
                {
                    case 12:
                        {
                            var uiDragon = this.DragonPlacement.m_ReuseableScroller.GetObject<UIDragon>(0);
                            uiDragon.GetComponent<UIButton>().TutorialUnlock();

                            SingletoneObject<TutorialManager>.Instance.EndSequence();
                        }
                        break;

                    case 15:
                        {
                            this.btnStart.TutorialUnlock();
                        }
                        break;
                }

                break;
        }
    }

    /// <summary>
    /// With bSearch, picks the selection first. The first order flagged IsNew wins; its flag is
    /// cleared and a sound plays. Otherwise the first order neither sent nor cancelled becomes the
    /// fallback, replaced by the first open order whose required items are all in stock. Example:
    /// [sent, open but short, open and stocked] selects 2; if slot 2 were also short it selects 1.
    /// If no order qualifies, nSelectIndex keeps its old value. Without bSearch the selection is
    /// kept and only the slots are refilled.
    /// </summary>
    public void SetDeliveryItems(bool bSearch = true)
    {
        List<DeliveryInfo> deliveryInfos = UserManager.USER.Deliverys;

        if (bSearch)
		{
			// Deselect the old slot before nSelectIndex can change, so only one slot is
			// highlighted after OnSelectItem runs at the end.
			if (CheckSelectDeliveryInfo())
			{
				SelectDeliveryItem.OnSelectItem(false);
			}

            bool bNewOrderCheck = false;
            for (int n = 0; n < deliveryInfos.Count; ++n)
            {
                if (deliveryInfos[n].IsNew == true)
                {
                    bNewOrderCheck = true;
                    nSelectIndex = n;
                    // Clearing IsNew on the shared user list means the forced selection and sound
                    // happen once per new order.
                    UserManager.USER.Deliverys[n].IsNew = false;
                    SoundManager.Play(ESoundEffect.DELIVERY_NEW_ORDER);
                    break;
                }
            }

            if (!bNewOrderCheck)
            {
                bool bFirstCheck = false;
				for (int n = 0; n < deliveryInfos.Count; ++n)
				{
					if (deliveryInfos[n].IsSended == false && deliveryInfos[n].IsCancel == false)
					{
                        if (!bFirstCheck)
                        {
                            bFirstCheck = true;
                            nSelectIndex = n;
                        }

						// The loop stops at the first item still short. needItemCnt then holds
						// that shortage, or the last item's surplus if all are covered. Example:
						// need 3, own 5 gives -2 and the loop continues; need 4, own 1 gives 3 and
						// it breaks. With no required items the count stays 0, so such an order
						// counts as ready.
						int needItemCnt = 0;
						for (int i = 0; i < deliveryInfos[n].nItem.Count; ++i)
						{
							ItemInfo itemInfo = deliveryInfos[n].nItem[i];
                            needItemCnt = itemInfo.cnt - SingletoneObject<UserManager>.Instance.GetItemCount(itemInfo.no);
							if (needItemCnt > 0)
							{
								break;
							}
						}

						if (needItemCnt <= 0)
						{
							nSelectIndex = n;
							break;
						}
					}
				}
			}
		}

        // Each visible slot gets its order and the dragon registered at this building for that
        // slot index. Slots at or past the order count are hidden and skipped.
        for (int n = 0; n < DeliveryItems.Length; ++n)
        {
            UIHelper.SetActive(DeliveryItems[n], n < deliveryInfos.Count);

            if (n >= deliveryInfos.Count)
            {
                continue;
            }

            var dragonInfo = SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, n);
            DeliveryItems[n].SetData(n, deliveryInfos[n], dragonInfo);
        }

        // Highlight only after a search, because only the search path removed the previous
        // highlight.
        if (bSearch && CheckSelectDeliveryInfo())
        {
            SelectDeliveryItem.OnSelectItem();
        }

        SetAdItem();
    }

    /// <summary>
    /// The advertisement slot is hidden below user level 5. Otherwise it is shown and filled from
    /// the user's m_DeliveryAdInfo.
    /// </summary>
    public void SetAdItem()
    {
        if (UserManager.USER.lv < 5)
        {
            UIHelper.SetActive(DeliveryItem_AD, false);
            return;
        }

        UIHelper.SetActive(DeliveryItem_AD, true);

        if (!UserManager.USER.isDoAd)
        {

        }
        if (!SingletoneObject<ADMobManager>.Instance.DoShowRewardAd())
        {

        }
        DeliveryItem_AD.SetADData(UserManager.USER.m_DeliveryAdInfo);
    }

    /// <summary>
    /// First resets the panel to the order view, hiding the ad widgets that
    /// OnButtonDeliveryItem(-1) shows and restoring the rank, need grid, body and buttons. It then
    /// draws the head and body and sets the name, buttons and dragon area by order state. A
    /// cancelled order shows the waiting text and refresh price and hides the buttons and picker.
    /// An open or sent order shows its target building's name and the dragon layout.
    /// </summary>
    public void SetInfomation()
    {
		UIHelper.SetActive(BtnShowAD, false);
        goAD.SetActive(false);
        goInfomationADView.SetActive(false);

        goRegistDragon.SetActive(true);

        UIHelper.SetActive(imgRank, true);

        goNeedItemGrid.SetActive(true);
        UIHelper.SetActive(txtBody, true);

		UIHelper.SetActive(btnStart, true);
		UIHelper.SetActive(btnDelete, true);
        
        SetInformationHead();
        SetInformationBody();

        if ( SelectDeliveryItem.deliveryInfo.IsCancel )
        {
            // Text Setting
            txtName.text = Localize.GetValue("TXT_DELIVERY_WAIT_NEXTORDER");
            
            txtRefreshCash.text = CommonHelper.GetThousandCommaText(GameHelper.CashPerSecond(SelectDeliveryItem.deliveryInfo.RemainTime));

            UIHelper.SetActive(txtRefreshCash.transform.parent, true);

            UIHelper.SetActive(imgRank, false);

            // Button Hide
            goButtons.SetActive(false);

            DragonPlacement.enabled = false;
        }
        else
        {
            // The order's own target building, looked up by deliveryInfo.bIdx, which can differ
            // from this panel's building. If it is not found, txtName keeps its previous text.
            BuildingInfo buildingInfo = SingletoneObject<BuildingController>.Instance.GetBuildingInfo(SelectDeliveryItem.deliveryInfo.bIdx);
            if (buildingInfo != null)
            {
                txtName.text = CfgBuild.Get(buildingInfo.bNo).LocalizeName;
            }

			UIHelper.SetActive(txtRefreshCash.transform.parent, false);

			goButtons.SetActive(true);

            // The dragon registered at this building for the selected slot picks the layout. With
            // none, the picker is shown, start is hidden, delete is usable and any cached view is
            // hidden. With one, its view is bound at the attach point and start is shown.
            var info = SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, nSelectIndex);

            if (info == null)
            {
                goRegistDragon.SetActive(true);
                UIHelper.SetActive(btnStart, false);
                btnDelete.interactable = true;

                if (null != uiDragon)
                {
                    UIHelper.SetActive(uiDragon, false);
                }

                DragonPlacement.enabled = true;
            }
            else
            {
                goRegistDragon.SetActive(false);
                UIHelper.SetActive(btnStart, true);
                
                UIDragonInfo dragonInfo = new UIDragonInfo(info);
                dragonInfo.OnButtonClick = UnregistDragon;

                // Looks for an existing UIDragon under the attach point, including inactive ones,
                // and creates one only when none exists, so repeated redraws do not stack views.
                if (null == uiDragon)
                {
                    uiDragon = rtAttachPoint.GetComponentInChildren<UIDragon>(true);
                    if (null == uiDragon)
                    {
                        uiDragon = UIDragon.Create(rtAttachPoint.gameObject);
                    }
                }

                uiDragon.OnSetting(dragonInfo);
                uiDragon.SetAttachMode(true);

                // A sent order locks the panel: the picker and start button are disabled, delete
                // is not interactable, and the start label shows the in-progress text.
                if (SelectDeliveryItem.deliveryInfo.IsSended)
                {
                    txtStart.text = Localize.GetValue("TXT_DELIVERY_ING");
                    
                    DragonPlacement.enabled = false;
                    btnStart.enabled = false;
                    btnDelete.interactable = false;
                }
                else
                {
                    txtStart.text = Localize.GetValue("TXT_DELIVERY_START");

                    DragonPlacement.enabled = true;
                    btnStart.enabled = true;
                    btnDelete.interactable = true;
                }
            }
        }

    }

    /// <summary>
    /// Reward header. A cancelled order hides the rank and reward and shows the countdown.
    /// Otherwise exactly one reward kind shows, in priority cash, then ticket, then coin with exp.
    /// Only the coin case shows the rank icon.
    /// </summary>
    private void SetInformationHead()
    {
        if (!CheckSelectDeliveryInfo())
        {
            return;
        }

        if(SelectDeliveryItem.deliveryInfo.IsCancel)
        {
            UIHelper.SetActive(imgRank, false);

            goReward.SetActive(false);

            txtRefreshTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", SelectDeliveryItem.deliveryInfo.RemainTime);

            UIHelper.SetActive(txtRefreshTime.transform.parent, true);
        }
        else
        {
            UIHelper.SetActive(imgRank, true);

            goReward.SetActive(true);

            UIHelper.SetActive(txtRefreshTime.transform.parent, false);

            // Reward Coin/Exp
            if( SelectDeliveryItem.deliveryInfo.rCash > 0 )
            {
                UIHelper.SetActive(imgRank, false);

                txtRewardCash.text = SelectDeliveryItem.deliveryInfo.rCash.ToString();
                SetTxtRewardActive(new bool[] { true, false, false, false });

                UIHelper.UIUpdateSizeFromText(this.txtRewardCash);
            }
            else if (SelectDeliveryItem.deliveryInfo.rTicket > 0)
            {
                UIHelper.SetActive(imgRank, false);

                txtRewardTicket.text = SelectDeliveryItem.deliveryInfo.rTicket.ToString();
                SetTxtRewardActive(new bool[] { false, false, false, true });

                UIHelper.UIUpdateSizeFromText(this.txtRewardTicket);
            }
            else
            {
                // The rank icon is loaded by name from ATLAS, so rCoinRank selects the sprite; for
                // example rank 2 loads icon_deliverymemo_class2.
                imgRank.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("icon_deliverymemo_class{0}", SelectDeliveryItem.deliveryInfo.rCoinRank), null);
                UIHelper.SetActive(imgRank, true);


                // The base coin reward is scaled for an attached dragon by GetDeliveryCoin using
                // the dragon's level and its rarity's delivery_ratio. Without a dragon the base
                // rCoin is shown.
                int totalRewardCoin = SelectDeliveryItem.deliveryInfo.rCoin;
                //Calc Delivery new Reward
                if (SelectDeliveryItem.dragonInfo != null)
                {
                    var dragonRarity = CfgRarity.Get(SelectDeliveryItem.dragonInfo.Rarity);
                    totalRewardCoin = GameHelper.GetDeliveryCoin(totalRewardCoin, SelectDeliveryItem.dragonInfo.lv, dragonRarity.delivery_ratio);
                }
                txtRewardCoin.text = totalRewardCoin.ToString();
                // Ranks 1, 2 and 3 each set their own font size, colour and outline. Any other
                // rank keeps the style last applied, because this text object is reused between
                // orders.
                switch (SelectDeliveryItem.deliveryInfo.rCoinRank)
                {
                    case 1:
                        txtRewardCoin.fontSize = 30;
                        txtRewardCoin.color = Color.yellow;
                        UIHelper.SetOutlineColor(txtRewardCoin, EColorTable.Color105);
                        break;
                    case 2:
                        txtRewardCoin.fontSize = 25;
                        txtRewardCoin.color = Color.white;
                        UIHelper.SetOutlineColor(txtRewardCoin, EColorTable.Color101);
                        break;
                    case 3:
                        txtRewardCoin.fontSize = 20;
                        txtRewardCoin.color = CommonHelper.NumberToColor(EColorTable.Color10);
                        UIHelper.SetOutlineColor(txtRewardCoin, EColorTable.None);
                        break;
                }

                txtRewardExp.text = SelectDeliveryItem.deliveryInfo.rExp.ToString();

                SetTxtRewardActive(new bool[] { false, true, true, false });
            }
        }
    }

    /// <summary>
    /// Needs at least four flags, in the order cash, coin, exp, ticket. Each flag shows or hides
    /// the parent object of that reward text.
    /// </summary>
    private void SetTxtRewardActive(bool[] bActive)
    {
        UIHelper.SetActive(txtRewardCash.transform.parent, bActive[0]);
        UIHelper.SetActive(txtRewardCoin.transform.parent, bActive[1]);
        UIHelper.SetActive(txtRewardExp.transform.parent, bActive[2]);
        UIHelper.SetActive(txtRewardTicket.transform.parent, bActive[3]);
    }

    /// <summary>
    /// Body area. A cancelled order shows the not-ordered text and hides every need row. A sent
    /// order shows the target building's thumbnail and leaves the need rows as they were. An open
    /// order hides the thumbnail and fills need rows from nItem.
    /// </summary>
    private void SetInformationBody()
    {
        if (SelectDeliveryItem.deliveryInfo.IsCancel)
        {
            txtBody.text = Localize.GetValue("TXT_DELIVERY_NOTORDER");
            UIHelper.SetActive(txtBody, true);

            for( int i=0; i<NeedItems.Length; i++ )
            {
                UIHelper.SetActive(NeedItems[i], false);
            }
        }
        else
        {
            UIHelper.SetActive(txtBody, false);

            if (SelectDeliveryItem.deliveryInfo.IsSended)
            {
                BuildingInfo buildingInfo = SingletoneObject<BuildingController>.Instance.GetBuildingInfo(SelectDeliveryItem.deliveryInfo.bIdx);
                if (buildingInfo != null)
                {
                    imgBodyBuilding.sprite = GameHelper.GetBuildingThumbnailSprite(CfgBuild.Get(buildingInfo.bNo));

                    UIHelper.SetActive(imgBodyBuilding.transform.parent, true);
                }
            }
            else
            {
                UIHelper.SetActive(imgBodyBuilding.transform.parent, false);

                // Need Setting
                for (int i = 0; i < NeedItems.Length; i++)
                {
                    if (i < SelectDeliveryItem.deliveryInfo.nItem.Count)
                    {
                        UIHelper.SetActive(NeedItems[i], true);
                        NeedItems[i].SetData(SelectDeliveryItem.deliveryInfo.nItem[i].no, SelectDeliveryItem.deliveryInfo.nItem[i].cnt);
                    }
                    else
                    {
                        UIHelper.SetActive(NeedItems[i], false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when a dragon in the picker is touched. The touch is ignored when no order is bound,
    /// when the order is sent or cancelled, or while the advertisement view is open. Touching the
    /// dragon already attached does nothing. A different dragon replaces it, and the old one is
    /// unregistered first. The new one is registered, bound to the view, the slots are refreshed,
    /// the coin text is animated and the panel redrawn.
    /// </summary>
    private void RegistDragon(DragonInfo dragonInfo)
    {
        if (!CheckSelectDeliveryInfo())
        {
            return;
        }

		if (SelectDeliveryItem.deliveryInfo.IsSended || SelectDeliveryItem.deliveryInfo.IsCancel)
		{
            return;
		}

        // BtnShowAD is active only while the advertisement slot is selected:
        // OnButtonDeliveryItem(-1) turns it on and SetInfomation turns it off.
        if (UIHelper.IsActiveSelf(this.BtnShowAD))
        {
            return;
        }

        // Ends the current tutorial step on every accepted touch, before the same-dragon check
        // below.
        SingletoneObject<TutorialManager>.Instance.EndSequence();

        DragonInfo unregistDragonInfo = SingletoneObject<DragonController>.Instance.GetRegistDragon(MapBuilding.BuildingInfo.bIdx, nSelectIndex);
        if (unregistDragonInfo != null)
        {
            // The casts force a reference comparison, so only the very same DragonInfo instance
            // counts as already attached.
            if ((object)dragonInfo != (object)unregistDragonInfo)
            {
                SingletoneObject<DragonController>.Instance.UnregistDragon(unregistDragonInfo, false);
            }
            else
            {
                return;
            }
        }

        SoundManager.Play(ESoundEffect.DELIVERY_DRAGON_IN);

        SingletoneObject<DragonController>.Instance.RegistDragon(dragonInfo, MapBuilding, nSelectIndex, false);

        UIDragonInfo uiDragonInfo = new UIDragonInfo(dragonInfo);
        uiDragonInfo.OnButtonClick = UnregistDragon;
        uiDragonInfo.index = nSelectIndex;

        if (null == uiDragon)
        {
            uiDragon = rtAttachPoint.GetComponentInChildren<UIDragon>(true);
            if (null == uiDragon)
            {
                uiDragon = UIDragon.Create(rtAttachPoint.gameObject);
            }

            uiDragonInfo.OnButtonClick = UnregistDragon;
        }

        uiDragon.OnSetting(uiDragonInfo);
        uiDragon.SetAttachMode(true);

        // Rebinds the slot with the new dragon before the coin calculation below, which reads
        // SelectDeliveryItem.dragonInfo.
        SelectDeliveryItem.SetData(nSelectIndex, SelectDeliveryItem.deliveryInfo, dragonInfo);
        SetDeliveryItems(false);

        // Reward Coin Animation...
        if (SelectDeliveryItem.deliveryInfo.rCoin > 0)
        {
            var dragonRarity = CfgRarity.Get(SelectDeliveryItem.dragonInfo.Rarity);
            int newRewardCoin = GameHelper.GetDeliveryCoin(SelectDeliveryItem.deliveryInfo.rCoin, dragonInfo.lv, dragonRarity.delivery_ratio);
            StartCoroutine(UIHelper.AutoCountText(txtRewardCoin, SelectDeliveryItem.deliveryInfo.rCoin, newRewardCoin, 0.2f));
            SoundManager.Play(ESoundEffect.DELIVERY_BUFF_IN, 0.15f);
        }
        else
        {
            int currentRewardCoin = 0;
            // If the text is not a number, TryParse leaves 0, so the count starts at 0.
            int.TryParse(txtRewardCoin.text, out currentRewardCoin);
            StartCoroutine(UIHelper.AutoCountText(txtRewardCoin, currentRewardCoin, SelectDeliveryItem.deliveryInfo.rCoin, 0.2f));
            SoundManager.Play(ESoundEffect.DELIVERY_BUFF_OUT, 0.15f);
        }

        SetInfomation();

        UIHelper.SetActive(btnStart, true);
        goRegistDragon.SetActive(false);
    }

    /// <summary>
    /// Called through the dragon view's OnButtonClick. It is ignored for a sent order. It
    /// unregisters the dragon, counts the coin text back to base rCoin, rebinds the slot with no
    /// dragon, and redraws. The field uiDragon stays cached, and SetInfomation hides it.
    /// </summary>
    private void UnregistDragon(UIDragon uiDragon)
    {
        if (SelectDeliveryItem.deliveryInfo.IsSended)
        {
            return;
        }

		if (null != uiDragon)
		{
			SoundManager.Play(ESoundEffect.DELIVERY_DRAGON_OUT);

            SingletoneObject<DragonController>.Instance.UnregistDragon(uiDragon.DragonInfo, false);

			// Reward Coin Animation...
			int currentRewardCoin = 0;
			int.TryParse(txtRewardCoin.text, out currentRewardCoin);
            StartCoroutine(UIHelper.AutoCountText(txtRewardCoin, currentRewardCoin, SelectDeliveryItem.deliveryInfo.rCoin, 0.2f));
			SoundManager.Play(ESoundEffect.DELIVERY_BUFF_OUT, 0.15f);
            
			SelectDeliveryItem.SetData(nSelectIndex, SelectDeliveryItem.deliveryInfo, null);

            UIHelper.SetActive(btnStart, false);
            goRegistDragon.SetActive(true);

            SetInfomation();
        }
    }

    /// <summary>
    /// Index -1 switches to the advertisement view; other indices below DeliveryItems.Length change
    /// the selected order, and larger ones are ignored.
    /// </summary>
    public void OnButtonDeliveryItem(int index)
    {
        if (index >= DeliveryItems.Length)
        {
            return;
        }

        SoundManager.Play(ESoundEffect.DELIVERY_SELECT);

        if( index == -1 )
        {
            // The watch button is usable only when a reward ad can be shown and the user's isDoAd
            // flag is set; otherwise the cannot-watch message and a different outline colour are
            // used.
            bool bCheckAD = SingletoneObject<ADMobManager>.Instance.DoShowRewardAd() && UserManager.USER.isDoAd;

            txtName.text = Localize.GetValue("TXT_AD_DELIVERY_TITLE");

            goReward.SetActive(true);
            UIHelper.SetActive(txtRefreshTime.transform.parent, false);

            goButtons.SetActive(true);
            UIHelper.SetActive(BtnShowAD, true);
            goAD.SetActive(true);
            goInfomationADView.SetActive(true);
            goRegistDragon.SetActive(false);

            goNeedItemGrid.SetActive(false);

            SetTxtRewardActive(new bool[] { false, false, false, false });
            UIHelper.SetActive(txtRefreshCash.transform.parent, false);

            if ( bCheckAD )
            {
                txtADMsg.text = Localize.GetValue("MSG_AD_DELIVERY");
                UIHelper.SetOutlineColor(BtnShowADOutLine, EColorTable.Color106);
                BtnShowAD.interactable = true;
            }
            else
            {
                txtADMsg.text = Localize.GetValue("MSG_AD_DELIVERY_CANNOT");
                UIHelper.SetOutlineColor(BtnShowADOutLine, EColorTable.Color110);
                BtnShowAD.interactable = false;
            }

            UIHelper.SetActive(imgRank, false);

            UIHelper.SetActive(txtBody, false);

			UIHelper.SetActive(btnStart, false);
			UIHelper.SetActive(btnDelete, false);

            // Only the highlight moves to the advertisement slot. nSelectIndex still points at the
            // last order, which a later SetInfomation redraws.
            SelectDeliveryItem.OnSelectItem(false);

            DeliveryItem_AD.OnSelectADItem(true);

            return;
        }
        else
        {
            DeliveryItem_AD.OnSelectADItem(false);

            // Choosing the slot already selected skips the highlight swap but still redraws.
            if (nSelectIndex != index)
            {
                DeliveryItems[index].OnSelectItem();
                SelectDeliveryItem.OnSelectItem(false);
                nSelectIndex = index;
            }

            SetInfomation();
        }
    }

    public void OnButtonWatchAD()
    {
        // The button's position is stored on UserManager before the delivery reward video is
        // requested.
        SingletoneObject<UserManager>.Instance.savetouchPos = BtnShowAD.transform.position;
        SingletoneObject<ADMobManager>.Instance.DeliveryRewardVideoAd();
    }

    /// <summary>
    /// Cancels the order locally before telling the server. The creation time crt becomes the
    /// current server time and et becomes crt plus the level's delivery_delay; with delay 600 at
    /// server time 1000, et is 1600. The dragon is unregistered only if the view shows the same
    /// instance registered for this slot. The panel is then redrawn, the slot marked deleted, and
    /// dIdx with crt sent.
    /// </summary>
    public void OnButtonDelete()
    {
        if (!CheckSelectDeliveryInfo())
        {
            return;
        }

        if (SelectDeliveryItem.deliveryInfo.IsCancel)
        {
            return;
        }

        SoundManager.Play(ESoundEffect.DELIVERY_CANCEL);

        int deleteCoolTime = CfgLv.Get(UserManager.USER.lv).delivery_delay;
        SelectDeliveryItem.deliveryInfo.crt = WebManager.ServerTime;
        SelectDeliveryItem.deliveryInfo.et = deleteCoolTime + SelectDeliveryItem.deliveryInfo.crt;

        if (uiDragon != null && uiDragon.DragonInfo != null)
        {
            if ((object)SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, nSelectIndex) == (object)uiDragon.DragonInfo)
            {
                SingletoneObject<DragonController>.Instance.UnregistDragon(uiDragon.DragonInfo, false);
            }
        }

        SetInfomation();

        SelectDeliveryItem.OnDeleteItem();

        Operation.DeliveryDelete(SelectDeliveryItem.deliveryInfo.dIdx, SelectDeliveryItem.deliveryInfo.crt);
    }

    /// <summary>
    /// Collects shortages by item number. When any exist, UILackOfItem is shown and the confirm
    /// callback does the start; otherwise the start happens at once. Both paths remove every
    /// required item at its full count, pass SendDelivery to Hide, and send the order and dragon
    /// indexes, through DeliveryStartUseCash or DeliveryStart respectively.
    /// </summary>
    public void OnButtonStart()
    {
        if (!CheckSelectDeliveryInfo())
        {
            return;
        }

        if (SelectDeliveryItem.deliveryInfo.IsCancel)
        {
            return;
        }

        Dictionary<int, int> lackItems = new Dictionary<int, int>();
        ItemInfo requireItem = null;
        for (int i = 0; i < SelectDeliveryItem.deliveryInfo.nItem.Count; ++i)
        {
            requireItem = SelectDeliveryItem.deliveryInfo.nItem[i];

            // Example: need 5, own 2 records a shortage of 3 under that item number. Add needs
            // each item number to appear once in nItem; a repeat would throw.
            int needItemCnt = requireItem.cnt - SingletoneObject<UserManager>.Instance.GetItemCount(requireItem.no);
            if (needItemCnt > 0)
            {
                lackItems.Add(requireItem.no, needItemCnt);
            }
        }

        if ( lackItems.Count > 0 )
        {
            UILackOfItem.Show(lackItems, delegate
            {
                for (int i = 0; i < SelectDeliveryItem.deliveryInfo.nItem.Count; ++i)
                {
                    requireItem = SelectDeliveryItem.deliveryInfo.nItem[i];
                    SingletoneObject<UserManager>.Instance.RemoveItem(requireItem.no, requireItem.cnt, true);
                }

                // SendDelivery is handed to Hide before the server request is sent. It reads
                // SelectDeliveryItem and uiDragon, so the selection must still hold when it runs.
                Hide(SendDelivery);

                Operation.DeliveryStartUseCash(SelectDeliveryItem.deliveryInfo.dIdx, SelectDeliveryItem.dragonInfo.dIdx);
            }, null, ELackOfItemKind.Base);
        }
        else
        {
            for (int i = 0; i < SelectDeliveryItem.deliveryInfo.nItem.Count; ++i)
            {
                requireItem = SelectDeliveryItem.deliveryInfo.nItem[i];
                SingletoneObject<UserManager>.Instance.RemoveItem(requireItem.no, requireItem.cnt, true);
            }

            Hide(SendDelivery);

            Operation.DeliveryStart(SelectDeliveryItem.deliveryInfo.dIdx, SelectDeliveryItem.dragonInfo.dIdx);
        }
    }

    /// <summary>
    /// Grants the reward in the same priority as the header: cash, else ticket, else dragon-scaled
    /// coin plus exp. A public target building gains one exp and refreshes. It then times the
    /// flight from this building to the target, sets the order's end time and the dragon's
    /// cooldown, unregisters the dragon and starts the map dragon's flight.
    /// </summary>
    public void SendDelivery()
    {
        // Needs a dragon attached to the selected slot, as does the dIdx read in OnButtonStart.
        var dragonRarity = CfgRarity.Get(SelectDeliveryItem.dragonInfo.Rarity);

        Vector3 fromPos = UIHelper.GetTouchMapPosToUIPos(); 

        //Reward Delivery
        if (SelectDeliveryItem.deliveryInfo.rCash > 0)
        {
            SingletoneObject<UserManager>.Instance.IncreaseCash(SelectDeliveryItem.deliveryInfo.rCash, transform.position);
        }
        else if (SelectDeliveryItem.deliveryInfo.rTicket > 0)
        {
            SingletoneObject<UserManager>.Instance.IncreaseTicket(SelectDeliveryItem.deliveryInfo.rTicket, transform.position);
        }
        else
        {
            int totalRewardCoin = SelectDeliveryItem.deliveryInfo.rCoin;
            totalRewardCoin = GameHelper.GetDeliveryCoin(totalRewardCoin, SelectDeliveryItem.dragonInfo.lv, dragonRarity.delivery_ratio);

            SingletoneObject<UserManager>.Instance.IncreaseCoin(totalRewardCoin, fromPos);
            SingletoneObject<UserManager>.Instance.IncreaseExp(SelectDeliveryItem.deliveryInfo.rExp, fromPos);
        }

        // Process Attachment
        MapBuilding mapBuilding = SingletoneObject<BuildingController>.Instance.GetMapBuilding(SelectDeliveryItem.deliveryInfo.bIdx);
        if (mapBuilding.CfgBuild.IsPublic)
        {
            ++mapBuilding.BuildingInfo.exp;
            mapBuilding.RefreshItem();
        }

        // Send Delivery
        fromPos = (MapBuilding.StandardTile.transform.position + SingletoneObject<MapManager>.Instance.GetTile(MapBuilding.X, MapBuilding.Y + 1).transform.position) * 0.5f;
        Vector3 toPos = mapBuilding.transform.position;
        if (mapBuilding.SizeX != mapBuilding.SizeY)
        {
            // The target point shifts by 0.41 per unit of size difference and rises by 0.41 per
            // extra tile on each axis plus 0.41. Example: a 2x1 building moves 0.41 in x and 0.82
            // in y; a 3x3 building moves 0 in x and 2.05 in y.
            toPos.x += (mapBuilding.SizeX - mapBuilding.SizeY) * 0.41f;
        }
        toPos.y += (mapBuilding.SizeX - 1) * 0.41f + (mapBuilding.SizeY - 1) * 0.41f + 0.41f;
        float distance = Vector3.Distance(fromPos, toPos);

        float delayTime = 0.7f;
        // Flight time equals the distance in world units, one unit per second. Example: distance
        // 4.3 gives et = drt + round(0.7 + 4.3) = drt + 5.
        float AnimationFlightTime = distance;
        int startTime = WebManager.ServerTime;
        SelectDeliveryItem.deliveryInfo.drt = startTime;
        SelectDeliveryItem.deliveryInfo.et = SelectDeliveryItem.deliveryInfo.drt + Mathf.RoundToInt(delayTime + AnimationFlightTime);

        var cfg = CfgLv.Get(UserManager.USER.lv);
        uiDragon.DragonInfo.cSt = startTime;
        // The dragon's cooldown runs from the start time for the level's delivery_cooltime.
        uiDragon.DragonInfo.cEt = startTime + cfg.delivery_cooltime;

        
        // The dragon is unregistered before its map dragon is fetched by dIdx and sent off.
        SingletoneObject<DragonController>.Instance.UnregistDragon(uiDragon.DragonInfo, true);
        MapDragon mapDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(uiDragon.DragonInfo.dIdx);
        mapDragon.StartDelivery(SelectDeliveryItem.deliveryInfo, MapBuilding, mapBuilding);
    }

	/// <summary>
	/// Shows a confirmation with the order's end time. On confirm it plays the new-order sound,
	/// reads remainCash from the remaining time and sends it with dIdx, and only then moves et to
	/// the current server time and sets IsImmediately.
	/// </summary>
	public void OnButtonImmediatelyRenewal()
	{
		if (!CheckSelectDeliveryInfo())
		{
			return;
		}
        
		UIImmediatelyComplete.Show(SelectDeliveryItem.deliveryInfo.et, delegate
	    {
			SoundManager.Play(ESoundEffect.DELIVERY_NEW_ORDER);

			int remainCash = GameHelper.CashPerSecond(SelectDeliveryItem.deliveryInfo.RemainTime);
			Operation.DeliveryImmediatelyRenewal(SelectDeliveryItem.deliveryInfo.dIdx, remainCash);

            SelectDeliveryItem.deliveryInfo.et = WebManager.ServerTime;
            SelectDeliveryItem.deliveryInfo.IsImmediately = true;
		});
	}
}
