/*
 * A Unity popup that lists every dragon the user owns or can still get, and shows the selected
 * dragon's details beside the list. The list can be filtered by attribute and sorted by rarity or
 * level. Tabs switch the side list between dragons, skins and deco skins, and an episode panel can
 * overlay them. UpdateUI is the hub: it rebuilds ltDragon through RefreshDragonList, refills the
 * scroller for the current nTabIndex, refreshes the notification badges and redraws the detail
 * pane through SetInfomation. Skin and deco choices are only previewed on the SkinDragonInfo copy
 * until OnButtonChange writes them to the real DragonInfo. Spirit feeding changes the data at once
 * and uses qAddingSpirit so the exp bar catches up as each fly-in effect lands.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using uTools;
using Spine.Unity;
using Spine;

[UIAttribute(Type = typeof(UIDragonManagement), UniqueID = "UIDragonManagement", PrefabPath = "Depth2/UIDragonManagement/UIDragonManagement", IsMovable = true)]
public class UIDragonManagement : UIBehaviour
{
    /// <summary>
    /// Atlas path used for every LoadSpriteInAtlas call in this popup (name plates, level frames,
    /// stands, attribute icons).
    /// </summary>
    const string ATLAS = "UI/Depth2/DragonManagement";

    /// <summary>
    /// Backing field of the currently selected list entry; UserUIDragonInfo wraps it with badge
    /// refresh logic.
    /// </summary>
    UIDragonInfo userUIDragonInfo;
    /// <summary>
    /// Filtered and sorted dragon entries in display order; nDragonIndex indexes into it and into
    /// dragonReuseScroll in parallel.
    /// </summary>
    List<UIDragonInfo> ltDragon = new List<UIDragonInfo>();

    /// <summary>
    /// Per-dragon caches keyed by dNo, filled lazily the first time a dragon's skins, decos or
    /// episodes are shown, so the config lookups and sorts run once per dragon.
    /// </summary>
    Dictionary<int, List<CfgDragonSkin>> dtDragonSkin;
    Dictionary<int, List<CfgDeco>> dtDragonDecoSkin;
    Dictionary<int, List<CfgEpisode>> dtDragonEpisode;

    /// <summary>
    /// Active side tab: 0 dragon list, 1 skins, 2 deco skins; several checks also treat values of 3
    /// or more as outside these tabs.
    /// </summary>
    int nTabIndex;
    /// <summary>
    /// Position of the selected dragon in ltDragon; reset to 0 whenever filter or sort changes
    /// because the order is rebuilt.
    /// </summary>
    int nDragonIndex;
    /// <summary>
    /// Attribute filter; values below 6 keep only dragons of that attribute, 6 shows all and also
    /// adds the attribute term to the sort key.
    /// </summary>
    int nFillterAttribute = 6;
    /// <summary>
    /// Selected sort criterion: 0 sorts by rarity, 1 by level; each criterion keeps its own
    /// direction in arrSortConditions.
    /// </summary>
    int nSortCondition;
    int[] arrSortConditions = new int[2]; // ASC : 0, DESC : 1

    protected override ESoundEffect UIShowSound { get { return ESoundEffect.BOOK_POPUP; } }

    [Header("[DragonList]")]
    public GameObject goDragonList;
    public ReuseableScroller dragonReuseScroll;
    public ScrollRect dragonScrollRect;
    public Text txtDragonCount;
    [Space(10f)]
    public Image imgFillter;
    public Text txtFillter;
    public GameObject goFillters;
    public Image[] imgFillters;
    public Text[] txtFillters;
    [Space(10f)]
    public Transform trSortIcon;
    public Text txtSortCondition;
    public GameObject goSortConditions;
    public Transform[] trSortConditions;
    public Transform[] trSortConditionIcons;
    public Text[] txtSortConditions;
    public GameObject[] goHideFillterOrSort;

    [Header("[Skin]")]
    public GameObject goSkin;
    public ReuseableScroller skinReuseScroll;
    public ScrollRect skinScrollRect;

    [Header("[DecoSkin]")]
    public GameObject goDecoSkin;
    public ReuseableScroller decoSkinReuseScroll;
    public ScrollRect decoSkinScrollRect;

    [Header("[Episode]")]
    public Sprite spriteEpisode;
    public Sprite spriteEpisodeBack;
    public Image imgEpisodeBt;
    public GameObject goEpisode;
    public GameObject goEpisodeList;
    public GameObject goNoneEpisode;
    public ReuseableScroller episodeReuseScroll;
    public ScrollRect episodeScrollRect;

    [Header("[Infomation]")]
    public Image imgDecoSkin;
    public Image imgName;
    public Text txtPrefixName;
    public Text txtName;
    public Image imgRare;
    public SkeletonGraphic spineDragon;
    public uTweenScale tweenScaleDragon;
    public Image imgDragonBG;
    public Image imgStand;
    public Image imgState;
    public Image imgLock;
    public Image imgExpProgress;
    public Text txtExp;
    public Image ImgLevel;
    public Image imgLevelInner;
    public Text txtLevel;
    public SkeletonGraphic spineLevelUp;
    public Image imgSoul;
    public Text txtSoul;
    [Space(10f)]
    public Sprite spriteNotiNew;
    public Sprite spriteNotiRed;
    public Image[] imgActiveNotis;
    public Image[] imgInactiveNotis;
    public Image imgActiveEpisodeNotis;
    [Space(10f)]
    public GameObject goArrowLeft;
    public GameObject goArrowRight;
    [Space(10f)]
    public UI.Pagination.PagedRect pagedRectBox;
    public Text txtBoxTitle;
    public Text[] txtBoxs;
    [Space(10f)]
    public UIButton btnSelect;
    public Text txtSelect;
    public UIButton btnChange;
    public Text txtChange;

    [Header("[Condition Popup]")]
    public GameObject goConditionPopup;
    public Text[] txtConditions;

    /// <summary>
    /// One pushed entry per spirit still flying toward the dragon; AddSpirit pops one and sums the
    /// rest to know how much soul is not yet shown.
    /// </summary>
    ListQueue<int> qAddingSpirit = new ListQueue<int>();

    /// <summary>
    /// Caller-supplied action from SetData, run every time the popup is disabled.
    /// </summary>
    UnityAction m_ExtraCallBack;

    /// <summary>
    /// Selected entry; the setter also refreshes the skin, deco and episode badges for the new
    /// dragon, and skips that when set to null or while visiting a friend's village.
    /// </summary>
    UIDragonInfo UserUIDragonInfo
    {
        get { return userUIDragonInfo; }
        set
        {
            userUIDragonInfo = value;
            if (value == null || UserManager.IsVisitingFriendVillage)
            {
                return;
            }

            DragonController.NotificationInfo dragonNoti = SingletoneObject<DragonController>.Instance.Notification;

            bool bNewSkin = dragonNoti.IsNewSkin(UserDragonInfo.dNo);
            UIHelper.SetActive(imgActiveNotis[1], bNewSkin);
            UIHelper.SetActive(imgInactiveNotis[1], bNewSkin);

            // Deco badge is queried without a dragon number, unlike the skin and episode badges.
            bool bNewDeco = dragonNoti.IsNewDeco(null);
            UIHelper.SetActive(imgActiveNotis[2], bNewDeco);
            UIHelper.SetActive(imgInactiveNotis[2], bNewDeco);

            // New-episode badge wins over the red reward badge; either stays hidden while the
            // episode panel is open because the panel itself is showing.
            if (dragonNoti.IsNewEpisode(UserDragonInfo.dNo))
            {
                imgActiveEpisodeNotis.sprite = spriteNotiNew;
                imgActiveEpisodeNotis.SetNativeSize();
                UIHelper.SetActive(imgActiveEpisodeNotis, !goEpisode.activeSelf);
            }
            else if (dragonNoti.IsRedEpisode(UserDragonInfo.dNo, null))
            {
                imgActiveEpisodeNotis.sprite = spriteNotiRed;
                imgActiveEpisodeNotis.SetNativeSize();
                UIHelper.SetActive(imgActiveEpisodeNotis, !goEpisode.activeSelf);
            }
            else
            {
                UIHelper.SetActive(imgActiveEpisodeNotis, false);
            }
        }
    }

    /// <summary>
    /// Shortcut to the data of the selected entry; throws if nothing is selected, so callers rely
    /// on SetDragonList having run first.
    /// </summary>
    DragonInfo UserDragonInfo
    {
        get { return UserUIDragonInfo.info; }
    }

    /// <summary>
    /// Skin and deco entries currently highlighted in their scrollers, so the click handlers can
    /// clear the old highlight.
    /// </summary>
    SkinInfo SelectDragonSkinInfo { get; set; }
    SkinInfo SelectDragonDecoInfo { get; set; }

    /// <summary>
    /// Copy of the selected dragon used in tabs 1 and 2 to preview a skin or deco without touching
    /// the owned data until OnButtonChange.
    /// </summary>
    DragonInfo SkinDragonInfo { get; set; }

    /// <summary>
    /// True only after the player has fed spirit to the current dragon; navigation clears it so a
    /// late fly-in callback no longer animates the pane.
    /// </summary>
    protected bool IsDragonSpirit { get; set; }

    /// <summary>
    /// Loads the list item prefab from resources when none was assigned in the inspector, before
    /// any scroller Add call needs it.
    /// </summary>
    void Awake()
    {
        string path = "Base/UI/Depth2/UIDragonManagement/UIDragon";
        if (dragonReuseScroll.itemPreset == null)
        {
            GameObject go = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(path);
            dragonReuseScroll.itemPreset = go;
        }
        IsDragonSpirit = false;
    }

    /// <summary>
    /// Resets the popup to the dragon tab with every badge hidden; the tab-0 inactive badge
    /// container is hidden because that tab is the active one.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        for (int i = 0; i < imgActiveNotis.Length; i++)
        {
            UIHelper.SetActive(imgActiveNotis[i], false);
            UIHelper.SetActive(imgInactiveNotis[i], false);
            UIHelper.SetActive(imgInactiveNotis[i].transform.parent, true);
        }

        imgEpisodeBt.sprite = spriteEpisode;
        UIHelper.SetActive(imgActiveEpisodeNotis, false);

        // Title follows the current page of the info box; OnPageChanged keeps it in sync later.
        txtBoxTitle.text = Localize.GetValue(pagedRectBox.GetCurrentPage().PageTitle, false);
        goDragonList.SetActive(true);
        UIHelper.SetActive(imgInactiveNotis[0].transform.parent, false);
        goSkin.SetActive(false);
        goDecoSkin.SetActive(false);
        goEpisode.SetActive(false);
    }

    /// <summary>
    /// Returns the info box to page 1 and the tab to 0 for the next opening.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        pagedRectBox.SetCurrentPage(1, true);
        
        // An unowned dragon (dIdx 0) is not kept as the selection; assigning null exits the setter
        // early without touching badges.
        if (userUIDragonInfo != null && userUIDragonInfo.info.dIdx == 0)
        {
            nDragonIndex = 0;
            UserUIDragonInfo = null;
        }

        nTabIndex = 0;
        
        // Runs the SetData callback on every disable, not only the first.
        if (m_ExtraCallBack != null)
        {
            m_ExtraCallBack();
        }

        spineDragon.StopBlinkColor();
    }

    /// <summary>
    /// Turns list scrolling back on once the show animation ends.
    /// </summary>
    public override void CompleteShow()
    {
        base.CompleteShow();

        dragonScrollRect.enabled = true;
    }

    /// <summary>
    /// param is an optional bool; null counts as true, so scrollers are refilled, while false only
    /// rebuilds ltDragon and refreshes badges and details.
    /// </summary>
    public override void UpdateUI(object param = null)
    {
        base.UpdateUI(param);

        bool bRefreshIndex = true;
        if (param != null)
        {
            bRefreshIndex = (bool)param;
        }

        // Always rebuilds ltDragon so flags and order match the controller's current data before
        // any scroller reads it.
        RefreshDragonList();

        if (bRefreshIndex)
        {
            switch (nTabIndex)
            {
                // The dragon tab also clears the controller's new-dragon notifications once the
                // list has been shown.
                case 0: dragonScrollRect.enabled = false; SetDragonList(); SingletoneObject<DragonController>.Instance.Notification.ClearNewDragon(); break;
                case 1: SetSkinList(); break;
                case 2: SetDecoSkinList(); break;
            }
        }

        if (UserManager.IsVisitingFriendVillage)
        {
            UIHelper.SetActive(imgActiveNotis[0], false);
            UIHelper.SetActive(imgInactiveNotis[0], false);
        }
        else
        {
            // The list badge shows the "new" sprite if any entry is new, else the red sprite if
            // any entry has an unclaimed episode, else nothing.
            if (ltDragon.FindIndex(item => item.isNew) >= 0)
            {
                imgActiveNotis[0].sprite = imgInactiveNotis[0].sprite = spriteNotiNew;
                imgActiveNotis[0].SetNativeSize();
                imgInactiveNotis[0].SetNativeSize();
                UIHelper.SetActive(imgActiveNotis[0], true);
                UIHelper.SetActive(imgInactiveNotis[0], true);
            }
            else if (ltDragon.FindIndex(item => item.isNoti) >= 0)
            {
                imgActiveNotis[0].sprite = imgInactiveNotis[0].sprite = spriteNotiRed;
                imgActiveNotis[0].SetNativeSize();
                imgInactiveNotis[0].SetNativeSize();
                UIHelper.SetActive(imgActiveNotis[0], true);
                UIHelper.SetActive(imgInactiveNotis[0], true);
            }
            else
            {
                UIHelper.SetActive(imgActiveNotis[0], false);
                UIHelper.SetActive(imgInactiveNotis[0], false);
            }
        }

        // Self-assignment re-runs the property setter so the per-dragon badges match the refreshed
        // data.
        UserUIDragonInfo = UserUIDragonInfo;
        SetInfomation();
    }

    /// <summary>
    /// Entry point for opening the popup: stores the disable callback, resets the filter and sort
    /// labels, shows the skin, deco and episode badge containers only in the user's own village,
    /// then draws everything.
    /// </summary>
    public void SetData(UnityAction exCallBack = null)
    {
        m_ExtraCallBack = exCallBack;

        txtFillter.text = Localize.GetValue("TXT_ALLATTRIBUTE", false);
        txtSortCondition.text = Localize.GetValue("TXT_GRADE", false);

        if (UserManager.IsVisitingFriendVillage)
        {
            UIHelper.SetActive(imgActiveEpisodeNotis.transform.parent, false);
            UIHelper.SetActive(imgInactiveNotis[1].transform.parent, false);
            UIHelper.SetActive(imgInactiveNotis[2].transform.parent, false);
        }
        else
        {
            UIHelper.SetActive(imgActiveEpisodeNotis.transform.parent, true);
            UIHelper.SetActive(imgInactiveNotis[1].transform.parent, true);
            UIHelper.SetActive(imgInactiveNotis[2].transform.parent, true);
        }

        UpdateUI();
    }

    //! 드래곤 리스트를 갱신한다.
    void SetDragonList()
    {
        // Counter shows owned dragons over all dragons from the controller, not the size of the
        // filtered list.
        txtDragonCount.text = string.Format("{0} / {1}", SingletoneObject<DragonController>.Instance.HaveDragonCount, SingletoneObject<DragonController>.Instance.AllDragonCount);

        dragonReuseScroll.Clear();

        for (int i = 0; i < ltDragon.Count; i++)
        {
            // The entry at the selected index is unmarked here; SetInfomation marks it again after
            // the scroller is filled.
            if (i == nDragonIndex)
            {
                ltDragon[i].isSelect = false;
            }
            dragonReuseScroll.Add(ltDragon[i]);
        }

        // Scrolling is enabled only when more than 9 items exist.
        dragonScrollRect.enabled = dragonReuseScroll.Count > 9;
        
        dragonReuseScroll.FocusIndex(nDragonIndex);
        
        // The scroller stores items as objects, so the entry is read back and cast; nDragonIndex
        // must be within the list here.
        UserUIDragonInfo = ((UIDragonInfo)dragonReuseScroll[nDragonIndex]);
        // Fresh preview copy for the newly selected dragon, discarding any unsaved skin or deco
        // choice.
        SkinDragonInfo = new DragonInfo(UserDragonInfo);
        SetInfomation();
    }

    //! 드래곤 리스트를 재갱신한다.
    void RefreshDragonList()
    {
        // Builds a new entry list from every DragonInfo the controller knows, then filters, sorts
        // and copies it into ltDragon.
        List<UIDragonInfo> ltTemp = new List<UIDragonInfo>();
        List<DragonInfo> ltInfo = SingletoneObject<DragonController>.Instance.AllDragonInfoList;

        int dno = 0;
        List<CfgEpisode> episodes = null;
        DragonController dragonController = SingletoneObject<DragonController>.Instance;
        DragonController.NotificationInfo dragonNoti = SingletoneObject<DragonController>.Instance.Notification;
        for (int i = 0; i < ltInfo.Count; i++)
        {
            dno = ltInfo[i].dNo;

            // Entries with dNo 5000 never appear in the list.
            if (dno == 5000) continue;

            var temp = new UIDragonInfo(ltInfo[i]);

            // An entry is "new" if the dragon itself or any of its skins, decos or episodes
            // carries a new notification.
            temp.isNew = dragonNoti.IsNewDragon(dno) || dragonNoti.IsNewSkin(dno) || dragonNoti.IsNewDeco(dno) || dragonNoti.IsNewEpisode(dno);

            episodes = CfgEpisode.GetEpisodes(dno);

            // isNoti is set when at least one episode is unrewarded and has its condition
            // satisfied.
            temp.isNoti = (null != episodes.Find(episode => { return !dragonController.IsEpisodeRewarded(episode.no) && episode.ConditionSatisfied; } ));
            episodes.Clear();

            temp.eType = UIDragonInfo.EType.Management;
            temp.OnButtonClick = OnButtonDragon;

            ltTemp.Add(temp);
        }

        // Filtering happens before sorting so the comparer only sees dragons that will be shown.
        if (nFillterAttribute < 6)
        {
            ltTemp.RemoveAll(item => { return item.info.CfgDragon.attribute != nFillterAttribute; });
        }

        // Builds one unsigned key per entry and orders by it, largest first. Example: an owned,
        // new, rarity-3 dragon of attribute 2 and dNo 1023, rarity ascending, no filter, gives
        // 300,000,000 + 1,000,000,000 + 100,000,000 + 4,000 + 1,023 = 1,400,005,023.
        ltTemp.Sort((x, y) =>
        {
            uint nSortOrderX = 0;
            uint nSortOrderY = 0;

            if (nSortCondition == 0)
            {
                // With direction 0 a higher rarity yields a larger key and so appears earlier;
                // direction 1 reverses it with 5 minus the rarity.
                if (arrSortConditions[nSortCondition] == 0)
                {
                    nSortOrderX += (uint)(x.info.Rarity * 100000000);
                    nSortOrderY += (uint)(y.info.Rarity * 100000000);
                }
                else
                {
                    nSortOrderX += (uint)((5 - x.info.Rarity) * 100000000);
                    nSortOrderY += (uint)((5 - y.info.Rarity) * 100000000);
                }
            }

            // 보유 여부
            if (x.info.dIdx > 0)
            {
                // Ownership adds 1,000,000,000, which outweighs the 500,000,000 rarity term of a
                // rarity-5 dragon.
                nSortOrderX += 1000000000;

                // NEW
                if (x.isNew)
                {
                    nSortOrderX += 100000000;
                }

                // Level sorting only applies to owned dragons; level 7 adds 70,000 with direction
                // 0, or (10 - 7) * 10,000 = 30,000 with direction 1.
                if (nSortCondition == 1)
                {
                    if (arrSortConditions[nSortCondition] == 0)
                    {
                        nSortOrderX += (uint)(x.info.lv * 10000);
                    }
                    else
                    {
                        nSortOrderX += (uint)((10 - x.info.lv) * 10000);
                    }
                }
            }
            else
            {
                // Unowned dragons needing less reputation get larger keys and come first among
                // unowned ones; 200 reputation gives 800,000, 500 gives 500,000.
                nSortOrderX += (uint)((1000 - x.info.CfgDragonSkin.con_reputation) * 1000);
            }

            if (y.info.dIdx > 0)
            {
                nSortOrderY += 1000000000;
                
                // NEW
                if (y.isNew)
                {
                    nSortOrderY += 100000000;
                }

                if (nSortCondition == 1)
                {
                    if (arrSortConditions[nSortCondition] == 0)
                    {
                        nSortOrderY += (uint)(y.info.lv * 10000);
                    }
                    else
                    {
                        nSortOrderY += (uint)((10 - y.info.lv) * 10000);
                    }
                }
            }
            else
            {
                nSortOrderY += (uint)((1000 - y.info.CfgDragonSkin.con_reputation) * 1000);
            }

            // When showing all attributes, lower attribute numbers get larger keys, grouping
            // dragons by attribute.
            if (nFillterAttribute == 6)
            {
                nSortOrderX += (uint)((6 - x.info.CfgDragon.attribute) * 1000);
                nSortOrderY += (uint)((6 - y.info.CfgDragon.attribute) * 1000);
            }

            // Remainder of dNo by 5000 is the final tiebreaker, larger first.
            nSortOrderX += (uint)x.info.dNo % 5000;
            nSortOrderY += (uint)y.info.dNo % 5000;

            // Unsigned subtraction then int cast yields a negative value when X's key is larger,
            // placing X first.
            return (int)(nSortOrderY - nSortOrderX);
        });

        ltDragon.Clear();
        for (int i = 0; i < ltTemp.Count; i++)
        {
            ltDragon.Add(ltTemp[i]);
        }
    }

    //! 스킨 리스트를 갱신한다.
    void SetSkinList()
    {
        // Skins per dragon are sorted by rarity once and cached; the comparer never returns 0, so
        // equal rarities keep no defined order.
        if (dtDragonSkin == null)
        {
            dtDragonSkin = new Dictionary<int, List<CfgDragonSkin>>();
        }

        List<CfgDragonSkin> ltSkin = null;
        if (!dtDragonSkin.ContainsKey(UserDragonInfo.dNo))
        {
            ltSkin = CfgDragonSkin.GetDragonSkins(UserDragonInfo.dNo);
            ltSkin.Sort((x, y) => x.rarity < y.rarity ? -1 : 1);
            dtDragonSkin.Add(UserDragonInfo.dNo, ltSkin);
        }
        else
        {
            ltSkin = dtDragonSkin[UserDragonInfo.dNo];
        }

        List<SkinInfo> ltTemp = new List<SkinInfo>();
        int selectIndex = 0;
        SkinInfo ti = null;
        List<int> lackRarity = new List<int> { 1, 2, 3, 4, 5 };
        lackRarity.Remove(CfgDragonSkin.Get(UserDragonInfo.dNo).rarity == 1 ? 2 : 1);
        for (int i = 0; i < ltSkin.Count; i++)
        {
            ti = new SkinInfo();
            ti.index = i;
            ti.cfgDragonSkin = ltSkin[i];
            ti.userDragonInfo = UserDragonInfo;
            ti.OnButtonClick = OnButtonDragonSkin;
            if (lackRarity.Contains(ltSkin[i].rarity))
                lackRarity.Remove(ltSkin[i].rarity);
            // Owned dragons highlight their equipped skin; unowned ones highlight the skin whose
            // number equals the dragon number.
            if (UserDragonInfo.dIdx > 0)
            {
                ti.isSelect = (UserDragonInfo.skinNo == ti.cfgDragonSkin.no);
            }
            else
            {
                ti.isSelect = UserDragonInfo.dNo == ti.cfgDragonSkin.no;
            }

            if (ti.isSelect)
            {
                selectIndex = i;
            }
            ltTemp.Add(ti);
        }

        skinReuseScroll.Clear();
        for (int i = 0; i < ltTemp.Count; i++)
        {
            skinReuseScroll.Add(ltTemp[i]);
        }
        skinReuseScroll.OnUpdateScroll();
        // Scroller resets to the first item even when the highlighted skin lies further down.
        skinReuseScroll.FocusIndex(0);

        // Scrolling is enabled only beyond 4 skins.
        skinScrollRect.enabled = skinReuseScroll.Count > 4;

        // selectIndex stays 0 if no skin matched, so the first skin is treated as selected.
        SelectDragonSkinInfo = ((SkinInfo)skinReuseScroll[selectIndex]);

        bool bNew = SingletoneObject<DragonController>.Instance.Notification.IsNewSkin(UserDragonInfo.dNo);
        // Uses nTabIndex as the badge index, which is 1 when called from the skin tab.
        UIHelper.SetActive(imgActiveNotis[nTabIndex], bNew);
        UIHelper.SetActive(imgInactiveNotis[nTabIndex], bNew);
    }

    //! 데코 스킨 리스트를 갱신한다.
    void SetDecoSkinList()
    {
        if (dtDragonDecoSkin == null)
        {
            dtDragonDecoSkin = new Dictionary<int, List<CfgDeco>>();
        }

        List<CfgDeco> ltSkin = null;
        // On first use a placeholder deco numbered 0 is added, then the list is sorted by number
        // so it sits before decos with larger numbers; caching keeps it from being added twice.
        if (!dtDragonDecoSkin.ContainsKey(UserDragonInfo.dNo))
        {
            ltSkin = CfgDeco.GetDecos(UserDragonInfo.dNo);
            CfgDeco noDeco = new CfgDeco();
            noDeco.no = 0;
            // The placeholder's condition text key is built from its number, giving "DECO_CON_0".
            noDeco.text_id_con = string.Format("DECO_CON_{0}", noDeco.no);
            ltSkin.Add(noDeco);
            ltSkin.Sort((x, y) => x.no < y.no ? -1 : 1);
            dtDragonDecoSkin.Add(UserDragonInfo.dNo, ltSkin);
        }
        else
        {
            ltSkin = dtDragonDecoSkin[UserDragonInfo.dNo];
        }

        List<SkinInfo> ltTemp = new List<SkinInfo>();
        int selectIndex = 0;
        SkinInfo ti = null;
        for (int i = 0; i < ltSkin.Count; i++)
        {
            ti = new SkinInfo();
            ti.cfgDeco = ltSkin[i];
            ti.index = i;
            ti.userDragonInfo = UserDragonInfo;
            ti.OnButtonClick = OnButtonDecoSkin;
            // Owned dragons highlight their equipped deco; unowned ones always highlight the
            // placeholder 0.
            if (UserDragonInfo.dIdx > 0)
            {
                ti.isSelect = (UserDragonInfo.decoNo == ti.cfgDeco.no);
            }
            else
            {
                ti.isSelect = (ti.cfgDeco.no == 0);
            }

            if (ti.isSelect)
            {
                selectIndex = i;
            }
            ltTemp.Add(ti);
        }

        decoSkinReuseScroll.Clear();
        for (int i = 0; i < ltTemp.Count; i++)
        {
            decoSkinReuseScroll.Add(ltTemp[i]);
        }
        decoSkinReuseScroll.OnUpdateScroll();
        decoSkinReuseScroll.FocusIndex(0);

        // Scrolling is enabled only beyond 4 decos.
        decoSkinScrollRect.enabled = decoSkinReuseScroll.Count > 4;

        SelectDragonDecoInfo = ((SkinInfo)decoSkinReuseScroll[selectIndex]);
    }

    //! 일화 리스트를 갱신한다
    void SetEpisodeList()
    {
        // Episodes are cached per dragon only when the config returns a list; a null result leaves
        // the panel unchanged.
        if (dtDragonEpisode == null)
        {
            dtDragonEpisode = new Dictionary<int, List<CfgEpisode>>();
        }

        List<CfgEpisode> ltEpisode = null;
        if (!dtDragonEpisode.ContainsKey(UserDragonInfo.dNo))
        {
            ltEpisode = CfgEpisode.GetEpisodes(UserDragonInfo.dNo);
            if (ltEpisode != null)
            {
                dtDragonEpisode.Add(UserDragonInfo.dNo, ltEpisode);
            }
        }
        else
        {
            ltEpisode = dtDragonEpisode[UserDragonInfo.dNo];
        }

        if (ltEpisode == null)
        {
            return;
        }

        List<EpisodeInfo> ltTemp = new List<EpisodeInfo>();
        EpisodeInfo ei = null;
        for (int i = 0; i < ltEpisode.Count; i++)
        {
            ei = new EpisodeInfo();
            ei.cfgEpisode = ltEpisode[i];
            ei.isReward = UnityEngine.Random.Range(0, 2) == 0;
            ei.OnButtonDown = OnButtonDonwEpisodeCondition;
            ei.OnButtonUp = OnButtonUpEpisodeCondition;
            ltTemp.Add(ei);
        }

        // An empty list swaps in the "no episode" view instead of the scroller.
        if (ltTemp.Count == 0)
        {
            goEpisodeList.SetActive(false);
            goNoneEpisode.SetActive(true);
        }
        else
        {
            goEpisodeList.SetActive(true);
            goNoneEpisode.SetActive(false);
            episodeReuseScroll.Clear();
            for (int i = 0; i < ltTemp.Count; i++)
            {
                episodeReuseScroll.Add(ltTemp[i]);
            }

            // Scrolling is enabled only beyond 3 episodes; OnButtonUpEpisodeCondition restores the
            // same rule.
            episodeScrollRect.enabled = episodeReuseScroll.Count > 3;

            episodeReuseScroll.FocusIndex(0);
        }
    }

    //! 정보를 갱신한다.
    void SetInfomation()
    {
        // Skin and deco tabs draw the preview copy so a tapped skin or deco shows before it is
        // applied; the dragon tab draws the real data.
        DragonInfo dragonInfo = null;
        if (nTabIndex == 1 || nTabIndex == 2)
        {
            dragonInfo = SkinDragonInfo;
        }
        else
        {
            dragonInfo = UserDragonInfo;
        }

        // Marks the selected entry and redraws only its cell in the dragon scroller.
        UserUIDragonInfo.isSelect = true;
        dragonReuseScroll.RefreshIndex(nDragonIndex);

        EDragonAttribute eAttribute = (EDragonAttribute)dragonInfo.CfgDragon.attribute;

        // Name plate sprite is picked by the attribute enum name in lower case.
        imgName.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("dranamebg_{0}", eAttribute.ToString().ToLower()));
        txtPrefixName.text = dragonInfo.PrefixName;
        txtPrefixName.SetOutlineColor(GameHelper.GetDragonAttributeOutlineColor(dragonInfo.CfgDragon.attribute, true));
        txtName.text = dragonInfo.CfgDragon.LocalizeName;
        txtName.SetOutlineColor(GameHelper.GetDragonAttributeOutlineColor(dragonInfo.CfgDragon.attribute, true));
        imgRare.sprite = GameHelper.GetDragonRaritySprite(dragonInfo.Rarity);
        imgRare.SetNativeSize();
        spineDragon.skeletonDataAsset = GameHelper.GetDragonSpine(dragonInfo.dNo);
        ImgLevel.color = GameHelper.GetDragonAttributeColor(dragonInfo.CfgDragon.attribute);
        imgLevelInner.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("frame_drapick_{0}", eAttribute));
        txtLevel.text = dragonInfo.lv.ToString();

        // A level config with soul -1 marks the max level. Otherwise the bar is owned soul over
        // required soul, e.g. 3 of 10 gives fill 0.3 and text "3/10"; it reads the real dragon
        // even while previewing.
        CfgDragonLv cfgDragonLv = CfgDragonLv.Get(dragonInfo.lv);
        // Max인 경우
        if (cfgDragonLv.soul == -1)
        {
            imgExpProgress.fillAmount = 1f;
            txtExp.text = "MAX";
        }
        else
        {
            imgExpProgress.fillAmount = (float)UserDragonInfo.soul / (float)cfgDragonLv.soul;
            txtExp.text = string.Format("{0}/{1}", UserDragonInfo.soul, cfgDragonLv.soul);
        }

        // Arrows show only when there is a neighbour in ltDragon on that side.
        goArrowLeft.SetActive(nDragonIndex > 0);
        goArrowRight.SetActive(nDragonIndex < ltDragon.Count - 1);

        // Select is shown in the dragon tab, Change only in the skin and deco tabs.
        UIHelper.SetActive(btnSelect, nTabIndex == 0);
        UIHelper.SetActive(btnChange, nTabIndex > 0 && nTabIndex < 3);

        bool bVaildSkin = SingletoneObject<DragonController>.Instance.IsVaildSkin(dragonInfo.dNo, dragonInfo.skinNo);
        bool bVaildDecoSkin = SingletoneObject<DragonController>.Instance.IsVaildDecoSkin(dragonInfo.decoNo);

        // Deco 0 means no deco: the default background and a rarity-based stand are used;
        // otherwise the deco's own art is loaded and greyed out when that deco is not valid for
        // the user.
        if (dragonInfo.decoNo == 0)
        {
            UIHelper.SetActive(imgDecoSkin, false);
            imgDragonBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "frame_drainfo_bg");
            imgStand.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("stand_{0}", dragonInfo.Rarity));
            GameHelper.SetGrayScale(imgStand, 0f);
        }
        else
        {
            imgDecoSkin.sprite = SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/skin", dragonInfo.decoNo));
            GameHelper.SetGrayScale(imgDecoSkin, bVaildDecoSkin ? 0 : 1);
            UIHelper.SetActive(imgDecoSkin, true);
            imgStand.sprite = SingletoneObject<ResourceManager>.Instance.Load<Sprite>(string.Format("Base/DecoSkin/{0}/stand", dragonInfo.decoNo));
            GameHelper.SetGrayScale(imgStand, bVaildDecoSkin ? 0 : 1);
            imgDragonBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "frame_drainfo_bg2");
        }

        // Outside the deco tab the text box tells the skin story, adding the dragon description
        // for non-default skins, or shows the reputation needed, with the user's current
        // reputation appended in their own village.
        if (nTabIndex != 2)
        {
            if (bVaildSkin)
            {
                if (dragonInfo.dNo == dragonInfo.CfgDragonSkin.no)
                {
                    txtBoxs[0].text = Localize.GetValue(dragonInfo.CfgDragonSkin.text_id_story, false);
                    UIHelper.SetActive(txtBoxs[1], false);
                }
                else
                {
                    txtBoxs[0].text = Localize.GetValue(dragonInfo.CfgDragonSkin.text_id_story, false);
                    txtBoxs[1].text = dragonInfo.CfgDragon.LocalizeDes;
                    UIHelper.SetActive(txtBoxs[1], true);
                }
            }
            else
            {
                string strFame = Localize.GetValueFormat("MSG_GET_DRAGON_CON_FAME", new object[] { dragonInfo.CfgDragonSkin.con_reputation });
                if (!UserManager.IsVisitingFriendVillage)
                {
                    strFame = string.Format("{0} ({1}/{2})", strFame, dragonInfo.CfgDragonSkin.con_reputation, UserManager.USER.Reputation);
                }
                txtBoxs[0].text = strFame;
                UIHelper.SetActive(txtBoxs[1], false);
            }
        }
        else if (bVaildDecoSkin)
        {
            if (bVaildSkin)
            {
                if (dragonInfo.dNo == dragonInfo.CfgDragonSkin.no)
                {
                    txtBoxs[0].text = Localize.GetValue(dragonInfo.CfgDragonSkin.text_id_story, false);
                    UIHelper.SetActive(txtBoxs[1], false);
                }
                else
                {
                    txtBoxs[0].text = Localize.GetValue(dragonInfo.CfgDragonSkin.text_id_story, false);
                    txtBoxs[1].text = dragonInfo.CfgDragon.LocalizeDes;
                    UIHelper.SetActive(txtBoxs[1], true);
                }
            }
            else
            {
                string strFame = Localize.GetValue("MSG_CON_DECO_2", false);

                txtBoxs[0].text = strFame;
                UIHelper.SetActive(txtBoxs[1], false);
            }
        }
        else
        {
            txtBoxs[0].text = Localize.GetValue(SelectDragonDecoInfo.cfgDeco.text_id_con, false);
            UIHelper.SetActive(txtBoxs[1], false);
        }

        SetDragonEffect();

        // Skin validity decides whether the dragon is drawn as owned (coloured, buttons live) or
        // locked (black silhouette, buttons off).
        if (bVaildSkin)
        {
            SetInfomationHaveDragon(dragonInfo);
        }
        else
        {
            SetInfomationDontHaveDragon(dragonInfo);
        }

        // Skin name is set before Initialize so the rebuilt skeleton uses it, then the idle loop
        // restarts.
        spineDragon.initialSkinName = dragonInfo.SkinName;
        spineDragon.Initialize(true);
        spineDragon.PlayAnimation("idle_f", true, true);
    }

    //! 유저가보유한 드래곤 정보를 갱신한다.
    void SetInfomationHaveDragon(DragonInfo dragonInfo)
    {
        spineDragon.color = Color.white;
        if (nTabIndex == 0)
        {
            txtSoul.text = string.Format("X{0}", UserManager.USER.spirit[dragonInfo.CfgDragon.attribute]);
            if (UserManager.IsVisitingFriendVillage || dragonInfo.soul == -1)
            {
                UIHelper.SetActive(imgSoul, false);
            }
            else
            {
                imgSoul.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("icon_{0}", (EDragonAttribute)dragonInfo.CfgDragon.attribute));
                UIHelper.SetActive(imgSoul, true);
            }
            btnSelect.interactable = true;
            txtSelect.SetOutlineColor(EColorTable.Color106);
        }
        else
        {
            UIHelper.SetActive(imgSoul, false);
            if (nTabIndex < 3)
            {
                // An unowned dragon can never change skin or deco, even if the preview is valid.
                if (dragonInfo.dIdx == 0)
                {
                    btnChange.interactable = false;
                    txtChange.SetOutlineColor(EColorTable.Color110);
                }
                else
                {
                    bool bChange = false;
                    if (nTabIndex == 1)
                    {
                        bChange = SingletoneObject<DragonController>.Instance.IsVaildSkin(dragonInfo.dNo, dragonInfo.skinNo) && UserDragonInfo.skinNo != dragonInfo.skinNo;
                    }
                    else if (nTabIndex == 2)
                    {
                        bChange = SingletoneObject<DragonController>.Instance.IsVaildDecoSkin(dragonInfo.decoNo) && UserDragonInfo.decoNo != dragonInfo.decoNo;
                    }

                    if (bChange)
                    {
                        btnChange.interactable = true;
                        txtChange.SetOutlineColor(EColorTable.Color106);
                    }
                    else
                    {
                        btnChange.interactable = false;
                        txtChange.SetOutlineColor(EColorTable.Color110);
                    }
                }
            }
        }
        UIHelper.SetActive(imgLock, false);
        imgState.sprite = GameHelper.GetDragonStateIcon(dragonInfo);
        UIHelper.SetActive(imgState, true);
    }

    //! 유저가 보유하지 않은 드래곤 정보를 갱신한다.
    void SetInfomationDontHaveDragon(DragonInfo dragonInfo)
    {
        spineDragon.color = Color.black;
        UIHelper.SetActive(imgSoul, false);
        UIHelper.SetActive(imgLock, true);
        UIHelper.SetActive(imgState, false);
        btnSelect.interactable = false;
        txtSelect.SetOutlineColor(EColorTable.Color110);
        btnChange.interactable = false;
        txtChange.SetOutlineColor(EColorTable.Color110);
    }

    /// <summary>
    /// Hides the inactive badge container of the current tab, or shows all of them when bAllActive
    /// is true, as the episode panel does.
    /// </summary>
    void SetImgInactiveNotisParent(bool bAllActive = false)
    {
        for (int i = 0; i < imgInactiveNotis.Length; i++)
        {
            UIHelper.SetActive(imgInactiveNotis[i].transform.parent, bAllActive || nTabIndex != i);
        }
    }

    //! 드래곤 변경에 따른 효과
    void SetDragonEffect()
    {
        DragonInfo dragonInfo = null;
        if (nTabIndex == 1 || nTabIndex == 2)
        {
            dragonInfo = SkinDragonInfo;
        }
        else
        {
            dragonInfo = UserDragonInfo;
        }

        CfgDragonLv selfDragonLevel = CfgDragonLv.Get(dragonInfo.lv);
        CfgRarity selfRarity = CfgRarity.Get(dragonInfo.Rarity);
        
        txtBoxs[2].text = Localize.GetValueFormat(
            "MSG_DRAGON_STAT",
            new object[] {
            GameHelper.GetDragonGoldGetRate(dragonInfo.lv, selfRarity.delivery_ratio),
            GameHelper.GetFlyTimeNTreasureRate(selfDragonLevel.decrease_air_time, selfRarity.airfield_ratio),
            GameHelper.GetFlyTimeNTreasureRate(selfDragonLevel.increase_get_treasure, selfRarity.airfield_ratio),
            selfRarity.action_count });
    }

    //! 이펙트를 제거한다.
    void ClearEffect()
    {
        SingletoneObject<UserManager>.Instance.ClearMoveItemEffect();
        UIHelper.SetActive(spineLevelUp, false);
    }

    #region OnButton

    /// <summary>
    /// Closes the episode panel first, then sets the tab before UpdateUI so the correct scroller is
    /// refilled, and only then toggles the panels.
    /// </summary>
    public void OnButtonTab(int index)
    {
        if (goEpisode.activeSelf)
        {
            imgEpisodeBt.sprite = spriteEpisode;
            goEpisode.SetActive(false);
        }

        nTabIndex = index;
        UpdateUI();

        goDragonList.SetActive(nTabIndex == 0);
        goSkin.SetActive(nTabIndex == 1);
        goDecoSkin.SetActive(nTabIndex == 2);

        SetImgInactiveNotisParent();
    }

    /// <summary>
    /// Restores the filter buttons to their base order, moves the last one to the front and the
    /// current filter to the back so it draws on top; imgFillters needs an entry for every value 0
    /// to 6.
    /// </summary>
    public void OnButtonFillter()
    {
        for (int i = 0; i < imgFillters.Length; i++)
        {
            imgFillters[i].transform.SetSiblingIndex(i);
        }
        imgFillters[imgFillters.Length - 1].transform.SetAsFirstSibling();
        imgFillters[nFillterAttribute].transform.SetAsLastSibling();

        goFillters.SetActive(true);
    }

    /// <summary>
    /// index is an attribute number, or 6 for all; the header copies that button's sprite and text.
    /// </summary>
    public void OnButtonApplyFillter(int index)
    {
        nFillterAttribute = index;

        imgFillter.sprite = imgFillters[nFillterAttribute].sprite;
        txtFillter.text = txtFillters[nFillterAttribute].text;
        txtFillter.SetOutlineColor(GameHelper.GetDragonAttributeOutlineColor(nFillterAttribute, true));
        goFillters.SetActive(false);

        nDragonIndex = 0;

        UpdateUI();
    }

    public void OnButtonSort()
    {
        trSortConditions[nSortCondition].SetAsLastSibling();
        for (int i = 0; i < trSortConditionIcons.Length; i++)
        {
            trSortConditionIcons[i].localScale = new Vector3(1f, arrSortConditions[i] == 0 ? 1 : -1, 1f);
        }

        goSortConditions.SetActive(true);
    }

    /// <summary>
    /// Tapping the active criterion flips its direction; tapping another switches to it and reuses
    /// the direction last stored for it.
    /// </summary>
    public void OnButtonApplySortCondtion(int index)
    {
        // 정렬에 대한 index가 동일한 경우 오름차순, 내림차순 변환
        if (nSortCondition == index)
        {
            arrSortConditions[nSortCondition] = arrSortConditions[nSortCondition] == 0 ? 1 : 0;
        }
        else
        {
            nSortCondition = index;
        }

        // A negative Y scale flips the arrow icon for direction 1.
        trSortIcon.localScale = new Vector3(1f, arrSortConditions[nSortCondition] == 0 ? 1 : -1, 1f);
        txtSortCondition.text = txtSortConditions[nSortCondition].text;

        goSortConditions.SetActive(false);

        nDragonIndex = 0;

        UpdateUI();
    }

    public void OnButtonHideFillterOrSortConditionList()
    {
        goFillters.SetActive(false);
        goSortConditions.SetActive(false);
    }

    /// <summary>
    /// With no spirit of the dragon's attribute a toast appears. Otherwise spirit and soul are
    /// updated and the server call sent at once, while the exp display waits for the fly-in
    /// callback; the effect type is 15 plus the attribute.
    /// </summary>
    public void OnButtonSpirit()
    {
        int nSpirit = UserManager.USER.spirit[UserDragonInfo.CfgDragon.attribute];
        if (nSpirit == 0)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessageUIPosition("MSG_NO_SPIRIT", true, imgSoul.transform.position);
        }
        else
        {
            IsDragonSpirit = true;

            int nMoveItemEffectType = 15 + UserDragonInfo.CfgDragon.attribute;

            // Captures this dragon so the callback credits it even if the selection changes
            // mid-flight.
            DragonInfo spiritDragonInfo = UserDragonInfo;
            SingletoneObject<UserManager>.Instance.MoveItemEffect(imgSoul.transform.position, spineDragon.transform.position, nMoveItemEffectType
                , null, imgSoul.rectTransform.sizeDelta, false, 1f, true
                , () => AddSpirit(spiritDragonInfo)
                , ESoundEffect.BOOK_SPIRIT_IN
                );

            UserManager.USER.spirit[UserDragonInfo.CfgDragon.attribute]--;
            Operation.DragonAddSpirit(UserDragonInfo.dIdx);

            nSpirit = UserManager.USER.spirit[UserDragonInfo.CfgDragon.attribute];
            txtSoul.text = string.Format("X{0}", nSpirit);

            UserDragonInfo.soul += 1;

            // If the new soul reaches the requirement and the next level is max, the spirit icon
            // is hidden so no more can be fed.
            CfgDragonLv nextCfgDragonLv = CfgDragonLv.Get(UserDragonInfo.lv);
            if (UserDragonInfo.soul >= nextCfgDragonLv.soul)
            {
                nextCfgDragonLv = CfgDragonLv.Get(UserDragonInfo.lv + 1);
                if (nextCfgDragonLv.soul == -1)
                {
                    UIHelper.SetActive(imgSoul, false);
                }
            }

            qAddingSpirit.Push(1);
        }
    }

    //! 정신력을 추가한다.
    public void AddSpirit()
    {
        AddSpirit(UserDragonInfo);
    }

    /// <summary>
    /// Pops one pending spirit and subtracts the rest from soul to get the value to display.
    /// Example: three quick taps take soul from 5 to 8; the first callback leaves 2 pending and
    /// shows 6.
    /// </summary>
    void AddSpirit(DragonInfo spiritDragonInfo)
    {
        qAddingSpirit.Pop();

        int nAddSpritit = 0;
        for (int i = 0; i < qAddingSpirit.Count; i++)
        {
            nAddSpritit += qAddingSpirit.Peek(i);
        }

        int nUserDragonSoul = spiritDragonInfo.soul - nAddSpritit;
        // Visuals play only if spirit was fed and the same dragon is still selected; the level-up
        // on the data still happens either way.
        bool bShown = IsDragonSpirit && spiritDragonInfo == UserDragonInfo;

        // 레벨업을 했을 경우
        CfgDragonLv curCfgDragonLv = CfgDragonLv.Get(spiritDragonInfo.lv);
        // Level-up: with a requirement of 10 and soul 10 with none pending, soul becomes 0, level
        // rises by one and the bar restarts from 0.
        if (nUserDragonSoul >= curCfgDragonLv.soul)
        {
            nUserDragonSoul = 0;
            spiritDragonInfo.soul -= curCfgDragonLv.soul;
            spiritDragonInfo.lv += 1;
            if (spiritDragonInfo == UserDragonInfo)
                txtLevel.text = spiritDragonInfo.lv.ToString();

            curCfgDragonLv = CfgDragonLv.Get(spiritDragonInfo.lv);
            if (bShown)
            {
                ShowDragonLevelUpEffect();
            }
        }

        if (bShown)
        {
            // ForceStart lets the scale pulse replay on each spirit even if a previous tween is
            // still running.
            tweenScaleDragon.ForceStart = true;
            tweenScaleDragon.enabled = true;

            // Max인 경우
            if (curCfgDragonLv.soul == -1)
            {
                imgExpProgress.fillAmount = 1f;
                txtExp.text = "MAX";
            }
            else
            {
                imgExpProgress.fillAmount = (float)nUserDragonSoul / (float)curCfgDragonLv.soul;
                txtExp.text = string.Format("{0}/{1}", nUserDragonSoul, curCfgDragonLv.soul);
            }

            spineDragon.BlinkColor(0.7f, 0.1f);
        }
    }

    //! 레벨업 이펙트를 보여줌
    public void ShowDragonLevelUpEffect()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        TrackEntry cheerEntry = spineDragon.PlayAnimation("cheer_f", false, true);
        if (null == cheerEntry)
        {
            return;
        }

        cheerEntry.Complete += delegate (TrackEntry trackEntry)
        {
            spineDragon.PlayAnimation("idle_f", true, true);
        };
        
        spineLevelUp.Initialize(true);
        UIHelper.SetActive(spineLevelUp, true);
        spineLevelUp.PlayAnimation("animation", true, true);

        pagedRectBox.SetCurrentPage(2);
        SetDragonEffect();

        SoundManager.Play(ESoundEffect.BOOK_DRAGON_LEVELUP);
    }

    /// <summary>
    /// Clears the old highlight before moving, stays at index 0 at the left end, animates the list
    /// only in the visible dragon tab, then reselects, resets the preview copy, redraws and
    /// refreshes an open episode panel.
    /// </summary>
    public void OnButtonLeft()
    {
        IsDragonSpirit = false;

        UserUIDragonInfo.isSelect = false;
        dragonReuseScroll.RefreshIndex(nDragonIndex);

        if (nDragonIndex > 0)
        {
            nDragonIndex--;
        }

        goArrowLeft.SetActive(nDragonIndex > 0);
        goArrowRight.SetActive(nDragonIndex < ltDragon.Count - 1);

        if (nTabIndex == 0 && UIHelper.IsActiveInHierarchy(dragonReuseScroll))
        {
            dragonReuseScroll.FocusIndexAnimation(nDragonIndex);
        }

        ClearEffect();

        UserUIDragonInfo = ((UIDragonInfo)dragonReuseScroll[nDragonIndex]);
        SkinDragonInfo = new DragonInfo(UserDragonInfo);
        UpdateUI();
        ChangeEpisode();
    }

    /// <summary>
    /// Mirror of OnButtonLeft, stopping at the last entry of ltDragon.
    /// </summary>
    public void OnButtonRight()
    {
        IsDragonSpirit = false;

        UserUIDragonInfo.isSelect = false;
        dragonReuseScroll.RefreshIndex(nDragonIndex);

        if (nDragonIndex < ltDragon.Count - 1)
        {
            nDragonIndex++;
        }

        goArrowLeft.SetActive(nDragonIndex > 0);
        goArrowRight.SetActive(nDragonIndex < ltDragon.Count - 1);

        if (nTabIndex == 0 && UIHelper.IsActiveInHierarchy(dragonReuseScroll))
        {
            dragonReuseScroll.FocusIndexAnimation(nDragonIndex);
        }

        ClearEffect();

        UserUIDragonInfo = ((UIDragonInfo)dragonReuseScroll[nDragonIndex]);
        SkinDragonInfo = new DragonInfo(UserDragonInfo);
        UpdateUI();
        ChangeEpisode();
    }

    /// <summary>
    /// Acts only when the dragon is spawned on the map. The camera target is the public building it
    /// uses or enters, the airport if flying, or its own position; a busy dragon or a friend's
    /// village just moves the camera after hiding, otherwise the dragon's own UI opens.
    /// </summary>
    public void OnButtonSelect()
    {
        // 현재 스폰되어있으면 될끄러 보내고
        MapDragon mapDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(UserDragonInfo.dIdx);
        if (null != mapDragon)
        {
            Vector3 movePos = Vector3.zero;

            if (mapDragon.IsInUsePublicBuilding || mapDragon.DRAGONACTIONSTATE == MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_ENTRANCE_BUILDING)
            {
                movePos = mapDragon.publicBuilding.GetCenterPosition();
            }
            else
            {
                if (mapDragon.DragonInfo.IsUseFlight)
                {
                    movePos = SingletoneObject<BuildingController>.Instance.mapAirport.GetCenterPosition();
                }
                else
                {
                    movePos = mapDragon.transform.position;
                }
            }

            if (mapDragon.DragonInfo.IsUse || UserManager.IsVisitingFriendVillage)
            {
                Hide(() => {
                    SingletoneObject<MapManager>.Instance.mapCamera.Move(movePos, null, 0.25f, false);
                });
            }
            else
            {
                Hide(mapDragon.ShowUI);
            }
        }
    }

    /// <summary>
    /// Skin changes are refused with a toast while the dragon is in use; deco changes have no such
    /// check. Accepted changes are copied from the preview to the real data and sent to the server.
    /// </summary>
    public void OnButtonChange()
    {
        bool isNotUse = false;
        // 스킨
        if (nTabIndex == 1)
        {
            // 사용중이면
            if (UserDragonInfo.IsUse)
            {
                isNotUse = true; 
            }
            else
            {
                UserDragonInfo.skinNo = SkinDragonInfo.skinNo;
                MapDragon mapDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(UserDragonInfo.dIdx);
                if (null != mapDragon)
                {
                    // Refreshes the spawned map dragon immediately so the new skin shows without
                    // waiting for the server reply.
                    mapDragon.RefreshDragonSkin();
                }
                SingletoneObject<DragonController>.Instance.ReqDragonSkin(UserDragonInfo.dNo, UserDragonInfo.skinNo);
                SoundManager.Play(ESoundEffect.BOOK_CHANGE_SKIN);
            }
        }
        else if (nTabIndex == 2)
        {
            UserDragonInfo.decoNo = SkinDragonInfo.decoNo;
            Operation.DragonDecoSkin(UserDragonInfo.dNo, UserDragonInfo.decoNo);
            SoundManager.Play(ESoundEffect.BOOK_CHANGE_DECO);
        }

        if (isNotUse)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_DRAGONSTATE_WORK", false, ESoundEffect.ACTION_CANNOT_SEARCH);
        }
        else
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Effects are cleared only when a different dragon is tapped; the preview copy is reset and
    /// the index recovered by dNo, which assumes dNo is unique in ltDragon.
    /// </summary>
    public void OnButtonDragon(UIDragon uiDragon)
    {
        IsDragonSpirit = false;

        UserUIDragonInfo.isSelect = false;
        dragonReuseScroll.RefreshIndex(nDragonIndex);

        if (UserUIDragonInfo != uiDragon.UIDragonInfo)
        {
            UserUIDragonInfo = uiDragon.UIDragonInfo;
            ClearEffect();
        }

        SkinDragonInfo = new DragonInfo(UserDragonInfo);

        nDragonIndex = ltDragon.FindIndex(item => { return item.info.dNo == UserUIDragonInfo.info.dNo; } );
        SetInfomation();
    }

    /// <summary>
    /// Moves the highlight to the tapped skin and previews it on SkinDragonInfo only.
    /// </summary>
    public void OnButtonDragonSkin(SkinInfo skinInfo)
    {
        SelectDragonSkinInfo.isSelect = false;
        SelectDragonSkinInfo = ((SkinInfo)skinReuseScroll[skinInfo.index]);
        skinReuseScroll.RefreshAll();

        SkinDragonInfo.skinNo = skinInfo.cfgDragonSkin.no;
        SetInfomation();
    }

    /// <summary>
    /// Same flow for decos: the preview takes the deco number of the tapped entry.
    /// </summary>
    public void OnButtonDecoSkin(SkinInfo skinInfo)
    {
        SelectDragonDecoInfo.isSelect = false;
        SelectDragonDecoInfo = ((SkinInfo)decoSkinReuseScroll[skinInfo.index]);
        decoSkinReuseScroll.RefreshAll();

        SkinDragonInfo.decoNo = SelectDragonDecoInfo.cfgDeco.no;
        SetInfomation();
    }

    /// <summary>
    /// One line of the episode condition popup: its text, whether it is met, and the transform the
    /// popup is placed at.
    /// </summary>
    public struct EpsidoeConditionInfo
    {
        public string text;
        public bool valid;
        public Transform trConditionTarget;
    }

    /// <summary>
    /// Fills up to txtConditions.Length rows and hides unused ones; the popup is anchored to the
    /// first condition's target, so at least one condition is required. Scrolling is frozen while
    /// it shows.
    /// </summary>
    public void OnButtonDonwEpisodeCondition(List<EpsidoeConditionInfo> conditions)
    {
        for (int i = 0; i < txtConditions.Length; i++)
        {
            if (i >= conditions.Count)
            {
                UIHelper.SetActive(txtConditions[i].transform.parent, false);
            }
            else
            {
                txtConditions[i].text = conditions[i].text;
                // Met conditions use a fixed dark colour, unmet ones red.
                txtConditions[i].color = conditions[i].valid ? CommonHelper.HexToColor("703600FF") : Color.red;
                UIHelper.SetActive(txtConditions[i].transform.parent, true);
            }
        }

        goConditionPopup.transform.position = conditions[0].trConditionTarget.position;
        goConditionPopup.SetActive(true);

        episodeScrollRect.enabled = false;
    }

    public void OnButtonUpEpisodeCondition()
    {
        goConditionPopup.SetActive(false);
        episodeScrollRect.enabled = episodeReuseScroll.Count > 3;
    }

    /// <summary>
    /// Toggles the episode panel, which hides the tab lists while open and restores the current tab
    /// when closed.
    /// </summary>
    public void OnButtonEpisode()
    {
        if (goEpisode.activeSelf)
        {
            goEpisode.SetActive(false);
            HideEpisodePanel();
        }
        else
        {
            goEpisode.SetActive(true);
            ShowEpisodePanel();
        }
    }

    /// <summary>
    /// Called after changing dragon so an open episode panel shows the new dragon's episodes.
    /// </summary>
    public void ChangeEpisode()
    {
        if (goEpisode.activeSelf)
        {
            ShowEpisodePanel();
        }
    }

    void ShowEpisodePanel()
    {
        imgEpisodeBt.sprite = spriteEpisodeBack;
        UIHelper.SetActive(imgActiveEpisodeNotis, false);
        SetEpisodeList();

        goDragonList.SetActive(false);
        goSkin.SetActive(false);
        goDecoSkin.SetActive(false);

        // All inactive tab badges become visible because no tab list is shown under the panel.
        SetImgInactiveNotisParent(true);
    }

    void HideEpisodePanel()
    {
        imgEpisodeBt.sprite = spriteEpisode;
        // UpdateUI runs before the panels are toggled so the restored tab shows current data.
        UpdateUI();

        goDragonList.SetActive(nTabIndex == 0);
        goSkin.SetActive(nTabIndex == 1);
        goDecoSkin.SetActive(nTabIndex == 2);

        SetImgInactiveNotisParent();
    }

    /// <summary>
    /// Tapping an unowned dragon does nothing. Rarity 5 plays a class animation named by the skin
    /// number, others play cheer, and both go back to the idle loop when done.
    /// </summary>
    public void OnButtonInfomationDragon()
    {
        if (UserDragonInfo.dIdx == 0)
        {
            return;
        }

        if (UserDragonInfo.Rarity == 5)
        {
            spineDragon.PlayAnimation(string.Format("class_sr_f_{0}", UserDragonInfo.skinNo), false, false).Complete += delegate (TrackEntry trackEntry)
                {
                    spineDragon.PlayAnimation("idle_f", true, true);
                };
        }
        else
        {
            spineDragon.PlayAnimation("cheer_f", false, false).Complete += delegate (TrackEntry trackEntry)
                {
                    spineDragon.PlayAnimation("idle_f", true, true);
                };
        }

        SoundManager.Play(ESoundEffect.BOOK_DRAGON_TAP);
    }

    //! 페이지가 변할 경우 호출되는 함수
    public void OnPageChanged(UI.Pagination.Page currPage, UI.Pagination.Page prevPage)
    {
        txtBoxTitle.text = Localize.GetValue(currPage.PageTitle, false);
    }

    #endregion

    /// <summary>
    /// Closes the filter and sort dropdowns and stops effects so the next opening starts clean.
    /// </summary>
    public override void CompleteHide()
    {
        base.CompleteHide();
        OnButtonHideFillterOrSortConditionList();
        ClearEffect();
    }

    #region class

    //! 스킨(의상) 정보
    public class SkinInfo
    {
        public CfgDragonSkin cfgDragonSkin;
        public CfgDeco cfgDeco;
        public DragonInfo userDragonInfo;
        public Action<SkinInfo> OnButtonClick;
        public bool isSelect;
        public int index;
    }

    //! 일화 정보
    public class EpisodeInfo
    {
        public CfgEpisode cfgEpisode;
        public bool isReward;
        public Action<List<EpsidoeConditionInfo>> OnButtonDown;
        public Action OnButtonUp;
    }

    #endregion
}
