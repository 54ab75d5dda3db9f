using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One prize of a gacha or gift box, shown as a result row. type is an ERewardType name; idx is
/// the new building's index when the prize is a building ("B").
/// </summary>
public class GachaItemInfo : ElementInfo
{
	#region Fields
	private ObscuredString _type;
	private ObscuredInt _no;
	private ObscuredInt _cnt;
	private ObscuredLong _idx;
	#endregion

	#region Properties
	/// <summary>
	/// 보상 타입 (ERewardType 이름)
	/// </summary>
	public string type
	{
		get { return _type; }
		set { _type = value; }
	}

	/// <summary>
	/// 보상 번호
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// 수량
	/// </summary>
	public int cnt
	{
		get { return _cnt; }
		set { _cnt = value; }
	}

	/// <summary>
	/// 건물 보상의 건물 인덱스
	/// </summary>
	public long idx
	{
		get { return _idx; }
		set { _idx = value; }
	}
	#endregion
}
