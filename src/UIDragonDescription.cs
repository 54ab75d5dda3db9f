/*
 * Fills a dragon skin preview popup from a shop item whose itemNo is a dragon skin number. The
 * skin config supplies the names, rarity, skin name and description. The dragon config it points
 * to supplies the attribute, which picks the name banner and the text outline colours.
 * ShowDragonInfo lets callers that hold only a skin number reuse the same path.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

[UI(Type = typeof(UIDragonDescription), UniqueID = "DRAGON_DESCRIPTION", PrefabPath = "Depth2/UIPopup/UIDragonDescription")]
public class UIDragonDescription : UIBehaviour {

    [Header("[Infomation]")]
    public Image imgName;
    public Text txtPrefixName;
    public Text txtName;
    public Image imgRare;
    public SkeletonGraphic spineDragon;
    public Image imgStand;

    public Text txtComment;

    public void SetData(SpiritShopItemInfo cfgSpirit)
    {
        // Every field below is filled only when this lookup succeeds; otherwise the popup keeps
        // its previous contents.
        CfgDragonSkin cfgDragonSkin = CfgDragonSkin.Get(cfgSpirit.itemNo);
        CfgDragon cfgDragon = cfgDragonSkin != null ? CfgDragon.Get(cfgDragonSkin.dragon_no) : null;

        if (cfgDragonSkin != null)
        {
            EDragonAttribute eDragonAttribute = (EDragonAttribute)cfgDragon.attribute;
            // The banner sprite name is "dranamebg_" followed by the lower-cased name of the
            // attribute enum value.
            imgName.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement",
                                                                                             string.Format("dranamebg_{0}", eDragonAttribute.ToString().ToLower()));
            txtPrefixName.text = cfgDragonSkin.LocalizeSkinName;
            UIHelper.SetOutlineColor(txtPrefixName, GameHelper.GetDragonAttributeOutlineColor(cfgDragon.attribute, true));

            txtName.text = cfgDragonSkin.LocalizeDragonName;
            UIHelper.SetOutlineColor(txtName, GameHelper.GetDragonAttributeOutlineColor(cfgDragon.attribute, true));

            imgRare.sprite = GameHelper.GetDragonRaritySprite(cfgDragonSkin.rarity);
            // Sizes the image to the rarity sprite's own pixel size instead of the prefab's rect.
            imgRare.SetNativeSize();

            spineDragon.skeletonDataAsset = GameHelper.GetDragonSpine(cfgDragonSkin.dragon_no);
            spineDragon.initialSkinName = cfgDragonSkin.SkinName;
            // The skeleton is rebuilt after swapping the data asset and initial skin so both take
            // effect before the looping animation is started.
            spineDragon.Initialize(true);
            spineDragon.PlayAnimation("cheer_f", true);

            imgStand.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/DragonManagement",
                                                                                             string.Format("stand_{0}", cfgDragonSkin.rarity));
            txtComment.text = cfgDragonSkin.LocalizeDes;
        }
    }

    public void ShowDragonInfo(int skinNo)
    {
        // SetData reads only itemNo, so a blank item carrying just the skin number is enough.
        SpiritShopItemInfo cfgDragonSkin = new SpiritShopItemInfo();
        cfgDragonSkin.itemNo = skinNo;
        SetData(cfgDragonSkin);
    }
}
