/*
 * Lists the owned dragons in a reusable scroller, sorted by weighted score, and either forwards a
 * clicked dragon to a touch callback or lets the user drag a dragon onto registered drop rects.
 * Button handlers set selectDragon, and the touch callbacks read it, start the drag, and clear it
 * when the touch ends. While the component is enabled it listens for touches and for the
 * "UPDATE_UI_DRAGON" message, which rebuilds the list with the last sort attribute. SetData must
 * run with drag mode on before SetDragPoint, because drop points are ignored otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a drop-target rect with the callback that receives the dragged dragon when it is released
/// inside that rect.
/// </summary>
public class DragAttachInfo
{
    public RectTransform rtAttach;
    public Action<DragonInfo> dragEndEvent;
}
/// <summary>
/// 드래곤 편성 탭 컨트롤
/// </summary>
public class UIDragonPlacement : MonoBehaviour, ITouchEvent
{
    private Action<DragonInfo> touchEvent;
    /// <summary>
    /// Holds a copy of the controller's list, so sorting here does not reorder the source list.
    /// </summary>
    private List<DragonInfo> ltDragon = new List<DragonInfo>();
    private UIDragon selectDragon;
    private int? sortFirstAttribute = null;                                   // 소팅을 합니다
    /// <summary>
    /// Points accumulate across calls, and SetData does not clear them.
    /// </summary>
    private List<DragAttachInfo> ltDragAttachInfo = new List<DragAttachInfo>();

    public ReuseableScroller    m_ReuseableScroller;
    public ScrollRect           m_ScrollRect;
    public GameObject[]         Arrows;

    public bool                 isDragMode;                                     // 드래그 모드 유무

    protected string prefabPath = "Base/UI/Depth2/UIDragonManagement/UIDragon";

    private void Awake()
    {
        InitPrefab();
    }

    private void OnEnable()
    {
        // Multi-touch is turned off only while this panel is enabled, and OnDisable turns it back
        // on.
        Input.multiTouchEnabled = false;
        TouchManager.AddListenerTouchEvent(this);
        // The message manager calls UpdateUI by name, so renaming that method breaks the refresh.
        MessageManager.AddObserver("UPDATE_UI_DRAGON", "UpdateUI", gameObject);
    }
    private void OnDisable()
    {
        Input.multiTouchEnabled = true;
        TouchManager.RemoveListenerTouchEvent(this);
        MessageManager.RemoveObserver(gameObject);
    }
    private void UpdateUI()
    {
        // When the list was built without an attribute, it is rebuilt without one.
        if (sortFirstAttribute != null)
        {
            RefreshDragonList(sortFirstAttribute);
        }
        else
        {
            RefreshDragonList(null);
        }
    }
    protected void InitPrefab()
    {
        // The item prefab is loaded only once, on the first Awake that finds no preset.
        if (m_ReuseableScroller.itemPreset == null)
        {// 프리팹을 로드 하지 않았다면
            GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(prefabPath);
            m_ReuseableScroller.itemPreset = goPrefab;
        }
    }
    /////////////////////////////////////////////////////////////

    public void SetData(bool isDragMode, int? sortFirstAttribute = null)
    {
        // The mode is stored before the refresh because RefreshDragonList picks each element's
        // callback from it.
        this.isDragMode = isDragMode;
        selectDragon = null;
        RefreshDragonList(sortFirstAttribute);
    }
    public void SetDragPoint(RectTransform rtAttach, Action<DragonInfo> dragEndEvent)
    {
        // Outside drag mode the point is dropped silently.
        if (isDragMode == false) return;
        DragAttachInfo t = new DragAttachInfo();
        t.rtAttach = rtAttach;
        t.dragEndEvent = dragEndEvent;
        ltDragAttachInfo.Add(t);
    }
    public void SetTouchEvent(Action<DragonInfo> touchEvent)
    {
        this.touchEvent = touchEvent;
    }
    public void RefreshDragonList(int? sortFirstAttribute = null)
    {
        this.sortFirstAttribute = sortFirstAttribute;
        ltDragon = new List<DragonInfo>(SingletoneObject<DragonController>.Instance.HaveDragonInfoList);
        // The list is sorted by score, highest first. A dragon in use loses 1000000, so it falls
        // to the bottom. A matching attribute adds 100000, each rarity step adds 10000, each level
        // adds 1000, and dNo mod 5000 is added last. For example, an unused dragon of rarity 3,
        // level 10 and dNo 5012 scores 30000 + 10000 + 12 = 40012, or 140012 when its attribute
        // matches.
        ltDragon.Sort((DragonInfo x, DragonInfo y) =>
        {
            int xBaseValue = 0;
            int yBaseValue = 0;
            xBaseValue = x.IsUse ? -1000000 : 0;
            yBaseValue = y.IsUse ? -1000000 : 0;

            if (sortFirstAttribute != null)
            {
                xBaseValue = x.CfgDragon.attribute == sortFirstAttribute.Value ? xBaseValue + 100000 : xBaseValue;
                yBaseValue = y.CfgDragon.attribute == sortFirstAttribute.Value ? yBaseValue + 100000 : yBaseValue;
            }

            xBaseValue += x.Rarity * 10000;
            yBaseValue += y.Rarity * 10000;
            xBaseValue += x.lv * 1000;
            yBaseValue += y.lv * 1000;
            xBaseValue += x.dNo % 5000;
            yBaseValue += y.dNo % 5000;

            return yBaseValue - xBaseValue;
        });

        // 스크롤하여 이동할 수 있는지
        m_ScrollRect.enabled = ltDragon.Count > 6f;

        // 스크롤을 clear 한다.
        m_ReuseableScroller.Clear();
        // Each element gets its list index and either a press handler in drag mode or a click
        // handler otherwise, never both.
        for (int i = 0; i < ltDragon.Count; i++)
        {
            UIDragonInfo dataElement = new UIDragonInfo();
            dataElement.index = i;
            dataElement.info = ltDragon[i];
            if (isDragMode == true) {
                dataElement.OnButtonDown = OnButtonDownDragon;
            }
            else {
                dataElement.OnButtonClick = OnButtonClickDragon;
            }
            m_ReuseableScroller.Add(i, dataElement);
        }

        // The arrows are shown only when scrolling is enabled, which needs more than six dragons.
        for (int i = 0; i < Arrows.Length; i++)
        {
            Arrows[i].SetActive(m_ScrollRect.enabled);
        }
    }
    /// <summary>
    /// A dragon in use cannot be picked for dragging. Pressing it clears any selection.
    /// </summary>
    public void OnButtonDownDragon(UIDragon dragon)
    {
        if (dragon.DragonInfo.IsUse == true)
        {
            selectDragon = null;
            return;
        }
        selectDragon = dragon;
        selectDragon.OnSetting(dragon.UIDragonInfo);
    }
    /// <summary>
    /// SetTouchEvent must have been called before a click lands here, because the callback is
    /// invoked without a null check.
    /// </summary>
    public void OnButtonClickDragon(UIDragon dragon)
    {
        if (dragon.DragonInfo.IsUse == true)
        {
            selectDragon = null;
            return;
        }
        selectDragon = dragon;
        touchEvent(dragon.DragonInfo);
    }
    /// <summary>
    /// Returns the first attach rect that contains the mouse position, checked against the UI
    /// camera. On a miss it returns false with Index set to -1.
    /// </summary>
    private bool CheckDropPos(ref int Index)
    {
        for (int i = 0; i < ltDragAttachInfo.Count; i++)
        {
            RectTransform rt = ltDragAttachInfo[i].rtAttach;
            Vector3 vMouse = Input.mousePosition;
            bool isHover = RectTransformUtility.RectangleContainsScreenPoint(rt, vMouse, UIHelper.UICamera);
            if (isHover)
            {
                Index = i;
                return true;
            }
        }
        Index = -1;
        return false;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    #region interface method
    public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI)
    {
        if (TouchManager.CursorMode != ECursorMode.EMPTY)
        { // 이동 모드라면 처리 할 필요 없음
            return;
        }
        // The multi-touch confirm flag is raised only when a dragon was pressed first.
        if (selectDragon != null)
            TouchManager.IsMultiTouchConfirmState = true;
    }
    public void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
    {
        if (isDragMode == false || TouchManager.CursorMode != ECursorMode.EMPTY || null == selectDragon)
        { // 이동 모드라면 처리 할 필요 없음
            return;
        }

        // The drag starts only when UIHelper.CheckPickItem reports true for the new position
        // against the selected element.
        bool isOverDrag = UIHelper.CheckPickItem(100 , 50, newPos, selectDragon.transform);
        if (isOverDrag == true)
        {
            selectDragon.SetActiveContent(false);
            // The scroll position is clamped and scrolling is stopped, so the list does not move
            // while the dragon is dragged.
            m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp(m_ScrollRect.horizontalNormalizedPosition, 0, 1);
            m_ScrollRect.enabled = false;
            // The copy that follows the cursor is created on the back canvas and starts hidden.
            // Switching the cursor mode to DRAGON makes later move events return early, so only
            // one copy is made per drag.
            UIDragon useDragon = UIDragon.Create(SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.BACK));
            useDragon.OnSetting(selectDragon.UIDragonInfo);
            UIHelper.SetActive(useDragon, false);

            SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.DRAGON);
            SingletoneObject<TouchManager>.Instance.SetCusorFollowGameObject(useDragon.gameObject, new Vector3(1,1,1));
        }
    }
    public void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI)
    {
        if (null == selectDragon) return;
        // The element's icon is restored whether or not the drop hits a target.
        selectDragon.SetActiveContent(true);

        // 허용 범위 안에 있는지 확인하고 있다면 범위 안에서 Object 를 보여준다.
        int Index = -1;
        // Only the first matching drop rect fires its callback, and a release outside every rect
        // fires none.
        if (CheckDropPos(ref Index) == true)
        {
            if (ltDragAttachInfo[Index].dragEndEvent != null) ltDragAttachInfo[Index].dragEndEvent(selectDragon.DragonInfo);
        }
        // The selection is cleared and scrolling is turned back on after every release.
        selectDragon = null;
        m_ScrollRect.enabled = true;
    }
    /// <summary>
    /// The remaining touch events are ignored.
    /// </summary>
    public void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI) { }
    public void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI) { }
    public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI) { }
    public void OnClicked(Vector3 pos, bool isFirstTouchedUI) {}
    public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI) {}

    #endregion
}
