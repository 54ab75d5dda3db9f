/*
 * Shows the building shop: a category menu whose buttons each open a scrolling list of buildable
 * configs for one construction type, with extra sub-tabs for decorations. OnEnable rebuilds
 * `dtBuilding`, grouping the filtered `CfgBuild` configs by `shop_type`, folding each
 * multi-building group into one entry and sorting each list. A category button first assigns
 * `eConstructionType`, whose setter swaps the menu for the list view, and then calls
 * CreateConstructionItem. That method fills the scroller from GetConstoructionItemList, adds
 * stored-building counts and focuses a requested item. SetData returns to the category menu, and
 * OnButtonEscape and OnButtonBack both go through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[UI(Type = typeof(UIConstruction), UniqueID = "UIConstruction", PrefabPath = "Depth2/UIConstruction/UIConstruction", IsMovable = true)]
class UIConstruction : UIBehaviour
{
    /// <summary>
    /// Configs matching this predicate are removed once from the cached config list in OnEnable and
    /// never appear in any tab.
    /// </summary>
    static Predicate<CfgBuild> excludeFilter = (CfgBuild item) => { return item.shop_type == 0 || item.shop_type_sub == 7; };
    /// <summary>
    /// Orders items so new ones come first, because non-new items get 1000000 added to their score.
    /// Within each half they are ordered by open level, taken from the group's base config for
    /// multi items. Only when the two open levels are equal is `no_re` added, except that 1500 adds
    /// just 100. Example: both open at level 10, with `no_re` 1200 and 1500, gives 1210 against
    /// 110, so the 1500 item sorts first.
    /// </summary>
    static Comparison<ConstructionItemInfo> itemComparison = (ConstructionItemInfo x, ConstructionItemInfo y) =>
    {
        int scoreA = x.isNew ? 0 : 1000000;
        int scoreB = y.isNew ? 0 : 1000000;

        int openLevelA = x.m_CfgBuild.open_lv;
        if (x.m_CfgBuild.is_multi > 0)
        {
            openLevelA = CfgBuild.Get(x.m_CfgBuild.is_multi).open_lv;
        }

        int openLevelB = y.m_CfgBuild.open_lv;
        if (y.m_CfgBuild.is_multi > 0)
        {
            openLevelB = CfgBuild.Get(y.m_CfgBuild.is_multi).open_lv;
        }

        if (openLevelA == openLevelB)
        {
            if (x.m_CfgBuild.no_re == 1500)
            {
                openLevelA += 100;
            }
            else
            {
                openLevelA += x.m_CfgBuild.no_re;
            }

            if (y.m_CfgBuild.no_re == 1500)
            {
                openLevelB += 100;
            }
            else
            {
                openLevelB += y.m_CfgBuild.no_re;
            }
        }

        scoreA += openLevelA;
        scoreB += openLevelB;

        return scoreA - scoreB;
    };

    /// <summary>
    /// Items per construction type, keyed by `shop_type` cast to the enum. These lists are rebuilt
    /// on each enable and are shared with the scroller, which receives the same item objects.
    /// </summary>
    private Dictionary<EConstructionType, List<ConstructionItemInfo>> dtBuilding = new Dictionary<EConstructionType, List<ConstructionItemInfo>>();
    /// <summary>
    /// Filtered config list, loaded only on the first enable and reused afterwards.
    /// </summary>
    private List<CfgBuild> ltCfgBuild;
    private EConstructionType _eConstructionType;
    private EDecoType _eDecoType = EDecoType.All;

    public UIConstruction()
    {
    }

    /// <summary>
    /// The setter has side effects: it hides the category menu and shows the list and the back
    /// button. Callers assign it before CreateConstructionItem, and OnButtonEscape treats a visible
    /// back button as meaning a list is open.
    /// </summary>
    public EConstructionType eConstructionType
    {
        get { return this._eConstructionType; }
        set
        {
            goCategoryMenu.SetActive(false);
            m_ReuseableScroller.gameObject.SetActive(true);
            mg_BtnBack.SetActive(true);

            this._eConstructionType = value;

            m_DecoBtns.SetActive(false);
            // Only the decoration list hides the title and shows the sub-tabs. The other types
            // keep the title text their button set just before.
            if (this._eConstructionType == EConstructionType.Decoration)
            {
                UIHelper.SetActive(this.txtTitle, false);
                m_DecoBtns.SetActive(true);

                // Tab 0 shows the new mark for the whole decoration type, and tab i above 1 asks
                // about deco tab i-1. Index 1 is skipped and keeps its current state.
                for(int i = 0 ; i < DecoNewIcon.Length; i++)
                {
                    if (i == 1)
                        continue;

                    if (i == 0)
                        DecoNewIcon[i].SetActive(SingletoneObject<BuildingController>.Instance.Notification.IsNewTab((int)this.eConstructionType));
                    else
                        DecoNewIcon[i].SetActive(SingletoneObject<BuildingController>.Instance.Notification.IsNewDecoTab(i-1));
                }

            }
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////

    [Header("[Category Menu]")]
    public GameObject goCategoryMenu;
    public Text txtTitle;
    public Transform[] trMenuButtons;
    public GameObject[] goNewIcons;
    public GameObject mg_BtnBack;
    public GameObject m_DecoBtns;
    public ReuseableScroller m_ReuseableScroller;
    public ScrollRect m_scrollRect;
    public Text mt_Cash;
    public Text mt_Coin;
    public Text mt_KeepCount;

    [Header("[Deco]")]
    public uTools.uTweenPosition[] DecoTween;
    public Image[] DecoTabBG;
    public GameObject[] DecoNewIcon;
    public Image[] DecoTabIcon;
    public Sprite[] NormalIcon;
    public Sprite[] SelectIcon;
    public Sprite[] DecoTabBGs;

    /// <summary>
    /// Loads the row prefab from resources only when none was assigned to the scroller in the
    /// inspector.
    /// </summary>
    private void Awake()
    {
        string prePath = "Base/UI/Depth2/UIConstruction/UIConstructionItem";
        if (m_ReuseableScroller.itemPreset == null)
        {
            var preObject = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(prePath);
            m_ReuseableScroller.itemPreset = preObject;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        dtBuilding.Clear();
        CfgBuild cfg = null;
        bool isAdd = false;

        // `RemoveAll` runs only when the list is first fetched, so the filter is applied once per
        // component and not on each enable.
        if (ltCfgBuild == null)
        {
            ltCfgBuild = DataManager.GetCfgList<CfgBuild>();
            ltCfgBuild.RemoveAll(excludeFilter);   // 없어야하는 놈 삭제
        }

        for (int i = 0; i < ltCfgBuild.Count; i++)
        {
            cfg = ltCfgBuild[i];
            EConstructionType type = (EConstructionType)cfg.shop_type;

            if (dtBuilding.ContainsKey(type) == false)
            {
                dtBuilding.Add(type, new List<ConstructionItemInfo>());
            }

            // Multi-building configs share an `is_multi` group id, and each group gets only one
            // list entry. When a later config of a group arrives and an entry exists, the entry is
            // switched to the later config only if the entry's current building is already built;
            // either way the later config is not added as its own entry. Example: configs A then B
            // of group 5 give one entry showing A, or B once A is built.
            if (cfg.is_multi > 0)
            {
                var sameItem = dtBuilding[type].Find((ConstructionItemInfo item) => { return item.m_CfgBuild.is_multi == cfg.is_multi; });
                if (sameItem != null)
                {
                    var nCfgBuild = sameItem.m_CfgBuild;
                    if (nCfgBuild != null)
                    {
                        if (SingletoneObject<BuildingController>.Instance.IsAlreadyBuiltBuilding(nCfgBuild.no) == true)
                        {
                            var n = dtBuilding[type].FindIndex((ConstructionItemInfo item) => { return item.m_CfgBuild.is_multi == cfg.is_multi; });
                            if (n != -1)
                            {
                                dtBuilding[type][n].isNew = SingletoneObject<BuildingController>.Instance.Notification.IsNewBuilding(cfg);
                                dtBuilding[type][n].m_CfgBuild = cfg;
                            }
                        }
                        continue;
                    }
                }
            }

            var idx = dtBuilding[type].FindIndex((ConstructionItemInfo item) => { return item.m_CfgBuild.no == cfg.no; });
            if (idx > 0)
            {
                dtBuilding[type][idx].isNew = SingletoneObject<BuildingController>.Instance.Notification.IsNewBuilding(cfg);
                dtBuilding[type][idx].m_CfgBuild = cfg;
            }
            else
            {
                ConstructionItemInfo info = new ConstructionItemInfo()
                {
                    isNew = SingletoneObject<BuildingController>.Instance.Notification.IsNewBuilding(cfg),
                    m_CfgBuild = cfg
                };

                dtBuilding[type].Add(info);
                isAdd = true;
            }
        }


        // `dtBuilding` is cleared at the start of OnEnable, so any config reaching the add branch
        // sets this and every list is sorted.
        if (isAdd == true)
        {
            foreach (var kv in dtBuilding)
            {
                kv.Value.Sort(itemComparison);
            }
        }
    }

    /// <summary>
    /// Non-decoration types and the decoration All tab return the cached list itself, so edits made
    /// by the caller land on the cached items. The storage tab builds fresh items, one per stored
    /// config number. Other deco tabs copy the items whose `shop_type_sub` equals the tab's enum
    /// value. The type must exist as a key, which the OnButton handlers check first.
    /// </summary>
    private List<ConstructionItemInfo> GetConstoructionItemList()
    {
        if (this._eConstructionType != EConstructionType.Decoration)
            return dtBuilding[eConstructionType];

        List<ConstructionItemInfo> result = null;
        Dictionary<int, int> dicStoreBuilding = GetCountOfBuildingInStore();

        switch (this._eDecoType)
        {
            case EDecoType.All:
                result = dtBuilding[eConstructionType];
                break;
            case EDecoType.Storage:
                {
                    result = new List<ConstructionItemInfo>();
                    foreach (var pair in dicStoreBuilding)
                    {
                        ConstructionItemInfo itemInfo = new ConstructionItemInfo();
                        itemInfo.m_CfgBuild = CfgBuild.Get(pair.Key);

                        result.Add(itemInfo);
                    }
                }
                break;
            default:
                {
                    result = new List<ConstructionItemInfo>();

                    for (int i = 0; i < dtBuilding[eConstructionType].Count; i++)
                    {
                        if (dtBuilding[eConstructionType][i].m_CfgBuild.shop_type_sub == (int)this._eDecoType)
                        {
                            result.Add(dtBuilding[eConstructionType][i]);
                        }
                    }
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Button index is the enum value minus one, matching the `trMenuButtons` order.
    /// </summary>
    private void CreateConstructionItem(int focusBuilding)
    {
        trMenuButtons[(int)eConstructionType - 1].localScale = Vector3.one;
        m_ReuseableScroller.Clear();

        List<ConstructionItemInfo> buildings = GetConstoructionItemList();     // 구조상 스토어를 들어가야 하니 보관중인 놈들로 따로 빼야댐
        Dictionary<int, int> dicStoreBuilding = GetCountOfBuildingInStore();

        int focusIdx = 0;
        CfgBuild building = null;
        // Each shown item gets its position, a fresh new flag and, if copies sit in storage, their
        // count. Items with dates are skipped before their start time or from their end time on,
        // unless they are in storage, because the storage check comes first. Example: `start_date`
        // 0 and `end_date` at or before server time is skipped.
        for (int i = 0; i < buildings.Count; ++i)
        {
            building = buildings[i].m_CfgBuild;
            buildings[i].index = i;
            buildings[i].isNew = SingletoneObject<BuildingController>.Instance.Notification.IsNewBuilding(building);
            if (dicStoreBuilding != null && dicStoreBuilding.ContainsKey(building.no))
            {
                buildings[i].m_Count = dicStoreBuilding[building.no];
            }
            else if (building.start_date > 0 || building.end_date > 0)
            {
                if (building.start_date > 0 && building.start_date > WebManager.ServerTime)
                    continue; // 아직 오픈 전
                else if (building.end_date > 0 && building.end_date <= WebManager.ServerTime)
                    continue; // 이미 끝남
            }

            // `focusIdx` records the scroller count before the add, so it is the row's position in
            // the scroller after skipped items, not its index in `buildings`. The match is against
            // `no_re`, so a focus value of 0 never matches.
            if (focusBuilding > 0 && focusBuilding == building.no_re)
                focusIdx = m_ReuseableScroller.Count;

            m_ReuseableScroller.Add(buildings[i]);
        }

        // Total stored buildings across all configs drives the badge. Example: stored counts {3,
        // 1} show "4", and zero hides the badge.
        int storeCount = 0;
        foreach (var kv in dicStoreBuilding)
        {
            storeCount += kv.Value;
        }

        //보관 건물 카운트
        if (storeCount > 0)
        {
            this.mt_KeepCount.text = storeCount.ToString();
            UIHelper.SetActive(this.mt_KeepCount, true);
        }
        else
        {
            UIHelper.SetActive(this.mt_KeepCount, false);
        }

       
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(focusIdx);
        // Scrolling is disabled while a tutorial plays, so the focused row stays in place.
        m_scrollRect.enabled = !TutorialManager.IsPlaying;
   
        // New marks for this type are cleared only after the rows have read their new flags above.
        SingletoneObject<BuildingController>.Instance.Notification.ClearBuilding((int)eConstructionType);
    }

    /// <summary>
    /// Counts the user's buildings whose `store` flag is 1, keyed by config number. Example: three
    /// stored buildings of one config give {no: 3}.
    /// </summary>
    private Dictionary<int, int> GetCountOfBuildingInStore()
    {
        Dictionary<int, int> result = new Dictionary<int, int>(); // key: CfgBilding.no, value: keep count
        for (int i = 0; i < UserManager.USER.buildings.Count; i++)
        {
            var info = UserManager.USER.buildings[i];
            if (info.store != 1)
            {
                continue;
            }

            CfgBuild cfg = CfgBuild.Get(info.bNo);
            if (! result.ContainsKey(cfg.no))
            {
                result.Add(cfg.no, 1);
            }
            else
            {
                result[cfg.no]++;
            }
        }

        return result;
    }
    ////////////////////////////////////////////////////////////////////////////////////
    #region TutorialMethod
    ////////////////////////////////////////////////////////////////////////////////////

    public void SetData()
    {
        // Resets to the category menu: title shown, list and deco tabs hidden, back button hidden.
        // Cash and coin are refreshed with thousands separators.
        this.txtTitle.text = Localize.GetValue("BTN_CONSTRUCT");
        UIHelper.SetActive(this.txtTitle, true);

        goCategoryMenu.SetActive(true);

        // New-icon i belongs to construction type i+1, the same one-based offset used for
        // `trMenuButtons`.
        for(int i = 0; i < goNewIcons.Length; i++)
        {
            goNewIcons[i].SetActive(SingletoneObject<BuildingController>.Instance.Notification.IsNewTab(i+1));
        }

        mg_BtnBack.SetActive(false);
        this.m_DecoBtns.SetActive(false);
        UIHelper.SetActive(this.m_ReuseableScroller, false);
        this.mt_Cash.text = CommonHelper.GetThousandCommaText(UserManager.USER.cash);
        this.mt_Coin.text = CommonHelper.GetThousandCommaText(UserManager.USER.coin);
    }

    public override void TutorialSequenceUpdate()
    {
        base.TutorialSequenceUpdate();

        // Only tutorial 10000 is handled. Step 65 unlocks menu button 1. Step 67 unlocks the first
        // row's button and ends the step only if that row exists, so the step stays open until a
        // later update finds it.
        int tutorial = TutorialManager.TutorialNo;
        switch (tutorial)
        {
            case 10000:
                switch (TutorialManager.TutorialSequence)
                {
                    case 65:
                        trMenuButtons[1].GetComponent<UIButton>().TutorialUnlock();
                        SingletoneObject<TutorialManager>.Instance.EndSequence();
                        break;
                    case 67:
                        UIConstructionItem item = m_ReuseableScroller.GetObject<UIConstructionItem>(0);
                        if (null != item)
                        {
                            item.GetComponentInChildren<UIButton>().TutorialUnlock();
                            SingletoneObject<TutorialManager>.Instance.EndSequence();
                        }
                        break;
                }
                break;
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion TutorialMethod
    ////////////////////////////////////////////////////////////////////////////////////
    #region ClickEvent
    ////////////////////////////////////////////////////////////////////////////////////

    public override void OnButtonEscape()
    {
        // A visible back button means a list is open, so escape returns to the category menu
        // instead of closing the window.
        if (mg_BtnBack.activeSelf == true)
            this.SetData();
        else
            base.OnButtonEscape();
    }

    public void OnButtonPublic(int focusBuilding = 0)
    {
        // Returning early keeps the window on the menu when a type has no configs, and avoids a
        // missing key in GetConstoructionItemList.
        if (dtBuilding.ContainsKey(EConstructionType.Public) == false)
            return;
        eConstructionType = EConstructionType.Public;
        txtTitle.text = Localize.GetValue("TXT_PUBLIC_BUILDING");
        CreateConstructionItem(focusBuilding);
    }

    public void OnButtonFactory(int focusBuilding = 0)
    {
        if (dtBuilding.ContainsKey(EConstructionType.Factory) == false)
            return;

        // During a tutorial any requested focus is replaced by 1200 and the tutorial step ends
        // when this tab opens.
        if (TutorialManager.IsPlaying == true)
        {
            focusBuilding = 1200;
            SingletoneObject<TutorialManager>.Instance.EndSequence();
        }

        this.txtTitle.text = Localize.GetValue("TXT_FACTORY");
        eConstructionType = EConstructionType.Factory;
        CreateConstructionItem(focusBuilding);

    }

    public void OnButtonAgrlculture(int focusBuilding = 0)
    {
        if (dtBuilding.ContainsKey(EConstructionType.Agriculture) == false)
            return;
        this.txtTitle.text = Localize.GetValue("TXT_AGRICULTURE");
        eConstructionType = EConstructionType.Agriculture;
        CreateConstructionItem(focusBuilding);
    }

    public void OnButtonDecoration()
    {
        if (dtBuilding.ContainsKey(EConstructionType.Decoration) == false)
            return;
        this.txtTitle.text = Localize.GetValue("TXT_DECORATION");
        eConstructionType = EConstructionType.Decoration;
        // Opens the list through the deco-type handler with -1, which marks tab 0 as selected in
        // its loop.
        OnButtonDecoType(-1);           
    }

    public void OnButtonSpecial(int focusBuilding = 0)
    {
        if (dtBuilding.ContainsKey(EConstructionType.Special) == false)
            return;
        this.txtTitle.text = Localize.GetValue("TXT_SPECIAL_BUILDING");
        eConstructionType = EConstructionType.Special;
        CreateConstructionItem(focusBuilding);
    }

    public void OnButtonCollection(int focusBuilding = 0)
    {
        if (dtBuilding.ContainsKey(EConstructionType.Collection) == false)
            return;
        this.txtTitle.text = Localize.GetValue("TXT_COLLECTION");
        eConstructionType = EConstructionType.Collection;
        CreateConstructionItem(focusBuilding);
    }

    /// <summary>
    /// Tab i stands for deco type i-1. The selected tab's tween targets y 22 and the others 14.5,
    /// each starting from its current position. `DecoTween`, `DecoTabBG`, `NormalIcon` and
    /// `SelectIcon` must be at least as long as `DecoTabIcon`. The list is rebuilt with no focus.
    /// </summary>
    public void OnButtonDecoType(int type)
    {
        _eDecoType = (EDecoType) type;
        for(int i = 0; i < this.DecoTabIcon.Length; i++ )
        {
            if (i-1 == (int)_eDecoType)
            {
                this.DecoTween[i].from = new Vector3(this.DecoTween[i].rectTransform.anchoredPosition.x, this.DecoTween[i].rectTransform.anchoredPosition.y, 0);
                this.DecoTween[i].to = new Vector3(this.DecoTween[i].rectTransform.anchoredPosition.x, 22, 0);

                this.DecoTabIcon[i].sprite = this.SelectIcon[i];
                this.DecoTabBG[i].sprite = this.DecoTabBGs[0];
            }
            else
            {
                this.DecoTween[i].from = new Vector3(this.DecoTween[i].rectTransform.anchoredPosition.x, this.DecoTween[i].rectTransform.anchoredPosition.y, 0);
                this.DecoTween[i].to = new Vector3(this.DecoTween[i].rectTransform.anchoredPosition.x, 14.5f, 0);

                this.DecoTabIcon[i].sprite = this.NormalIcon[i];
                this.DecoTabBG[i].sprite = this.DecoTabBGs[1];
            }

            this.DecoTween[i].enabled = true;
            this.DecoTabIcon[i].SetNativeSize();
        }

        CreateConstructionItem(0);
    }

    public void OnButtonBack()
    {
        this.SetData();
    }

    public void OnButtonAddCash()
    {
        // Opens the shop on the gem page. The coin button below does the same for coins.
        SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(EBuyType.Gem);
    }

    public void OnButtonAddCoin()
    {
        SingletoneObject<UIManager>.Instance.Show<UIShop>().SetData(EBuyType.Coin);
    }
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion ClickEvent
    ////////////////////////////////////////////////////////////////////////////////////
}
