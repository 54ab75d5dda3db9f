/*
 * Fills the dragon-detail popup for one dragon-skin number. It reads the skin config, plus the
 * base dragon config for the attribute, and sets the names, attribute background, rarity badge,
 * story text and a looping idle_f Spine preview.
 */
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

[UI(Type = typeof(UIPackageDragonInfoPopup), UniqueID = "PackageDragonInfoPopup", PrefabPath = "Depth2/UIShop/PackageShop/UIPackageDragonInfoPopup", IsMovable = true)]
public class UIPackageDragonInfoPopup : UIBehaviour
{
	public Text txtDragonSkinName;
	public Text txtDragonName;
	public Image imgDragonNameBg;
	public Image imgDragonRare;
	public Spine.Unity.SkeletonGraphic spinDragon;
	public Text txtDragonInfoMsg;

	/// <summary>
	/// The skin config supplies the dragon number and rarity used for both the sprites and the
	/// Spine skin name.
	/// </summary>
	public void SetInfo(int DragonSkinNo)
	{
		var cfgDragonSkin = CfgDragonSkin.Get(DragonSkinNo);
		var cfgDragon = CfgDragon.Get(cfgDragonSkin.dragon_no);
		txtDragonSkinName.text = cfgDragonSkin.LocalizeSkinName;
		txtDragonName.text = cfgDragonSkin.LocalizeDragonName;
		imgDragonNameBg.sprite = GameHelper.GetAttributeNameImage(cfgDragon.attribute);
		imgDragonRare.sprite = GameHelper.GetDragonRaritySprite(cfgDragonSkin.rarity);
		imgDragonRare.SetNativeSize();

		spinDragon.skeletonDataAsset = GameHelper.GetDragonSpine(cfgDragonSkin.dragon_no);
		spinDragon.initialSkinName = GameHelper.GetDragonSkinName(cfgDragonSkin.dragon_no,cfgDragonSkin.rarity,DragonSkinNo);
		spinDragon.Initialize(true);
		spinDragon.PlayAnimation("idle_f",true,true);
		txtDragonInfoMsg.text = Localize.GetValue(cfgDragonSkin.text_id_story);
	}
}
