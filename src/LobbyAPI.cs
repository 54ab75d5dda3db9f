/// <summary>
/// Sub-keys of the Purchase opcode that the ONE store purchase answers with. The purchase request
/// (Operation.StartPurchase) is answered under its own sub-key; no Operation call sends the cancel
/// sub-key.
/// </summary>
public class LobbyAPI
{
	/// <summary>
	/// 구매 요청 응답 (Operation.StartPurchase)
	/// </summary>
	public const int Kit_Purchase_Resp = 1;
	/// <summary>
	/// 구매 취소
	/// </summary>
	public const int Kit_Purchase_Cancel = 3;
}
