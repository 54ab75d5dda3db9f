/*
 * Mine screen built on UIProductionFacility: keeps multitouch off while enabled, orders the
 * building's queue by slot, pays for production in coins, and prices extra slots.
 */
using UnityEngine;

[UIAttribute
(
    Type = typeof(UIMine),
    UniqueID = "UIMine",
    PrefabPath = "Depth2/UIMine/UIMine",
    IsObjectUI = true,
    IsMovable = true
)]
public class UIMine : UIProductionFacility, ITouchEvent
{
    #region UnityEvent
    
    protected override void OnEnable()
    {
        base.OnEnable();
        // Multitouch stays off only while this screen is enabled; OnDisable turns it back on.
        Input.multiTouchEnabled = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Input.multiTouchEnabled = true;
    }
    #endregion

    #region PublicEvents
    public override void SetData(MapBuilding mapBuilding)
    {
        base.SetData(mapBuilding);

        // Sorts qu ascending by slot, e.g. slots 2, 0, 1 become 0, 1, 2; this runs after the base
        // SetData has already set up the slots.
        this.BuildingInfo.qu.Sort((x, y) =>
        {
            return x.slot < y.slot ? -1 : (x.slot > y.slot ? 1 : 0);
        });
    }

    public override void Production()
    {
        base.Production();

        // Starts only when a dragged product is over an empty slot.
        if (null == uiSelectedItem || null == uiSelectedSlot || uiSelectedSlot.IsEmpty == false)
            return;

        int pNo = uiSelectedItem.cfgProduct.no;
        // Coins paid: production starts now. Otherwise UILackOfCoin gets the shortfall and its
        // callback starts production with the extra true argument, while the drag is ended and the
        // product's image restored at once.
        if (SingletoneObject<UserManager>.Instance.DecreaseCoin(uiSelectedItem.cfgProduct.buy_price))
        {
            uiSelectedSlot.StartProduction(pNo);
        }
        else
        {
            UILackOfCoin.Show(uiSelectedItem.cfgProduct.buy_price-UserManager.USER.coin, (() =>
            {
                uiSelectedSlot.StartProduction(pNo, true);
            }));

            TouchManager.Instance.CursorFollowGameObjectClear();
            if (null != uiSelectedItem)
            {
                uiSelectedItem.ItemImageable(true);
                uiSelectedItem = null;
            }
        }        
    }

    public override void OnButtonAddSlot()
    {
        // No popup once slot_max is reached; the price grows by slot_up_price_plus per slot
        // already added, e.g. 100 + 50 × 2 = 200.
        if (SlotCount == CfgBuild.slot_max)
            return;

        UIAddSlot.Show("TXT_ADD_SLOT_DES_MINE", CfgBuild.slot_up_money_type, CfgBuild.slot_up_price_init + (CfgBuild.slot_up_price_plus * BuildingInfo.ex_c), (() =>
        {
            Operation.MineSlotAdd(BuildingInfo.bIdx);
        }), null, BuildingInfo.bIdx);
    }

    /// <summary> 터치가 움직일 때 <para> 터치 영역이 RectMask2D 내부일 경우 유효 </para> </summary>
    public override void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
    {
        base.OnTouchMoved(lastPos, newPos, isFirstTouchedUI);
        isTouchMoved = true;

        // While a product is dragged, its description is hidden as soon as the touch moves.
        if (TouchManager.CursorMode == ECursorMode.PRODUCTION && uiSelectedItem != null)
        {
            uiSelectedItem.SetDescription(false);
            return;
        }
    }

    #endregion
}
