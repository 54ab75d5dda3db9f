/// <summary>
/// FriendInfo.type of a plain friend.
/// </summary>
public enum EFriendType
{
	Friend = 0,
}
