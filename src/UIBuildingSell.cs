/*
 * Confirmation popup for selling a placed map building. Show opens it through the UI manager, and
 * SetData fills the icon and price text from the building's build config. OK calls the building's
 * own Sell, then closes both this popup and the building edit UI.
 */
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIBuildingSell), UniqueID = "UIBuildingSell", PrefabPath = "Depth3/UIBuildingSell", UseDim = true, IsExternalTouch = false, IsMovable = false, HideUIMain = false)]
public class UIBuildingSell : UIObjectBehaviour {

	public	Image	BuildingIcon;
	public	TextImg	txtContent;
	public	Text	txtSellPrice;

	public static UIBuildingSell Show(MapBuilding mapBuilding)
	{
		UIBuildingSell ui = SingletoneObject<UIManager>.Instance.Show<UIBuildingSell>();

		if (null != ui)
			ui.SetData(mapBuilding);

		return ui;
	}

	public override void SetData(MapBuilding mapBuilding)
	{
		// Runs first so the base class has the building set up before CfgBuild is read below.
		base.SetData(mapBuilding);


		BuildingIcon.sprite				=	GameHelper.GetBuildingThumbnailSprite(CfgBuild);
		txtContent.text					=	string.Format(Localize.GetValue("TXT_SELL_DECO_DES"), CfgBuild.sell_price);
		txtSellPrice.text				=	string.Format("{0} {1}", CfgBuild.sell_price,Localize.GetValue("BTN_SELL"));
	}

	public override void OnButtonOK()
	{
        MapBuilding.Sell();															// MapBuilding Class의 Sell()을 이용한다. 종합적으로 처리해줌.

		Hide();
		SingletoneObject<UIManager>.Instance.Hide<UIEditBuilding>();
	}
}
