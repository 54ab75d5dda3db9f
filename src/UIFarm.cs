/*
 * Adapts the shared production-facility panel to a farm, keyed by the building's no_re. SetData
 * sorts the queue by slot and loads the animal's Spine skeleton, shown darkened. It then plays the
 * open sound and starts a loop that plays the animal's random sound every 20 seconds. The loop
 * ends only when OnDisable stops all coroutines. Production feeds the selected animal item into
 * the chosen slot to make the building's first listed product. When the item count is short, a
 * lack dialog is shown instead, and confirming it starts production with the true flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine.UI;

//################################################################################
// UIFarm
//################################################################################
[UI(Type = typeof(UIFarm), UniqueID = "UIFarm", PrefabPath = "Depth2/UIFarm/UIFarm", IsObjectUI = true, IsMovable = true)]
public class UIFarm : UIProductionFacility
{
	[Header("[Farm]")]
	public SkeletonGraphic spineAnimal;
    private const float ANIMAL_SOUND_REPEAT_TIME = 20.0f;
    private const float ANIMAL_PRODUCTION_SOUND_REPEAT_TIME = 5f;

    //------------------------------------------------
    protected override ESoundEffect UIShowSound
    {
        get
        {
            // Without a config the base sound is used. A no_re outside the five listed values
            // gives NONE.
            if (this.CfgBuild == null)
            {
                return base.UIShowSound;
            }

            ESoundEffect soundEffect = ESoundEffect.NONE;
            switch (this.CfgBuild.no_re)
            {
                case 1100:
                    soundEffect = ESoundEffect.FARM_COW_OPEN;
                    break;
                case 1110:
                    soundEffect = ESoundEffect.FARM_CHICKEN_OPEN;
                    break;
                case 1120:
                    soundEffect = ESoundEffect.FARM_PIG_OPEN;
                    break;
                case 1130:
                    soundEffect = ESoundEffect.FARM_SHEEP_OPEN;
                    break;
                case 1140:
                    soundEffect = ESoundEffect.FARM_BOAR_OPEN;
                    break;
                default:
                    break;
            }

            return soundEffect;
        }
    }
 
    //------------------------------------------------
    public int ProductNo
    {
        // Uses the first product in ltProduct, so that list must not be empty when this is read.
        get { return ltProduct[0].no; }
    }

    //------------------------------------------------
    protected override void OnEnable()
    {
        base.OnEnable();
        UnityEngine.Input.multiTouchEnabled = false;
    }

    //------------------------------------------------
    protected override void OnDisable()
    {
        base.OnDisable();
        UnityEngine.Input.multiTouchEnabled = true;

        // Together with StopAllCoroutines this ends PlayRandomSound, whose loop never exits by
        // itself.
        CancelInvoke();
        StopAllCoroutines();
    }

    //------------------------------------------------
    public override void SetData(MapBuilding mapBuilding)
    {
        // 건물 정보 셋팅
        base.SetData(mapBuilding);

        List<Product> qu = this.BuildingInfo.qu;

        // qu refers to BuildingInfo's own list, so this ascending sort by slot changes the
        // building's queue in place.
        qu.Sort((x, y) => { return x.slot.CompareTo(y.slot); });

        // 동물 세팅
        spineAnimal.skeletonDataAsset = SingletoneObject<ResourceManager>.Instance.Load<SkeletonDataAsset>(string.Format("Base/Npc/{0}/farm_{0}_SkeletonData", mapBuilding.CfgBuild.no_re));
        spineAnimal.Initialize(true);
        spineAnimal.PlayAnimation("idle", true);
        // A tint of 85 out of 255 on each colour channel, with full alpha, darkens the animal.
        spineAnimal.color = CommonHelper.Color255(85, 85, 85, 255);

        SoundManager.Play(this.UIShowSound);
        
        StartCoroutine(PlayRandomSound());
    }

    //------------------------------------------------
    public override void Production()
    {
        // The required count is looked up by the selected item's number. Example: with 3 held and
        // 2 needed, 2 are removed, the slot starts production with false, and the list item is
        // refreshed.
        if (null == uiSelectedItem ||
            null == uiSelectedSlot || uiSelectedSlot.IsEmpty == false)
        {
            return;
        }

        int checkAnimal = uiSelectedItem.ItemNo;
        int checkItemCountAnimal = uiSelectedItem.ItemCount;
        int needItemCountAnimal = dtProductMaterial[checkAnimal];

        if (checkItemCountAnimal >= needItemCountAnimal)
        {
			// 재료 차감
			SingletoneObject<UserManager>.Instance.RemoveItem(checkAnimal, needItemCountAnimal, false);

			// 생산 시작
			uiSelectedSlot.StartProduction(this.ProductNo, false);

            uiSelectedItem.Refresh();
        }
        else
        {
            // 재료 부족 경고
            SingletoneObject<TouchManager>.Instance.CursorFollowGameObjectClear();
            if (null != uiSelectedItem)
            {
                uiSelectedItem.ItemImageable(true);
            }

            // The shortage is computed for ProductNo, the farm's output, not for the dragged item.
            // The dialog has no cancel callback, and uiSelectedItem is cleared only if the
            // dialog's confirm callback runs.
            Dictionary<int, int> lackItem = CfgProductMaterial.GetLackProduct(this.ProductNo);
            UILackOfItem.Show(lackItem, () =>
            {
                // 확인 눌렀을 경우
                if (null != uiSelectedSlot)
                {
                    uiSelectedSlot.StartProduction(this.ProductNo, true);
                }

                if (null != uiSelectedItem)
                {
                    uiSelectedItem.Refresh();
                    uiSelectedItem = null;
                }
            }
            , null
            , ELackOfItemKind.Base);
        }
    }

    //------------------------------------------------
    public override void Acquisition()
    {
        base.Acquisition();
    }

    //------------------------------------------------
    public override void OnButtonAddSlot()
    {
        // Both a plain and a cash add-slot operation are passed in, and UIAddSlot chooses which
        // callback to run. The price follows the same init + plus * ex_c formula as the factory.
        if (SlotCount == CfgBuild.slot_max)
        {
            return;
        }

        UIAddSlot.Show("TXT_ADD_SLOT_DES_FARM", CfgBuild.slot_up_money_type, (CfgBuild.slot_up_price_init + (CfgBuild.slot_up_price_plus * BuildingInfo.ex_c)), () =>
        {
            Operation.FarmAddSlot(BuildingInfo.bIdx);
        }, () =>
        {
            Operation.FarmAddSlotUseCash(BuildingInfo.bIdx);
        }, BuildingInfo.bIdx);
    }

    //------------------------------------------------
    private IEnumerator PlayRandomSound()
    {
        // The first sound plays 20 seconds after SetData, then every 20 seconds after that. A
        // no_re outside the listed cases keeps looping without playing anything.
        if (this.CfgBuild == null)
        {
            yield break;
        }

        while (true)
        {
            yield return new WaitForSeconds(ANIMAL_SOUND_REPEAT_TIME);
            
            switch(this.CfgBuild.no_re)
            {
                case 1100:
                    SoundManager.Play(ESoundEffect.FARM_COW_RANDOM);
                    break;
                case 1110:
                    SoundManager.Play(ESoundEffect.FARM_CHICKEN_RANDOM);
                    break;
                case 1120:
                    SoundManager.Play(ESoundEffect.FARM_PIG_RANDOM);
                    break;
                case 1130:
                    SoundManager.Play(ESoundEffect.FARM_SHEEP_RANDOM);
                    break;
                case 1140:
                    SoundManager.Play(ESoundEffect.FARM_BOAR_RANDOM);
                    break;
                default:
                    break;
            }
        }
    }


}
