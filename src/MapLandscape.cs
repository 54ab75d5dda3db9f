/// <summary>
/// Map object type that adds no members to MapObject.
/// </summary>
public class MapLandscape : MapObject
{

}
