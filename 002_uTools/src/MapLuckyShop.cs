/// <summary>
/// The lucky shop (EBuildingType.LUCKY_SHOP). Tapping it closes every screen and opens
/// UILuckyShop, as MapBuilding.ShowUI picks by building type; it has no rules of its own.
/// </summary>
public class MapLuckyShop : MapBuilding
{
}
