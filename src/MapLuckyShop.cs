/// <summary>
/// The lucky shop (EBuildingType.LUCKY_SHOP). Tapping it closes every screen and opens
/// UILuckyShop, as MapBuilding.ShowUI picks by building type; it has no rules of its own. As the
/// screen's opener it sets the screen up (UILuckyShop.SetInfo), which the screen's first enable
/// leaves to it.
/// </summary>
public class MapLuckyShop : MapBuilding
{
	public override void ShowUI()
	{
		base.ShowUI();

		if (SingletoneObject<UIManager>.Instance.IsOpenUI<UILuckyShop>())
		{
			SingletoneObject<UIManager>.Instance.GetUI<UILuckyShop>().SetInfo();
		}
	}
}
