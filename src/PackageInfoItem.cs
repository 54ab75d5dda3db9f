/*
 * Fills one row of the package contents list from a single PackageItem. OnSetting first hides
 * every display part, then shows only the ones that match the item type: "D" shows a dragon-skin
 * Spine preview on a stand, "B" shows a building icon, and any other type shows an item icon with
 * its count. Hiding everything first matters because reused rows would otherwise keep parts from
 * their previous item.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

public class PackageInfoItemInfo : ElementInfo
{
	public PackageItem	m_PackageItem;

}
public class PackageInfoItem : MonoBehaviour, IReuseableScrollerElement
{
	public Image BuildingIcon;

	[Header("Item")]
	public Image imgItemIcon;
	public Text txtItemCount;

	[Header("Dragon")]
	public Spine.Unity.SkeletonGraphic DragonSpine;
	public GameObject goStand;

	private PackageInfoItemInfo m_Info;

	public void OnSetting(object obj)
	{
		m_Info = (PackageInfoItemInfo)obj;
		UIHelper.SetActive(imgItemIcon,false);
		UIHelper.SetActive(txtItemCount,false);
		UIHelper.SetActive(DragonSpine,false);
		goStand.SetActive(false);
		UIHelper.SetActive(BuildingIcon,false);
		
		
		// For a "D" item, no is a dragon-skin number, and the dragon number and rarity are read
		// from its skin config.
		if(m_Info.m_PackageItem.type.Equals("D"))
		{
			UIHelper.SetActive(DragonSpine,true);
			goStand.SetActive(true);
			var cfgDragonSkin = CfgDragonSkin.Get(m_Info.m_PackageItem.no);
			var cfgDragon = CfgDragon.Get(cfgDragonSkin.dragon_no);
			DragonSpine.skeletonDataAsset = GameHelper.GetDragonSpine(cfgDragonSkin.dragon_no);
			DragonSpine.initialSkinName = GameHelper.GetDragonSkinName(cfgDragonSkin.dragon_no,cfgDragonSkin.rarity,m_Info.m_PackageItem.no);
			DragonSpine.Initialize(true);
			DragonSpine.PlayAnimation("idle_f",true,true);
		}
		else if(m_Info.m_PackageItem.type.Equals("B"))
		{
			UIHelper.SetActive(BuildingIcon,true);
			BuildingIcon.sprite = GameHelper.CehckRewardTypeIcon(m_Info.m_PackageItem.type,m_Info.m_PackageItem.no);
		}
		else
		{
			// Only this branch shows the count. Dragons and buildings never display cnt.
			UIHelper.SetActive(imgItemIcon,true);
			UIHelper.SetActive(txtItemCount,true);
			imgItemIcon.sprite = GameHelper.CehckRewardTypeIcon(m_Info.m_PackageItem.type,m_Info.m_PackageItem.no);
			txtItemCount.text = m_Info.m_PackageItem.cnt.ToString();
		}
	}
}
