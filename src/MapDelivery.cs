/// <summary>
/// The delivery office (EBuildingType.DELIVERY). BuildingController keeps it as mapDelivery so the
/// main screen's delivery button and the tutorial can move the camera to it and open it. Tapping
/// it opens UIDelivery, as MapBuilding.ShowUI picks by building type; it has no rules of its own.
/// </summary>
public class MapDelivery : MapBuilding
{
}
