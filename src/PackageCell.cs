/*
 * Shows one purchasable package in the package shop list. OnSetting takes a PackageCellInfo from
 * the reusable scroller and fills the cell from two sources: the server's ShopPackageInfo
 * (purchase count, end time) and the CfgShopPackage config row (limit, tag, colour, texts, images,
 * item list). If the package contains a dragon-skin item, its skin is stored in m_CfgDragonSkin,
 * and the buff-info and dragon-click buttons read it later. OnButtonBuy blocks UI input and hands
 * the purchase to the purchaser.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;
using UnityCustomDebug;

/// <summary>
/// Data the scroller passes to PackageCell.OnSetting: the server state and config row for one
/// package.
/// </summary>
public class PackageCellInfo : ElementInfo
{
	public ShopPackageInfo	m_ShopPackageInfo;
	public CfgShopPackage	m_CfgShopPackage;
}

public class PackageCell : MonoBehaviour, IReuseableScrollerElement
{
	public Text txtTitle;
	public Text txtBuyCount;
	public Text txtDeleteDay;
	public Text txtPrice;
	public Text txtItemPackName;
	public Text txtPackageStateName;
	public GameObject[] SoldOut;
	public Image imgPackageState;
	public Image imgSoldOutPackageState;
	public Spine.Unity.SkeletonGraphic SpineDragon;
	public Image imgPackage;
	public Image imgPackageBG;
	public Image imgFrame;
	public Image imgSoldoutFrame;
	public GameObject objBuffBtn;
	/// <summary>
	/// Set by OnSetting; every button handler below reads it, so they depend on OnSetting having
	/// run first.
	/// </summary>
	private PackageCellInfo m_Info;
	private bool bisSoldOut;
	private int et;
	/// <summary>
	/// Skin number of the first "D" item in the package, kept together with its config for the buff
	/// and click handlers.
	/// </summary>
	private int DragonSkinNo;
	private CfgDragonSkin m_CfgDragonSkin;
	Outline8 TitleOutline;
	List<PackageItem> PackageItemList = new List<PackageItem>();

	public void OnSetting(object obj)
	{
		m_Info = (PackageCellInfo)obj;
		et = m_Info.m_ShopPackageInfo.et;
		// A quantity of 0 means there is no purchase limit, so such a package is never sold out.
		// For example, purchase_cnt 3 with quantity 3 counts as sold out and shows "3/3".
		bisSoldOut = m_Info.m_ShopPackageInfo.purchase_cnt>=m_Info.m_CfgShopPackage.quantity && m_Info.m_CfgShopPackage.quantity != 0;

		if(m_Info.m_CfgShopPackage.quantity != 0)
			txtBuyCount.text = string.Format("{0}/{1}",m_Info.m_ShopPackageInfo.purchase_cnt,m_Info.m_CfgShopPackage.quantity);
		else
			txtBuyCount.text = "-";
		// A positive et is treated as an end time. The remaining time is et minus the server time,
		// and the parent of the label is hidden when there is no end time.
		if(et > 0)
		{
			UIHelper.SetActive(txtDeleteDay.transform.parent,true);
			txtDeleteDay.text = CommonHelper.ConvertTimeToString(et - WebManager.ServerTime);
		}
		else
			UIHelper.SetActive(txtDeleteDay.transform.parent,false);
		CfgInapp cfgInApp = CfgInapp.Get(m_Info.m_CfgShopPackage.inapp_no);
		// If there is no purchaser, an error is logged and txtPrice keeps whatever text it already
		// had.
		if(GameHelper.GetPurchaser != null)
		{
			txtPrice.text = GameHelper.GetPurchaser.GetPrice(cfgInApp.product_name);
		}
		else
		{
			HDebug.SLogError("GameHelper.GetPurchaser 값이 null 이다.");
		}
		for(int i=0; i<SoldOut.Length; ++i){
			SoldOut[i].SetActive(bisSoldOut);
		}
		// A tag of 0 hides the state badge on both the normal and the sold-out layout.
		UIHelper.SetActive(imgPackageState,!(m_Info.m_CfgShopPackage.tag == 0));
		UIHelper.SetActive(imgSoldOutPackageState,!(m_Info.m_CfgShopPackage.tag == 0));
		// A non-zero colour uses the outlined title layout; colour 0 uses the plain item-pack name
		// instead.
		UIHelper.SetActive(txtPackageStateName,!(m_Info.m_CfgShopPackage.color==0));
		UIHelper.SetActive(txtItemPackName,(m_Info.m_CfgShopPackage.color==0));
		UIHelper.SetActive(txtTitle,!(m_Info.m_CfgShopPackage.color==0));
		
		// This overrides the visibility set a few lines above, so only a non-empty text_id_sub
		// decides whether the state name is shown.
		UIHelper.SetActive(txtPackageStateName,!string.IsNullOrEmpty(m_Info.m_CfgShopPackage.text_id_sub));
		
		if(UIHelper.IsActiveSelf(txtPackageStateName))
		{
			txtPackageStateName.text=Localize.GetValue(m_Info.m_CfgShopPackage.text_id_sub);
		}
		
		if(UIHelper.IsActiveSelf(txtItemPackName))
		{
			txtItemPackName.text=Localize.GetValue(m_Info.m_CfgShopPackage.text_id);
		}
		else
		{
			// The outline component is looked up once and cached, because reused cells call
			// OnSetting many times.
			if(TitleOutline == null)
			{
				TitleOutline = txtTitle.GetComponent<Outline8>();
			}
			txtTitle.text = Localize.GetValue(m_Info.m_CfgShopPackage.text_id);
			TitleOutline.effectColor = GameHelper.GetPackageColorOutline(m_Info.m_CfgShopPackage.color);
		}
		
		PackageItemList = m_Info.m_CfgShopPackage.GetPackageItemList();
		// Only the first item of type "D" drives the dragon preview and the buff button.
		int itemIndex = PackageItemList.FindIndex(d => d.type == "D" );
		if(itemIndex != -1)
		{
			UIHelper.SetActive(SpineDragon,true);
			objBuffBtn.SetActive(true);
			objBuffBtn.GetComponentInChildren<uTools.uTweenScale>().enabled = true;
			DragonSkinNo = PackageItemList[itemIndex].no;
			m_CfgDragonSkin = CfgDragonSkin.Get(DragonSkinNo);
			SpineDragon.skeletonDataAsset = GameHelper.GetDragonSpine(m_CfgDragonSkin.dragon_no);
			SpineDragon.initialSkinName = GameHelper.GetDragonSkinName(m_CfgDragonSkin.dragon_no,m_CfgDragonSkin.rarity,DragonSkinNo);
			SpineDragon.Initialize(true);
			SpineDragon.PlayAnimation("idle_f",true,true);

			// Rarities 3, 4 and 5 each get their own buff icon. Any other rarity hides the buff
			// button while the dragon stays visible.
			switch(m_CfgDragonSkin.rarity)
			{
			case 3:
				objBuffBtn.GetComponentInChildren<Image>().sprite = GameHelper.GetAtlasSprite("Depth2/Shop", "icon_buff_r");
				break;
			case 4:
				objBuffBtn.GetComponentInChildren<Image>().sprite = GameHelper.GetAtlasSprite("Depth2/Shop", "icon_buff_rr");
				break;
			case 5:
				objBuffBtn.GetComponentInChildren<Image>().sprite = GameHelper.GetAtlasSprite("Depth2/Shop", "icon_buff_sr");
				break;
			default:
				objBuffBtn.SetActive(false);
				break;
			}
		}
		else
		{
			UIHelper.SetActive(SpineDragon,false);
			objBuffBtn.SetActive(false);
		}

		
		if(UIHelper.IsActiveSelf(imgPackageState))
		{
			// The badge sprite name comes from the tag. For example, tag 2 loads "icon_2" into
			// both badges.
			imgPackageState.sprite = imgSoldOutPackageState.sprite = GameHelper.GetAtlasSprite("Depth2/Shop",string.Format("icon_{0}",m_Info.m_CfgShopPackage.tag));
		}
		
		// An empty front or back image name disables that Image instead of loading a sprite.
		if(string.IsNullOrEmpty(m_Info.m_CfgShopPackage.image_front) == true)
		{
			imgPackage.enabled  = false;
		}
		else
		{
			imgPackage.sprite = GameHelper.GetAtlasSprite("Depth2/Shop",m_Info.m_CfgShopPackage.image_front);	
			imgPackage.SetNativeSize();			
			imgPackage.enabled  = true;

		}
		
		if(string.IsNullOrEmpty(m_Info.m_CfgShopPackage.image_back) == true)
		{
			imgPackageBG.enabled =false;
		}
		else
		{
			imgPackageBG.sprite = GameHelper.GetAtlasSprite("Depth2/Shop",m_Info.m_CfgShopPackage.image_back);
			imgPackageBG.enabled =true;
		}
		
		// The normal and sold-out frames share the same sprite, which is picked by the colour.
		imgSoldoutFrame.sprite = imgFrame.sprite = GameHelper.GetPackageFrame(m_Info.m_CfgShopPackage.color);

	}
	
	public void OnButtonPackageInfo()
	{
		var popup = SingletoneObject<UIManager>.Instance.Show<UIPackageInfoPopup>();
		popup.SetInfo(m_Info);
	}

	/// <summary>
	/// Builds a DragonInfo at the level given by the "MaxDragonLv" setting and combines level and
	/// rarity config into the rate figures in the popup. It relies on m_CfgDragonSkin from the most
	/// recent OnSetting that found a dragon item.
	/// </summary>
	public void OnButtonBuffInfo()
	{
		DragonInfo Dragoninfo = new DragonInfo(CfgDragon.Get(m_CfgDragonSkin.dragon_no));
		Dragoninfo.lv = CfgSettingValue.GetInt32("MaxDragonLv");
		CfgDragonLv cfgDragonLv = CfgDragonLv.Get(Dragoninfo.lv);
		CfgRarity cfgRarity = CfgRarity.Get(m_CfgDragonSkin.rarity);

		string subTitle = string.Empty;
		var Contents = Localize.GetValueFormat("TXT_PACKAGE_RANK_COMMON",GameHelper.GetDragonGoldGetRate(Dragoninfo.lv,cfgRarity.delivery_ratio),GameHelper.GetFlyTimeNTreasureRate(cfgDragonLv.decrease_air_time,cfgRarity.airfield_ratio),GameHelper.GetFlyTimeNTreasureRate(cfgDragonLv.increase_get_treasure,cfgRarity.airfield_ratio),cfgRarity.action_count);
		switch(m_CfgDragonSkin.rarity)
		{
		case 3:
			subTitle = Localize.GetValueFormat("TXT_PACKAGE_RANK_R",Dragoninfo.lv);
			break;
		case 4:
			subTitle = Localize.GetValueFormat("TXT_PACKAGE_RANK_R+",Dragoninfo.lv);
			break;
		case 5:
			subTitle = Localize.GetValueFormat("TXT_PACKAGE_RANK_SR",Dragoninfo.lv);
			break;
		// Outside rarities 3 to 5 the subtitle stays empty and the buff button is hidden, but the
		// popup still opens.
		default:
			objBuffBtn.SetActive(false);
			break;
		}
		
		SingletoneObject<UIManager>.Instance.Show<UISubInfoPopup>().SetInfo(new UISubInfoPopup.UISubInfo("TXT_PACKAGE_RANK_TITLE",subTitle,Contents,null,"BTN_OK",true));

	}

	public void OnButtonClickDragon()
	{
		// Rarity 5 plays an animation named after the skin number, and other rarities play
		// "cheer_f". Either way, idle_f loops again once the clip completes.
		if(m_CfgDragonSkin.rarity == 5)
		{
			SpineDragon.PlayAnimation(string.Format("class_sr_f_{0}",m_CfgDragonSkin.no),false).Complete += (Spine.TrackEntry trackEntry) =>
			{
				SpineDragon.PlayAnimation("idle_f",true,true);
			};
		}
		else
		{
			SpineDragon.PlayAnimation("cheer_f",false).Complete += (Spine.TrackEntry trackEntry) =>
			{
				SpineDragon.PlayAnimation("idle_f",true,true);
			};
		}
	}
	/// <summary>
	/// Input stays blocked after this. In PackageShop, UnblockEvent is called when a SpiritShop
	/// response with subkey 3 carrying "package" data arrives.
	/// </summary>
	public void OnButtonBuy()
	{

		SingletoneObject<UIManager>.Instance.BlockEvent();
		GameHelper.GetPurchaser.BuyConsumable(m_Info.m_CfgShopPackage.inapp_no,m_Info.m_CfgShopPackage.sale_no);
	}
}
