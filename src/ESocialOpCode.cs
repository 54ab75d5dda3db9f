/// <summary>
/// request_code values of the Social answers (the same codes the friend request toasts read).
/// </summary>
public enum ESocialOpCode
{
	FRIEND_FULL_OTHER = 5,		// 상대방의 친구 목록이 가득 참
}
