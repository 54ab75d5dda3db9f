/// <summary>
/// A tile that the ground animals of one group may walk over. AnimalController keeps lists of
/// these by group number (m_dtTileGroup) but does not fill or read them yet, so the class carries
/// no members of its own.
/// </summary>
public class AnimalMoveTile
{
}
