/// <summary>
/// Sub-keys of the Post opcode, as Operation sends them: Post() asks for the post box, PostGet()
/// takes one mail.
/// </summary>
public class APISubKeyPost
{
	/// <summary>
	/// 우편함 목록 (Operation.Post)
	/// </summary>
	public const int Get = 1;
	/// <summary>
	/// 우편 받기 (Operation.PostGet)
	/// </summary>
	public const int GetGift = 2;
}
