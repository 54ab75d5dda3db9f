/// <summary>
/// Base of the row data that a screen builds itself for a scroller (such as the level-up rows),
/// as opposed to rows read from the server.
/// </summary>
public class PartsInfo : ElementInfo
{
}
