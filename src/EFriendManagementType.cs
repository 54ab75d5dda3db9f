/// <summary>
/// FriendInfo.type of a helper friend, who is listed ahead of the others and does not count
/// toward the friend limit.
/// </summary>
public enum EFriendManagementType
{
	MY_FRIEND_HELPER = 1,
}
