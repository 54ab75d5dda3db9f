/*
 * Base screen for a production building such as a mine or farm, with a row of production slots, an
 * add-slot button, and a scroller of products the player drags onto a slot. SetData fills the
 * title, slots and product list from the building's config and data. It also takes the building
 * off BuildingController's update list, and OnDisable hands it back while its queue still has
 * entries. Touch callbacks drive the work: OnButtonProduct starts a drag in PRODUCTION cursor
 * mode, moving over a slot calls Production in that mode or Acquisition in NORMAL mode, and a tap
 * without movement selects a slot. Subclasses supply Production and OnButtonAddSlot, which are
 * empty here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIProductionFacility : UIObjectBehaviour, ITouchEvent
{

 protected const string ATLAS = "UI/Depth2/ProductionFacility";

#region Properties

    [Header("[Title]")]
    public Text txtTitle;

    [Header("[Slot]")]
    public RectTransform rtSlot;

    [Header("[Add Slot]")]
    public RectTransform rtAddSlot;
    public Image imgAddSlotPriceType;
    public Text txtAddSlotPrice;

    [Header("[Product List]")]
    public ReuseableScroller m_ReuseableScroller ;
    public ScrollRect m_ScrollRect;
    public RectMask2D rectMask2D;
    public RectTransform ScrollBG;
    /// <summary>
    /// Slot widgets in slot order, kept across SetData calls and reused by InitSlot.
    /// </summary>
    public List<UIProductionFacilitySlot> ltSlot = new List<UIProductionFacilitySlot>();

    /// <summary>
    /// Products listed for the building, filled by InitProduct.
    /// </summary>
    protected List<CfgProduct> ltProduct;
    protected Dictionary<int, int> dtProductMaterial;

    /// <summary>
    /// Product item being dragged; cleared when the touch ends or is canceled.
    /// </summary>
    protected UIItem uiSelectedItem = null;
    /// <summary>
    /// Slot last touched or moved over; Production and Acquisition act on it.
    /// </summary>
    protected UIProductionFacilitySlot uiSelectedSlot = null;
    /// <summary>
    /// Reset when a touch begins and set on any move, so OnTouchEnded can tell a tap from a drag.
    /// </summary>
    protected bool isTouchMoved = false;
    
    public int SlotCount
    {
        // Built from slot_init plus the added-slot count ex_c. The setter writes ex_c directly, so
        // OnMessageAddSlot's SlotCount = ex_c + 1 raises ex_c by one.
        get { return CfgBuild.slot_init + this.BuildingInfo.ex_c; }
        set { this.BuildingInfo.ex_c = value; }
        
    }
    public int ProductionSlotCount
    {
        // Counts slots whose IsProduction is set.
        get
        {
            int count = 0;
            for (int i = 0; i < ltSlot.Count; i++)
            {
                if (ltSlot[i].IsProduction)
                    count += 1;
            }

            return count;
        }
    }

    
#endregion

    #region UnityEvents

    private void Awake()
    {
        // Loads the UIItem prefab as the scroller's template only when none is assigned.
        if(m_ReuseableScroller == null){
            return;
        }

        if (m_ReuseableScroller.itemPreset == null)
        {
            var loadObj = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UIItem");
            m_ReuseableScroller.itemPreset = loadObj;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // ADD_SLOT messages reach OnMessageAddSlot; the touch listener added here is removed in
        // OnDisable.
        MessageManager.AddObserver("ADD_SLOT", "OnMessageAddSlot", gameObject);
        TouchManager.AddListenerTouchEvent(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hides all slot widgets and, if the queue still has jobs, puts the building back on the
        // update list that SetData removed it from.
        for (int i = 0; i < ltSlot.Count; i++)
        {
            UIHelper.SetActive(ltSlot[i], false);
        }

        if (this.BuildingInfo != null && this.BuildingInfo.qu.Count > 0)
        {
            SingletoneObject<BuildingController>.Instance.AddUpdateMapBuilding(this.MapBuilding);
        }       
        TouchManager.RemoveListenerTouchEvent(this);
    }
    #endregion

    #region PublicEvents
    public override void SetData(MapBuilding mapBuilding)
    {
        base.SetData(mapBuilding);
        SingletoneObject<BuildingController>.Instance.RemoveUpdateMapBuilding(mapBuilding);

        txtTitle.text = CfgBuild.LocalizeName;

        InitSlot();
        InitProduct();
    }

    /// <summary> 슬롯 영역 초기화 </summary>
    public virtual void InitSlot(bool bAddSlot = false)
    {
        // Reuses existing widgets for the first SlotCount slots and creates the rest under rtSlot,
        // passing bAddSlot to each one.
        UIProductionFacilitySlot uiSlot = null;
        for (int i = 0; i < SlotCount; i++)
        {
            if (ltSlot.Count > i)
            {
                UIHelper.SetActive(ltSlot[i],true);
                ltSlot[i].SetData(this.MapBuilding, i, bAddSlot);
            }
            else
            {
                uiSlot = UIProductionFacilitySlot.Create(rtSlot, CfgBuild.BuildingType);
                uiSlot.SetData(this.MapBuilding, i, bAddSlot);
                ltSlot.Add(uiSlot);
            }
        }

        // The add-slot button shows only below slot_max, with the cash icon for money type 11 and
        // the coin icon otherwise, priced at init + plus × ex_c.
        if (SlotCount < CfgBuild.slot_max)
        {
            UIHelper.SetActive(rtAddSlot,true);
            imgAddSlotPriceType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, CfgBuild.slot_up_money_type == 11 ? "icon_cash30" : "icon_coin30");
							txtAddSlotPrice.text = (CfgBuild.slot_up_price_init + (CfgBuild.slot_up_price_plus * BuildingInfo.ex_c)).ToString();
        }
        else
        {
            UIHelper.SetActive(rtAddSlot, false);
        }
        
        //슬롯추가버튼 -> 제일밑
        rtAddSlot.SetAsLastSibling();
    }

    /// <summary> 생산 영역 초기화 </summary>
    protected virtual void InitProduct()
    {

        // Empties the scroller before refilling it.
        m_ReuseableScroller.Clear();

        switch (CfgBuild.BuildingType)
        {
            case EBuildingType.MINE:
                // Mine: one entry per product, grayed when the level is too low, each calling
                // OnButtonProduct on press.
                ltProduct = CfgBuildProduct.GetProductList(BuildingInfo.bNo, true);
                UIItemInfo itemInfo;
                for (int i = 0; i < ltProduct.Count; i++)
                {
                    itemInfo = new UIItemInfo();
                    itemInfo.index = i;
                    itemInfo.isSelect = false;
                    itemInfo.ItemNo = ltProduct[i].no;
                    itemInfo.checkRequireLevelGrayScale = true;
                    itemInfo.PointDownCallBack = OnButtonProduct;

                    m_ReuseableScroller.Add(itemInfo);
                }
                break;

            case EBuildingType.FARM:
                // Farm: only the first product's first needed material becomes an entry, with its
                // count shown. With no materials the method returns before the scroll and size
                // setup below.
                ltProduct = CfgBuildProduct.GetProductList(BuildingInfo.bNo, false);

                dtProductMaterial = CfgProductMaterial.GetNeedProduct(ltProduct[0].no);
                if (dtProductMaterial.Count == 0) { return; }

                itemInfo = new UIItemInfo();
                itemInfo.index = 0;
                itemInfo.isSelect = false;
                itemInfo.ItemNo = dtProductMaterial.Keys.ElementAtOrDefault(0);
                itemInfo.showCount = true;
                itemInfo.PointDownCallBack = OnButtonProduct;

                m_ReuseableScroller.Add(itemInfo);
                break;
        }

        // Scrolling turns on from 7 entries and the mask from 8. The background width covers at
        // most 7 entries, e.g. 4 entries give 4 × 110 + 78 = 518 and 10 give 848.
        m_ScrollRect.enabled = (m_ReuseableScroller.Count >= 7.0f);

        m_ReuseableScroller.FocusIndex(0);
        int count = m_ReuseableScroller.Count;
        if (count > 7)
        {
            count = 7;
            rectMask2D.enabled = true;
        }
        else
        {
            rectMask2D.enabled = false;
        }
        ScrollBG.sizeDelta = new Vector2(count * 110 + 78, ScrollBG.sizeDelta.y);
    }

    /// <summary> 생산 처리 </summary>
    public virtual void Production()
    {

    }

    /// <summary> 획득 처리 </summary>
    public virtual void Acquisition()
    {
        // Airport slots clear their flag and collect; other slots collect only when filled and no
        // longer producing.
        if (null == uiSelectedSlot)
            return;

        if (uiSelectedSlot.isAirport)
        {
            uiSelectedSlot.isAirport = false;
            uiSelectedSlot.Acquisition();
        }

        else if (uiSelectedSlot.IsEmpty == false && uiSelectedSlot.IsProduction == false)
            uiSelectedSlot.Acquisition();
    }

    /// <summary> 슬롯추가 버튼 이벤트 </summary>
    public virtual void OnButtonAddSlot()
    {
    }

    /// <summary> 슬롯 추가시 전달받는 이벤트 </summary>
    public virtual void OnMessageAddSlot(object param)
    {
        // Acts only on a message whose value converts to this building's bIdx.
        if (param == null)
            return;

        long bIdx = System.Convert.ToInt64(param);
        if (this.BuildingInfo.bIdx != bIdx)
            return;

        SlotCount = BuildingInfo.ex_c + 1;
        InitSlot(true);
    }

    /// <summary> 생산물 버튼 이벤트 </summary>
    public virtual void OnButtonProduct(UIItem uiItem)
    {
        // Ignored while the default animation plays; a low-level product only turns on its
        // remaining-count text.
        if (isPlayingDefaultAnimation)
            return;

        //생산레벨 낮음 처리
        if (null != uiItem && uiItem.IsLowLevel)
        {
            uiItem.showDesRemainCount = true;
            return;
        }

        uiSelectedItem = uiItem;
        uiSelectedItem.ItemImageable(false); ;
        // Turns off list scrolling and hides the picked item's image, then creates a 110-size
        // outlined copy on the BACK canvas, hidden at first, which the cursor carries in
        // PRODUCTION mode.
        m_ScrollRect.enabled = false;

        UIItem obj = UIItem.Create(SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.BACK));
        obj.SetItem(uiSelectedItem.ItemNo);
        obj.SetItemSize(Vector2.one * 110);
        obj.imgOutLine.enabled = true;
        UIHelper.SetActive(obj, false);

        TouchManager.Instance.SetCursorMode(ECursorMode.PRODUCTION);
        TouchManager.Instance.SetCusorFollowGameObject(obj.gameObject);

        if (CfgBuild.BuildingType == EBuildingType.FARM)
        {
            SoundManager.Play(ESoundEffect.FARM_COMMON_DRAG);
        }
        else if (CfgBuild.BuildingType == EBuildingType.MINE) //광산
        {
            // Mine drags show the time, materials, remaining count, and either the free text or
            // the coin price.
            obj.showDesTime = true;
            obj.showDesRequireItem = true;
            obj.showDesRemainCount = true;


            if (obj.cfgProduct.buy_price == 0)
                obj.showDesContent = Localize.GetValue("TXT_FREE");
            else
                obj.showDesContent = string.Format("<atlas=UI/Depth3/Depth3 sprite=icon_coin30 width=25 height=25> {0}", uiItem.cfgProduct.buy_price);

            obj.SetDescription(true);

            SoundManager.Play(ESoundEffect.MINE_DRAG);
        }
    }
    #endregion

    #region ITouchEvents

    public void OnClicked(Vector3 pos, bool isFirstTouchedUI) { }

    public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI) { }

    public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI) { }

    public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI)
    {
        isTouchMoved = false;

        // A touch that lands on no slot hides the selected slot's information.
        var elements = CommonHelper.GetGraphicRayCastHitComponentsInParent<UIProductionFacilitySlot>(pos);
        if (elements == null || elements.Count == 0)
        {
            if (null != uiSelectedSlot)
                uiSelectedSlot.ShowInfomation(false);
        }


    }

    public void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI)
    {
        // Cancel only drops the dragged product and restores its image.
        if (null != uiSelectedItem)
        {
            uiSelectedItem.ItemImageable(true);
            uiSelectedItem = null;
        }
    }

    public virtual void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI)
    {
        if (null != uiSelectedItem)
        {
            uiSelectedItem.ItemImageable(true);
            uiSelectedItem = null;
        }

        // Slot taps count only when this screen is UIManager's current UI and the touch did not
        // move.
        if (this != SingletoneObject<UIManager>.Instance.OpenCurrUI)
            return;

        if (isTouchMoved == false)
        {
            var elements = CommonHelper.GetGraphicRayCastHitComponentsInParent<UIProductionFacilitySlot>(pos);
            // Exactly one slot must be hit; a newly tapped slot hides the previous slot's
            // information before OnButtonSlot runs.
            if (elements != null && elements.Count == 1)
            {
                if (null != uiSelectedSlot && uiSelectedSlot != elements[0])
                {
                    uiSelectedSlot.ShowInfomation(false);
                }

                uiSelectedSlot = elements[0];
                uiSelectedSlot.OnButtonSlot();
            }
        }
    }
    /// <summary> 터치가 움직일 때 <para> 터치 영역이 RectMask2D 내부일 경우 유효 </para> </summary>
    public virtual void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
    {
        isTouchMoved = true;

        // 해당 개체에 정보 출력 상태 해제
        if (null != uiSelectedSlot)
        {
            // With a slot selected, the move is ignored unless this screen is the open parent UI
            // or UIDock is open.
            if (this != SingletoneObject<UIManager>.Instance.OpenParentUI && !SingletoneObject<UIManager>.Instance.IsOpenUI<UIDock>())
                return;
         
            uiSelectedSlot.ShowInfomation(false);
    }

        // The slot under the new position becomes selected, so dragging across slots collects each
        // one in NORMAL mode or starts production in PRODUCTION mode.
        var elements = CommonHelper.GetGraphicRayCastHitComponentsInParent<UIProductionFacilitySlot>(newPos);
        if (elements != null && elements.Count == 1)
        {
            uiSelectedSlot = elements[0];

            switch (TouchManager.CursorMode)
            {
                case ECursorMode.NORMAL:
                    Acquisition();
                    break;
                case ECursorMode.PRODUCTION:
                    Production();
                    break;
            }
        }
    }

    public void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI) { }

    #endregion

    public List<UIProductionFacilitySlot> getSlotList()
    {
        // Returns the live slot list itself.
        return ltSlot;
    }
}
