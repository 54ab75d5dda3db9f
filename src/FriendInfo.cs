using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One user in a friend list, shown as a friend management row. type says what the user is to
/// the player (EFriendType, EFriendManagementType; -1 marks the invite row); social is nonzero for
/// friends linked through a social platform.
/// </summary>
public class FriendInfo : ElementInfo
{
	#region Fields
	private ObscuredInt _uNo;
	private ObscuredString _nick;
	private ObscuredInt _lv;
	private ObscuredInt _reputation;
	private ObscuredInt _skinRate;
	private ObscuredInt _clover;
	private ObscuredInt _gift;
	private ObscuredInt _type;
	private ObscuredInt _social;

	/// <summary>
	/// The friend management tab the row is shown on (EUIFriendManagementTab). Set by the screen,
	/// not by the server.
	/// </summary>
	public int tab;
	#endregion

	#region Properties
	/// <summary>
	/// 유저 번호
	/// </summary>
	public int uNo
	{
		get { return _uNo; }
		set { _uNo = value; }
	}

	/// <summary>
	/// 닉네임
	/// </summary>
	public string nick
	{
		get { return _nick; }
		set { _nick = value; }
	}

	/// <summary>
	/// 레벨
	/// </summary>
	public int lv
	{
		get { return _lv; }
		set { _lv = value; }
	}

	/// <summary>
	/// 명성
	/// </summary>
	public int reputation
	{
		get { return _reputation; }
		set { _reputation = value; }
	}

	/// <summary>
	/// 드래곤 도감 달성률 (%)
	/// </summary>
	public int skinRate
	{
		get { return _skinRate; }
		set { _skinRate = value; }
	}

	/// <summary>
	/// 이 친구의 마을에서 받을 수 있는 클로버 수
	/// </summary>
	public int clover
	{
		get { return _clover; }
		set { _clover = value; }
	}

	/// <summary>
	/// 선물 상태 (2 선물 한도 도달)
	/// </summary>
	public int gift
	{
		get { return _gift; }
		set { _gift = value; }
	}

	/// <summary>
	/// 관계 종류
	/// </summary>
	public int type
	{
		get { return _type; }
		set { _type = value; }
	}

	/// <summary>
	/// 소셜 연동 친구 여부 (0 게임 친구)
	/// </summary>
	public int social
	{
		get { return _social; }
		set { _social = value; }
	}
	#endregion
}
