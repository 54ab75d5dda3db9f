/*
 * Shows one gacha result in a reusable scroller cell. Types "D" and "A" render a Spine skeleton,
 * "B" shows a building thumbnail, and every other type shows a count next to an item icon created
 * on first use. The scroller passes a boxed GachaItemInfo to OnSetting, which forwards it to
 * SetResultItem. SetResultItem hides all four visuals first and then turns on only the one for the
 * entry's type, so a recycled cell never keeps the last entry's look.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class UIItemListCell : UIBehaviour, IReuseableScrollerElement
{
	private const string ATLAS = "UI/Depth3/Depth3";

    public Image m_BuildingIcon;

    CfgProduct cfg;
    UIItem uiItem;
    public GameObject goSpine;
    public SkeletonGraphic m_Spine;
    public Text txtItemCount;

    /// <summary>
    /// Loads the cell prefab, instantiates it under goParent and returns its component; returns
    /// null if the prefab does not load.
    /// </summary>
    public static UIItemListCell Create(GameObject goParent)
    {
        GameObject resource = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Parts/UIItemListCell");
        if (null == resource)
            return null;

        GameObject inst = Instantiate(resource);
        UIHelper.SetParent(inst, goParent);
        UIItemListCell obj = inst.GetComponent<UIItemListCell>();

        return obj;
    }
    
    public void SetResultItem(GachaItemInfo info)
    {
        goSpine.SetActive(false);
        if(uiItem != null)
            UIHelper.SetActive(uiItem, false);
        UIHelper.SetActive(txtItemCount, false);
        UIHelper.SetActive(m_BuildingIcon, false);

        // Types are compared as exact strings; dragons and animals both go through SetObject,
        // which sets the skeleton asset and skin.
        if (info.type.Equals("D") || info.type.Equals("A"))
        {
            goSpine.SetActive(true);
            SetObject(info.no, info.type);
        }
        else if (info.type.Equals("B"))
        {
            UIHelper.SetActive(m_BuildingIcon, true);
            m_BuildingIcon.sprite = GameHelper.GetBuildingThumbnailSprite(info.no);
        }
        else
        {
            UIHelper.SetActive(txtItemCount, true);
            txtItemCount.text = info.cnt.ToString();
            // The item icon is built once and reused by later calls; SetAsFirstSibling puts it
            // first in the sibling order so the count text draws over it.
            if (uiItem == null)
            {
                uiItem = UIItem.Create(this.gameObject);
                uiItem.SetItemSize(Vector2.one * 85f);
                uiItem.transform.SetAsFirstSibling();
            }
            else
            {

                UIHelper.SetActive(uiItem, true);
            }

            uiItem.SetItem(info.no);
            uiItem.showDesTime = true;
            // With no product config, the description falls back to the localized key formatted
            // with the item number.
            if (uiItem.cfgProduct != null)
            {
                uiItem.showDesContent = uiItem.cfgProduct.LocalizeDes;
            }
            else
            {
                uiItem.showDesContent = Localize.GetValue("ITEM_{0}_DES", info.no);
            }
        }
    }

    public void OnSetting(object obj)
    {
        // obj must be a GachaItemInfo; any other type makes the cast throw.
        GachaItemInfo info = (GachaItemInfo)obj;
        SetResultItem(info);
    }

    public void SetObject(int ObjNo, string _Type)
    {
        if (_Type.Equals("D"))
        {
            var skin_cfg = CfgDragonSkin.Get(ObjNo);
            m_Spine.skeletonDataAsset = GameHelper.GetDragonSpine(skin_cfg.dragon_no);
            m_Spine.initialSkinName = GameHelper.GetDragonSkinName(skin_cfg.dragon_no, skin_cfg.rarity, skin_cfg.no);
            m_Spine.Initialize(true);
            // Dragons loop "idle_f" while the UILuckyShop screen is open and "cheer_f" anywhere
            // else.
            var _playAnimation = SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>();
            if(_playAnimation)
                m_Spine.PlayAnimation("idle_f", true);
            else
                m_Spine.PlayAnimation("cheer_f", true);
        }
        else if (_Type.Equals("A"))
        {
            var cfgAnimal = CfgAnimal.Get(ObjNo);
            m_Spine.skeletonDataAsset = GameHelper.GetAnimalSpine(cfgAnimal.group_no);
            // The animal skin name is the number as text, so number 2301 selects skin "2301".
            m_Spine.initialSkinName = ObjNo.ToString();
            m_Spine.Initialize(true);
            m_Spine.PlayAnimation("special_f", true);
        }
    }
}
