/*
 * Mine version of a production facility slot: it adds an ore image, a start animation and a work
 * effect to the base slot lifecycle, and sends production, acquisition and instant completion to
 * mine-specific Operation calls. Most overrides call the base first and then toggle the ore image
 * and work effect together. When showStartEffect is set, Production plays the start animation and
 * shows the ore and work effect in its completion callback; otherwise it shows them at once.
 */
using UnityEngine;
using UnityEngine.UI; 

// Mine building uislot
public class UIMineSlot : UIProductionFacilitySlot 
{
    MapMine mapMine;

    [Header("[Mine]")]
    public Image MineStone;
    public SpriteAnimation StartEff;
    public GameObject WorkEff;

    public override void SetData(MapBuilding mapBuilding, int slotIndex, bool bAddSlot)
    {
        base.SetData(mapBuilding, slotIndex, bAddSlot);
        // The cast throws if the building is not a MapMine.
        mapMine = (MapMine)mapBuilding;
        // The ore sprite name comes from the current product's pNo; a slot that is not producing
        // hides its ore and effect.
        if (IsProduction)
            MineStone.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/ProductionFacility", string.Format("icon_ore_{0}", product.pNo));
        else
            SetActiveWork(false);
    }

    public override void Idle()
    {
        base.Idle();
        SetActiveWork(false);
    }

    //광물 성장하다[구매시 즉시  PNO 요렇게 받아온다]
    public override void StartProduction(int pNo, bool bLackOfItem = false)
    {
        base.StartProduction(pNo, bLackOfItem);
        // The lack-of-item flag selects the cash request; either request key is kept in apiKey.
        if (bLackOfItem)
            apiKey = Operation.MineProductionCash(this.BuildingInfo.bIdx, slotIndex, pNo, product.rt);
        else	// 아이템으로 성장
            apiKey = Operation.MineProduction(this.BuildingInfo.bIdx, slotIndex, pNo, product.rt);
    }

    //광구 진행중
    public override void Production()
    {
        base.Production();
        if (showStartEffect)
        {
            StartEff.SetInfo(()=>
            {
                SoundManager.Play(ESoundEffect.MINE_ORE);
                SetActiveWork(true);
                // Cleared inside the callback so later Production calls show the work state
                // directly.
                showStartEffect = false;
                MineStone.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/ProductionFacility", string.Format("icon_ore_{0}", product.pNo));
            });
            UIHelper.SetActive(StartEff, true);
        }
        else
            SetActiveWork(true);
    }

    public override void ProductionComplete()
    {
        base.ProductionComplete();
        SetActiveWork(false);
    }

    public override bool Acquisition()
    {
        bool bAcquisition = base.Acquisition();

        // Only on a successful acquisition are the request sent, the map item removed and the
        // product cleared, in that order, because the first two still read product.
        if (bAcquisition)
        {
            Operation.MineAcquisition(product.qNo);
            mapMine.RemoveMapUIItem(product);
            product = null;
        }

        return bAcquisition;
    }

    // 광산 UIslot 넣음 But,조각 개념으로 매서드 선언
    //Slot 버튼 눌렀을때 각 건물 슬롯 딸깍
    public override void OnButtonSlotProduction()
    {
        base.OnButtonSlotProduction();
        SoundManager.Play(ESoundEffect.MINE_ING);
    }

    #region etc
    void SetActiveWork(bool bActive)
    {
        // The effect and the ore image are always shown or hidden together.
        WorkEff.SetActive(bActive);
        UIHelper.SetActive(MineStone, bActive);
    }

    public override void ImmediatelyCompleteOperation(long bIdx, int slot, long qNo, int uCash)
    {
        // Replaces the base behaviour entirely with the mine request.
        Operation.MineImmediatelyComplete(bIdx, slot, qNo, uCash);
    }
    #endregion
}
