/*
 * Runs a production-facility panel made of three parts: a row of UIFactoryBox slots, a scrolling
 * list of products, and a handle that tweens between slots. SetData builds the slots from pooled
 * boxes, fills the product list, places the handle and prices the add-slot button. Pressing a
 * product in the list starts a drag with a copy of the item that follows the cursor. Dragging over
 * an eligible box calls Production, which deducts the materials and puts the product into that
 * box. The Notify methods move box references between ltSlot entries. Collected boxes are parked
 * in qIdleBox and later boxes shift down. A parked box is dropped back into the last slot. Touch
 * handlers and notifications share ltSlot, qIdleBox, uiSelectedItem and uiSelectedBox.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityCustomDebug;

//################################################################################
// UIFactory
//################################################################################
[UI(Type = typeof(UIFactory), UniqueID = "UIFactory", PrefabPath = "Depth2/UIFactory/UIFactory", IsObjectUI = true, IsMovable = true)]
public class UIFactory : UIObjectBehaviour, ITouchEvent
{
    private const string ATLAS = "UI/Depth2/ProductionFacility";
    private const int inputRange = 50;

    /// <summary>
    /// There is one entry per active slot, in index order. An entry's Box is null while its box is
    /// parked in qIdleBox, or after the box's reference has been shifted to the slot before it.
    /// </summary>
    private List<UIFactorySlot> ltSlot = new List<UIFactorySlot>();
    /// <summary>
    /// Holds every box ever created, in creation order. InitSlot reuses box i for slot i, and
    /// OnDisable hides them all rather than destroying them.
    /// </summary>
    private List<UIFactoryBox> ltBoxPool = new List<UIFactoryBox>();
    /// <summary>
    /// Holds boxes taken out of their slot when collection starts. They stay here until a
    /// notification for the last slot pops them back into it.
    /// </summary>
    private ListQueue<UIFactoryBox> qIdleBox = new ListQueue<UIFactoryBox>();
    private List<CfgProduct> ltProduct;
    private UIItem uiSelectedItem;
    private UIFactoryBox uiSelectedBox;
    /// <summary>
    /// Starts true, so a touch end with no preceding OnTouchBegan is not treated as a tap.
    /// OnTouchBegan sets it to false and OnTouchMoved sets it to true. Tap collection in
    /// OnTouchEnded runs only while it is still false.
    /// </summary>
    private bool isTouchMoved = true;

    //------------------------------------------------
    public RectTransform rtSlot;
    /// <summary>
    /// Its finished event, set in MoveHandle, is what starts production in the target box.
    /// </summary>
    public uTools.uTweenPosition tpHandle;

    //------------------------------------------------
    [Header("[Title]")]
    public Text txtTitle;

    //------------------------------------------------
    [Header("[Layout Group]")]
    public HorizontalLayoutGroup hlSlot;
    public HorizontalLayoutGroup hlSlotFrame;

    //------------------------------------------------
    [Header("[Add Slot]")]
    public RectTransform rtAddSlot;
    public Image imgAddSlotPriceType;
    public Text txtAddSlotPrice;

    //------------------------------------------------
    [Header("[Product List]")]
    public ReuseableScroller m_ReuseableScroller;
    public ScrollRect m_ScrollRect;
    public RectMask2D rectMask2D;
    public RectTransform ScrollBG;

    //------------------------------------------------
    public UIFactoryBox ProduceableBox
    {
        // Scans slots in index order and returns the first box that is present, empty, and neither
        // dropping nor moving. It returns null if no box qualifies. Example: slot 0 is moving and
        // slot 1 is empty and still, so slot 1's box is returned.
        get
        {
            UIFactoryBox uiBox = null;
            for (int i = 0; i < ltSlot.Count; ++i)
            {
                if (ltSlot[i].IsEmptyBox)
                {
                    continue;
                }

                if (ltSlot[i].Box.IsEmpty &&
                    ltSlot[i].Box.IsDrop == false && ltSlot[i].Box.IsMove == false)
                {
                    uiBox = ltSlot[i].Box;
                    break;
                }
            }

            return uiBox;
        }
    }

    //------------------------------------------------
    public int SlotCount
    {
        // The setter stores the extra count ex_c, not the total, and the getter adds slot_init
        // back. Example: slot_init 2 and ex_c 1 give 3; after OnMessageAddSlot sets ex_c + 1, it
        // gives 4.
        set { BuildingInfo.ex_c = value; }
        get { return CfgBuild.slot_init + BuildingInfo.ex_c; }
    }

    //------------------------------------------------
    private void Awake()
    {
        // Falls back to the shared item prefab only when the scroller has no preset assigned in
        // the inspector.
        if (null == m_ReuseableScroller.itemPreset)
        {
            GameObject itemSrc = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UIItem");
            m_ReuseableScroller.itemPreset = itemSrc;
        }
    }

    //------------------------------------------------
    protected override void OnEnable()
    {
        // A single touch keeps drag and tap tracking on one pointer. OnDisable turns multi-touch
        // back on.
        UnityEngine.Input.multiTouchEnabled = false;

        base.OnEnable();
        // ADD_SLOT messages are routed to OnMessageAddSlot. The touch listener is what feeds the
        // ITouchEvent methods below, and it is removed again in OnDisable.
        MessageManager.AddObserver("ADD_SLOT", "OnMessageAddSlot", this.gameObject);
        TouchManager.AddListenerTouchEvent(this);
    }

    //------------------------------------------------
    protected override void OnDisable()
    {
        base.OnDisable();
        UnityEngine.Input.multiTouchEnabled = true;

        // Slot state is dropped but the boxes stay in ltBoxPool, hidden below, so the next
        // InitSlot reuses them instead of instantiating new ones.
        ltSlot.Clear();
        qIdleBox.Clear();

        // Removes any pending MoveHandle callback and stops the tween, so production cannot start
        // in a box after the panel has closed.
        tpHandle.ClearFinishedEvent();
        tpHandle.enabled = false;

        for (int i = 0; i < ltBoxPool.Count; ++i)
        {
            UIHelper.SetActive(ltBoxPool[i], false);
        }

        // 일감이 남은게 있다면 반복 업그레이드에 빌딩 정보를 추가한다.
        if (BuildingInfo != null && BuildingInfo.qu.Count > 0)
        {
            // This pairs with RemoveUpdateMapBuilding in SetData. The building is handed to the
            // controller only while this panel is closed and its queue still holds work.
            SingletoneObject<BuildingController>.Instance.AddUpdateMapBuilding(this.MapBuilding);
        }

        TouchManager.RemoveListenerTouchEvent(this);
    }

    //------------------------------------------------
    public override void SetData(MapBuilding mapBuilding)
    {
        // 건물 정보 셋팅
        base.SetData(mapBuilding);

        // 업그레이드된 빌딩만 정보 갱신
        SingletoneObject<BuildingController>.Instance.RemoveUpdateMapBuilding(mapBuilding);

        // 제목
        txtTitle.text = CfgBuild.LocalizeName;

        // 상품 리스트
        StartCoroutine(InitSlot());

        // 상품 정보
        InitProduct();

        // 핸들
        StartCoroutine(SetHandle());

        // 슬릇 추가
        if (SlotCount < CfgBuild.slot_max)
        {
            // SetAsLastSibling keeps the add button after the slot boxes. Money type 11 shows the
            // cash icon and any other type shows the coin icon. Price = slot_up_price_init +
            // slot_up_price_plus * ex_c; for example init 100, plus 50 and ex_c 2 give 200.
            UIHelper.SetActive(rtAddSlot, true);
            rtAddSlot.SetAsLastSibling();
            imgAddSlotPriceType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, (11 == CfgBuild.slot_up_money_type) ? "icon_cash30" : "icon_coin30");
            txtAddSlotPrice.text = (CfgBuild.slot_up_price_init + CfgBuild.slot_up_price_plus * BuildingInfo.ex_c).ToString();
        }
        else
        {
            UIHelper.SetActive(rtAddSlot, false);
        }
    }

    //------------------------------------------------
    private IEnumerator InitSlot()
    {
        // The layout group positions the boxes for one frame and is then switched off. After that,
        // changes to the boxes' anchored positions are not recomputed by the layout.
        hlSlot.enabled = true;
        hlSlotFrame.childControlWidth = true;


        // 슬롯 초기화
        ltSlot.Clear();
        // A box is created only when the slot count exceeds the pool size. Otherwise pooled box i
        // is reactivated and rebound to slot i.
        for (int i = 0; i < SlotCount; ++i)
        {
            // Box
            UIFactoryBox uiBox = null;
            if (ltBoxPool.Count > i)
            {
                uiBox = ltBoxPool[i];
                UIHelper.SetActive(uiBox, true);
            }
            else
            {
                uiBox = CreateBox();
            }
            uiBox.SetData(MapBuilding, i);

            // Slot
            ltSlot.Add(new UIFactorySlot(i, uiBox));
        }

        // 이 코드가 없으면 버벅거리는 현상이 생김
        yield return new WaitForEndOfFrame();

        hlSlot.enabled = false;
        hlSlotFrame.childControlWidth = false;
    }

    //------------------------------------------------
    protected virtual void InitProduct()
    {
        // The visible width is capped at 7 items: width = min(count, 7) * 120 + 60. Five products
        // give 660. Ten products give 900, with the mask enabled to clip the rest.
        ltProduct = CfgBuildProduct.GetProductList(BuildingInfo.bNo, true);

        int slotCount = ltProduct.Count;
        if (slotCount > 7f)
        {
            slotCount = 7;
            rectMask2D.enabled = true;
        }
        else
        {
            rectMask2D.enabled = false;
        }

        ScrollBG.sizeDelta = new Vector2(slotCount * 120 + 60, ScrollBG.sizeDelta.y);

        // Focusing index 0 before clearing and again after refilling resets the list to its start.
        m_ReuseableScroller.FocusIndex(0);
        m_ReuseableScroller.Clear();

        UIItemInfo itemInfo;
        for (int i = 0; i < ltProduct.Count; ++i)
        {
            itemInfo = new UIItemInfo();
            itemInfo.index = i;
            itemInfo.isSelect = false;
            itemInfo.ItemNo = ltProduct[i].no;
            itemInfo.checkRequireLevelGrayScale = true;
            // Pressing an item starts the drag through OnButtonProduct.
            itemInfo.PointDownCallBack = OnButtonProduct;

            m_ReuseableScroller.Add(itemInfo);
        }

        m_ScrollRect.enabled = (m_ReuseableScroller.Count >= 7f);
        m_ReuseableScroller.FocusIndex(0);
    }

    //------------------------------------------------
    public virtual void OnButtonProduct(UIItem uiItem)
    {
        // Does nothing while the default animation plays. A low-level item only shows its
        // description with the remaining count. Otherwise the new item's list icon is hidden and
        // the previous one's is restored. Scrolling is turned off so the drag does not scroll the
        // list. A 110-size copy is created on the BACK canvas and set to follow the cursor in
        // PRODUCTION cursor mode.
        if (isPlayingDefaultAnimation)
        {
            return;
        }

        if (null != uiItem && uiItem.IsLowLevel)
        {
            uiItem.showDesRemainCount = true;
            uiItem.SetDescription();
            return;
        }

        if (null != uiSelectedItem)
        {
            uiSelectedItem.ItemImageable(true);
        }

        uiSelectedItem = uiItem;
        uiSelectedItem.ItemImageable(false);
        m_ScrollRect.enabled = false;

        UIItem uiTouchItem = UIItem.Create(SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.BACK));
        uiTouchItem.SetItem(uiSelectedItem.ItemNo);
        uiTouchItem.SetItemSize(Vector2.one * 110f);
        uiTouchItem.imgOutLine.enabled = true;
        UIHelper.SetActive(uiTouchItem, false);

        SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.PRODUCTION);
        SingletoneObject<TouchManager>.Instance.SetCusorFollowGameObject(uiTouchItem.gameObject);

        uiTouchItem.showDesTime = true;
        uiTouchItem.showDesRequireItem = true;
        uiTouchItem.showDesRemainCount = true;
        uiTouchItem.SetDescription();

        SoundManager.Play(ESoundEffect.FACTORY_DRAG);
    }

    //------------------------------------------------
    public void OnButtonAddSlot()
    {
        // The add-slot request is sent through Operation. The slot count and layout on this panel
        // change only when OnMessageAddSlot receives ADD_SLOT for this building.
        if (SlotCount == CfgBuild.slot_max)
        {
            return;
        }

        UIAddSlot.Show("TXT_ADD_SLOT_DES_FACTORY", CfgBuild.slot_up_money_type, (CfgBuild.slot_up_price_init + (CfgBuild.slot_up_price_plus * BuildingInfo.ex_c)), () =>
        {
            Operation.FactoryAddSlot(BuildingInfo.bIdx);
        }, null, BuildingInfo.bIdx);
    }

    //------------------------------------------------
    public void OnMessageAddSlot(object param)
    {
        if (param == null)
        {
            return;
        }

        // The parameter is read as the building index. Messages for any other building are
        // ignored.
        long bIdx = Convert.ToInt64(param);
        if (BuildingInfo.bIdx != bIdx)
        {
            return;
        }

        SlotCount = BuildingInfo.ex_c + 1;

        // 슬릇 초기화 시본다.
        StartCoroutine(InitSlot());
        // InitSlot runs synchronously up to its first yield and rebuilds ltSlot in that time.
        // SetHandle starts afterwards, so its scan already sees the new slots.
        StartCoroutine(SetHandle());

        // 슬릇 추가
        if (SlotCount < CfgBuild.slot_max)
        {
            UIHelper.SetActive(rtAddSlot, true);
            rtAddSlot.SetAsLastSibling();
            imgAddSlotPriceType.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, (11 == CfgBuild.slot_up_money_type) ? "icon_cash30" : "icon_coin30");
            txtAddSlotPrice.text = (CfgBuild.slot_up_price_init + CfgBuild.slot_up_price_plus * BuildingInfo.ex_c).ToString();
        }
        else
        {
            UIHelper.SetActive(rtAddSlot, false);
        }


    }

    //------------------------------------------------
    public UIFactoryBox CreateBox()
    {
        // Each instance is parented under rtSlot and named after its pool index, so the first box
        // is named "0".
        string prefabPath = "Base/UI/Depth2/UIFactory/UIFactoryBox";
        GameObject pref = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(prefabPath);
        GameObject instance = GameObject.Instantiate(pref) as GameObject;
        UIHelper.SetParent(instance, rtSlot);
        instance.name = ltBoxPool.Count.ToString();
        UIFactoryBox box = instance.GetComponent<UIFactoryBox>();
        ltBoxPool.Add(box);

        return box;
    }

    //------------------------------------------------
    public IEnumerator SetHandle()
    {
        // Picks the last slot whose box is producing, because the loop does not break. If no box
        // is producing, it uses slot qu.Count - 1, or slot 0 when the queue is empty. Example:
        // three queued products and none producing give slot 2. This indexing needs at least one
        // slot, and a queue no longer than ltSlot.
        UIFactorySlot targetSlot = null;
        for (int i = 0; i < ltSlot.Count; ++i)
        {
            if (ltSlot[i].IsEmptyBox)
            {
                continue;
            }

            if (ltSlot[i].Box.IsProduction)
            {
                targetSlot = ltSlot[i];
            }
        }

        if (targetSlot == null)
        {
            if (BuildingInfo.qu.Count > 0)
            {
                targetSlot = ltSlot[BuildingInfo.qu.Count - 1];
            }
            else
            {
                targetSlot = ltSlot[0];
            }
        }

        // Waiting until the end of the frame lets the layout place the boxes before the handle
        // copies a box position.
        yield return new WaitForEndOfFrame();

        tpHandle.rectTransform.anchoredPosition = targetSlot.Box.rectTransform.anchoredPosition;

        // If the target is producing, the handle hides and the box continues its production.
        // Otherwise the handle is shown resting at the target.
        if (targetSlot.Box.IsProduction)
        {
            UIHelper.SetActive(tpHandle, false);
            targetSlot.Box.Production();
        }
        else
        {
            UIHelper.SetActive(tpHandle, true);
        }

        yield return null;
    }

    //------------------------------------------------
    public void MoveHandle(UIFactoryBox targetBox)
    {
        // Tweens from the handle's current position to the target box. When the tween finishes,
        // the box starts production and the handle hides and snaps to the box. The event list is
        // then cleared so the next MoveHandle does not add to old callbacks.
        UIHelper.SetActive(tpHandle, true);
        tpHandle.from = tpHandle.rectTransform.anchoredPosition;
        tpHandle.to = targetBox.rectTransform.anchoredPosition;
        tpHandle.AddFinishedEvent(() =>
        {
            targetBox.StartProduction();

            // 핸들 초기화
            UIHelper.SetActive(tpHandle, false);
            tpHandle.rectTransform.anchoredPosition = targetBox.rectTransform.anchoredPosition;
            tpHandle.ClearFinishedEvent();
        });
        tpHandle.enabled = true;
    }

    //------------------------------------------------
    private IEnumerator _SearchHandleTarget(int slotIndex)
    {
        // Waits one frame so positions are settled, then snaps the handle to the given slot. If a
        // later queued slot exists, the handle tweens to the first later box that is idle for
        // production or producing. Example: slotIndex 0 with qu.Count 3 scans from slot 1 onward.
        yield return new WaitForEndOfFrame();

        // 핸들 위치 강제로 설정
        tpHandle.rectTransform.anchoredPosition = ltSlot[slotIndex].Box.rectTransform.anchoredPosition;

        if (slotIndex + 1 >= BuildingInfo.qu.Count)
        {
            // 핸들 이동할 필요 없이 다음 슬롯은 예약된 슬롯이 없다면
            UIHelper.SetActive(tpHandle, true);
        }
        else
        {
            // 다음 슬롯으로 핸들 이동할 슬롯이 있는지 찾는다.
            // 핸들이 다음 슬롯으로 이동하기 전 백그라운드에선 다음 생산 시도중
            for (int i = slotIndex + 1; i < ltSlot.Count; ++i)
            {
                if (ltSlot[i].IsEmptyBox)
                {
                    continue;
                }

                if (ltSlot[i].Box.IsProductionIdle || ltSlot[i].Box.IsProduction)
                {
                    MoveHandle(ltSlot[i].Box);
                    yield break;
                }
            }

            // 이동할 핸들이 없다면 일단 핸들 표시
            UIHelper.SetActive(tpHandle, true);
        }
    }

    //------------------------------------------------
    public void SearchHandleTarget(int slotIndex)
    {
        // The coroutine runs on this component, so it stops if this object is deactivated.
        StartCoroutine(_SearchHandleTarget(slotIndex));
    }

    //------------------------------------------------
    public void Production()
    {
        // uiSelectedBox comes from OnTouchMoved and must be empty, otherwise the selection is
        // simply dropped. pNo and the material tables are captured first, so the dialog callbacks
        // still work after uiSelectedItem is cleared below. Without shortages, each material is
        // deducted and the product is input with true. With shortages, the lack dialog's first
        // callback deducts and inputs with false, and its second callback hides the box label.
        if (null == uiSelectedBox || uiSelectedBox.IsEmpty == false)
        {
            uiSelectedBox = null;
            return;
        }

        int pNo = uiSelectedItem.ItemNo;
        Dictionary<int, int> dtNeedItem = CfgProductMaterial.GetNeedProduct(pNo);
        Dictionary<int, int> dtLackItem = CfgProductMaterial.GetLackProduct(pNo);

        if (dtLackItem.Count == 0)
        {
            // 생산 품목에 필요한 재료 차감
            foreach (KeyValuePair<int, int> item in dtNeedItem)
            {
                SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, false);
            }

            // 공장에 제품 넣기
            uiSelectedBox.InputItem(pNo, true);
            uiSelectedBox = null;
        }
        else
        {
            // 재료 부족 경고
            SingletoneObject<TouchManager>.Instance.CursorFollowGameObjectClear();
            if (null != uiSelectedItem)
            {
                uiSelectedItem.ItemImageable(true);
                uiSelectedItem = null;
            }

            UILackOfItem.Show(dtLackItem, () =>
            {
                // 생산 품목에 필요한 재료 차감
                foreach (KeyValuePair<int, int> item in dtNeedItem)
                {
                    SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, false);
                }

                // 공장에 제품 넣기
                uiSelectedBox.InputItem(pNo, false);
                uiSelectedBox = null;
            }, () =>
            {
                // 확인 눌렀을 경우
                uiSelectedBox.ShowProductOnBoxLabel(false);
                uiSelectedBox = null;
            }
            , ELackOfItemKind.Base);

        }
    }

    //------------------------------------------------
    public void NotifyAcquisitionStart(int slotIndex)
    {
        // 줍기의 시작이면 포지션 고정을 위해 대기열에 보관
        qIdleBox.Push(ltSlot[slotIndex].Box);
        // The box now exists only in qIdleBox until NotifyAcquisitionEnd or NotifyMoveStart pops
        // it into the last slot.
        ltSlot[slotIndex].Box = null;
    }

    //------------------------------------------------
    public void NotifyAcquisitionEnd(int slotIndex)
    {
        // For a slot other than the last, the box in slotIndex + 1 is asked to move into
        // slotIndex. For the last slot, a parked box is popped into it and dropped to SlotCount -
        // 1. Example with 4 slots: an end at 1 moves slot 2's box to 1, and an end at 3 drops a
        // queued box into 3.
        if (slotIndex < ltSlot.Count - 1)
        {
            // 박스 이동할 슬롯이 없으면, 모두 빈박스 이거나 이동 또는 드랍
            if (ltSlot[slotIndex + 1].IsEmptyBox ||
                ltSlot[slotIndex + 1].Box.IsMove ||
                ltSlot[slotIndex + 1].Box.IsDrop)
            {
                return;
            }

            // 하나라도 정상이면 이동
            ltSlot[slotIndex + 1].Box.Move(slotIndex);
        }
        else
        {
            // 슬롯의 맨 마지막에 도착했으면 맨 앞으로 다시 드랍 해준다.
            if (qIdleBox.Count <= 0)
            {
                return;
            }

            ltSlot[slotIndex].Box = qIdleBox.Pop();
            ltSlot[slotIndex].Box.Drop(SlotCount - 1);
        }
    }

    //------------------------------------------------
    public void NotifyMoveStart(int slotIndex)
    {
        // The moving box's reference shifts from slotIndex to slotIndex - 1, so slotIndex must be
        // at least 1. When the next slot holds an idle box, that box is started into slotIndex,
        // which chains the moves. For the last slot, the shift and the re-drop happen only when
        // qIdleBox holds a box.
        if (slotIndex < ltSlot.Count - 1)
        {
            if (ltSlot[slotIndex + 1].IsEmptyBox ||
                ltSlot[slotIndex + 1].Box.IsMove ||
                    (slotIndex + 1 == ltSlot.Count - 1 && ltSlot[slotIndex + 1].Box.IsDrop))
            {
                // 다음 슬롯(앞칸)이 비어있거나, 이동 또는 맨 앞 슬롯일때 이동하는 칸이 생산하려는 드랍이면 자리만 바꿈
                ltSlot[slotIndex - 1].Box = ltSlot[slotIndex].Box;
                ltSlot[slotIndex].Box = null;
            }
            else
            {
                // 이동중인 칸을 자리 바꾸고 이동중인 다음 슬롯(앞칸) 이동
                ltSlot[slotIndex - 1].Box = ltSlot[slotIndex].Box;
                ltSlot[slotIndex].Box = null;
                ltSlot[slotIndex + 1].Box.Move(slotIndex);
            }
        }
        else
        {
            // 슬롯의 맨 마지막에서 이탈했으면 맨 앞으로 드랍
            if (qIdleBox.Count <= 0)
            {
                return;
            }

            // 생산된 앞시람을 당겨준다.
            ltSlot[slotIndex - 1].Box = ltSlot[slotIndex].Box;
            ltSlot[slotIndex].Box = qIdleBox.Pop();
            ltSlot[slotIndex].Box.Drop(SlotCount - 1);
        }
    }

    //------------------------------------------------
    public void NotifyMoveEnd(int slotIndex)
    {
        // When a move ends next to a vacant lower slot and this slot holds a box, the box takes
        // one more step down.
        if (slotIndex > 0 && ltSlot[slotIndex - 1].IsEmptyBox && ltSlot[slotIndex].IsEmptyBox == false)
        {
            ltSlot[slotIndex].Box.Move(slotIndex - 1);
        }
    }

    //------------------------------------------------
    public void NotifyDropStart(int slotIndex)
    {

    }

    //------------------------------------------------
    public void NotifyDropEnd(int slotIndex)
    {
        // The dropped box was placed in ltSlot[slotIndex] before Drop was called, so it steps down
        // whenever the slot below is vacant.
        if (slotIndex > 0 && ltSlot[slotIndex - 1].IsEmptyBox)
        {
            ltSlot[slotIndex].Box.Move(slotIndex - 1);
        }
    }

    //------------------------------------------------
    #region ITouchEvent implementations
    public void OnClicked(Vector3 pos, bool isFirstTouchedUI) { }
    public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI) { }
    public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI) { }

    //------------------------------------------------
    public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI)
    {
        // Marks a new gesture as a possible tap until OnTouchMoved reports movement.
        isTouchMoved = false;
    }

    //------------------------------------------------
    public void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI)
    {
        // Restores the list icon of the dragged item so it is visible again in the list.
        if (null != uiSelectedItem)
        {
            uiSelectedItem.ItemImageable(true);
            uiSelectedItem = null;
        }
    }

    //------------------------------------------------
    public void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI)
    {
        // 클릭시 수령 감지
        if (false == isTouchMoved)
        {
            // A tap collects only when exactly one box is hit and it can be collected. Storage
            // room for product_cnt is checked first, and the storage-full panel opens only if it
            // is not already open.
            List<UIFactoryBox> listUIFactoryBox = CommonHelper.GetGraphicRayCastHitComponentsInParent<UIFactoryBox>(pos);
            if (listUIFactoryBox != null && listUIFactoryBox.Count == 1 && listUIFactoryBox[0].PosibleAcquisition)
            {
                if (SingletoneObject<UserManager>.Instance.CheckPosibleAddItem(listUIFactoryBox[0].cfgProduct.product_cnt))
                {
                    listUIFactoryBox[0].Acquisition();
                }
                else
                {
                    // 가득찾음 경고
                    if (!SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorageFull>())
                    {
                        SingletoneObject<UIManager>.Instance.Show<UIStorageFull>();
                    }
                }
            }
        }

        // Any touch end finishes a product drag by restoring the list item's icon.
        if (null != uiSelectedItem)
        {
            uiSelectedItem.ItemImageable(true);
            uiSelectedItem = null;
        }
    }

    //------------------------------------------------
    public void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
    {
        isTouchMoved = true;

        // While a box is already selected and another UI is the open parent, such as the lack
        // dialog, this return keeps uiSelectedBox from being overwritten before that dialog's
        // callbacks use it.
        if (null != uiSelectedBox && SingletoneObject<UIManager>.Instance.OpenParentUI != this)
        {
            return;
        }

        List<UIFactoryBox> listUIFactoryBox = CommonHelper.GetGraphicRayCastHitComponentsInParent<UIFactoryBox>(newPos);
        if (listUIFactoryBox != null && listUIFactoryBox.Count == 1)
        {
            uiSelectedBox = listUIFactoryBox[0];

            if (null != uiSelectedBox)
            {
                // In NORMAL mode, dragging across collectable boxes collects them one by one. In
                // PRODUCTION mode, slot 0 accepts a product when it is empty. A slot n > 0 accepts
                // one only when slot n - 1 holds a box that is not empty and slot n's box is
                // empty. Example: slot 0 filled and slots 1 and 2 empty means dragging over 2 does
                // nothing and dragging over 1 produces.
                switch (TouchManager.CursorMode)
                {
                    case ECursorMode.NORMAL:
                        if (uiSelectedBox.PosibleAcquisition)
                        {
                            if (uiSelectedBox.cfgProduct != null)
                            {
                                if (SingletoneObject<UserManager>.Instance.CheckPosibleAddItem(uiSelectedBox.cfgProduct.product_cnt))
                                {
                                    uiSelectedBox.Acquisition();
                                }
                                else
                                {
                                    // 가득찾음 경고
                                    if (!SingletoneObject<UIManager>.Instance.IsOpenUI<UIStorageFull>())
                                    {
                                        SingletoneObject<UIManager>.Instance.Show<UIStorageFull>();
                                    }
                                }
                            }
                            else
                            {
                                HDebug.SLogError("cfgProduct 값이 null이다.");
                            }
                        }
                        break;

                    case ECursorMode.PRODUCTION:
                        if (uiSelectedItem != null) 
                        {
                            uiSelectedItem.SetDescription(false);
                        }
                        else
                        {
                            HDebug.SLogError("uiSelectedItem 값이 null이다.");
                        }

                        if (uiSelectedBox.SlotIndex == 0)
                        {
                            // 꽉 차있으면 대기열에 넣어준다.
                            if (ltSlot[uiSelectedBox.SlotIndex] == null || ltSlot[uiSelectedBox.SlotIndex].Box == null)
                            {
                                HDebug.LogError("현재 박스 슬롯이 null이거나 Box가 null 이다.");
                                return;
                            }
                            if (ltSlot[uiSelectedBox.SlotIndex].Box.IsEmpty == true)
                            {
                                // 생산
                                Production();
                            }
                        }
                        else if (uiSelectedBox.SlotIndex > 0)
                        {
                            if (ltSlot[uiSelectedBox.SlotIndex - 1] == null || ltSlot[uiSelectedBox.SlotIndex - 1].Box == null)
                            {
                                HDebug.LogError("앞에 박스 슬롯이 null이거나 Box가 null 이다.");
                                return;
                            }
                            if (ltSlot[uiSelectedBox.SlotIndex] == null || ltSlot[uiSelectedBox.SlotIndex].Box == null)
                            {
                                HDebug.LogError("현재 박스 슬롯이 null이거나 Box가 null 이다.");
                                return;
                            }
                            // 앞박스 생산 완료 && 현재 박스가 비어 있으면 
                            if (ltSlot[uiSelectedBox.SlotIndex - 1].Box.IsEmpty == false &&
                                ltSlot[uiSelectedBox.SlotIndex].Box.IsEmpty == true)
                            {
                                // 생산
                                Production();
                            }
                        }
                        break;
                }
            }
            else
            {
                HDebug.SLogError("uiSelectedBox 값이 null이다.");
            }
            
        }
    }

    //------------------------------------------------
    public void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI) { }
    #endregion
}
