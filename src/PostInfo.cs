using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One mail in the post box. type 0 is a letter, type 1 carries an item (itemType is an ERewardType
/// name, "G" a gift box opened by the server); et is when the mail expires.
/// </summary>
public class PostInfo
{
	#region Fields
	private ObscuredInt _idx;
	private ObscuredInt _type;
	private ObscuredString _title;
	private ObscuredString _msg;
	private ObscuredString _itemType;
	private ObscuredInt _itemNo;
	private ObscuredInt _itemCnt;
	private ObscuredString _et;
	#endregion

	#region Constructors
	public PostInfo()
	{
	}

	public PostInfo(PostInfo postInfo)
	{
		idx = postInfo.idx;
		type = postInfo.type;
		title = postInfo.title;
		msg = postInfo.msg;
		itemType = postInfo.itemType;
		itemNo = postInfo.itemNo;
		itemCnt = postInfo.itemCnt;
		et = postInfo.et;
	}
	#endregion

	#region Properties
	/// <summary>
	/// 우편 인덱스
	/// </summary>
	public int idx
	{
		get { return _idx; }
		set { _idx = value; }
	}

	/// <summary>
	/// 우편 종류 (1 아이템)
	/// </summary>
	public int type
	{
		get { return _type; }
		set { _type = value; }
	}

	/// <summary>
	/// 제목
	/// </summary>
	public string title
	{
		get { return _title; }
		set { _title = value; }
	}

	/// <summary>
	/// 내용
	/// </summary>
	public string msg
	{
		get { return _msg; }
		set { _msg = value; }
	}

	/// <summary>
	/// 아이템 타입 (ERewardType 이름)
	/// </summary>
	public string itemType
	{
		get { return _itemType; }
		set { _itemType = value; }
	}

	/// <summary>
	/// 아이템 번호
	/// </summary>
	public int itemNo
	{
		get { return _itemNo; }
		set { _itemNo = value; }
	}

	/// <summary>
	/// 아이템 수량
	/// </summary>
	public int itemCnt
	{
		get { return _itemCnt; }
		set { _itemCnt = value; }
	}

	/// <summary>
	/// 만료 일시, a server date string (UTC, e.g. "2020-05-06 11:18:00.643")
	/// </summary>
	public string et
	{
		get { return _et; }
		set { _et = value; }
	}
	#endregion
}
