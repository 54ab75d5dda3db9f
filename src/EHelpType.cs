/// <summary>
/// Kinds of help asked of friends (the type of Operation.SocialHelpRequest and of help).
/// </summary>
public enum EHelpType
{
	EggDeal = 1,		// 알 상인 거래 재료
}
