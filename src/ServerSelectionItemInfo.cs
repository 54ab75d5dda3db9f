/// <summary>
/// Row data of the server selection list: the server entry the row shows.
/// </summary>
public class ServerSelectionItemInfo : ElementInfo
{
	/// <summary>
	/// 표시할 서버 정보
	/// </summary>
	public ServerInfo ServerSelectionInfo;
}
