/// <summary>
/// Sub-keys of the Social opcode that the friend management screen handles, as Operation sends
/// them. Declining a friend request has no Operation call of its own: it takes sub-key 9, which no
/// other call uses.
/// </summary>
public class Protocol
{
	public const int SUB_KEY_SOCIAL_FRIEND_LIST = 1;		// 친구 목록 (SocialFriendList)
	public const int SUB_KEY_SOCIAL_FINDFRIEND_LIST = 2;	// 추천 친구 목록 (SocialFindFriendList)
	public const int SUB_KEY_SOCIAL_HELPFRIEND_LIST = 3;	// 도우미 친구 목록 (SocialHelpFriendList)
	public const int SUB_KEY_SOCIAL_ACCEPT_LIST = 4;		// 받은 신청 목록 (SocialAcceptFriendList)
	public const int SUB_KEY_SOCIAL_REQUEST_LIST = 5;		// 보낸 신청 목록 (SocialRequestFriendList)
	public const int SUB_KEY_SOCIAL_SEND_GIFT = 8;			// 선물 보내기 (SocialGiveGift)
	public const int SUB_KEY_SOCIAL_NOACCEPT = 9;			// 신청 거절
	public const int SUB_KEY_SOCIAL_ACCEPT = 12;			// 신청 수락 (SocialAcceptFriend)
	public const int SUB_KEY_SOCIAL_UNFRIEND = 13;			// 친구 삭제 (SocialDeleteFriend)
	public const int SUB_KEY_SOCIAL_ADD_FRIEND = 15;		// 닉네임으로 친구 신청 (SocialSearchFriend)
}
