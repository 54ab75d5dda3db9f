/// <summary>
/// Tabs of the friend management screen, by button index.
/// </summary>
public enum EUIFriendManagementTab
{
	FRIENDS = 0,			// 내 친구 목록
	SEARCH_FRIEND = 1,		// 친구 찾기
	HELP_FRIEND = 2,		// 도우미 친구
	ACCEPT_FRIEND = 3,		// 받은 신청
	REQUEST_FRIEND = 4,		// 보낸 신청
}
