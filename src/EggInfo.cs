using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One egg the user holds. et tells where the egg is: -1 lies in the egg list, 0 sits in the
/// hatchery waiting to start, and a later time is the moment incubation ends.
/// </summary>
public class EggInfo
{
	#region Fields
	private ObscuredLong _idx;
	private ObscuredInt _no;
	private ObscuredInt _et;
	#endregion

	#region Properties
	/// <summary>
	/// 알 인덱스
	/// </summary>
	public long idx
	{
		get { return _idx; }
		set { _idx = value; }
	}

	/// <summary>
	/// 알 번호 (CfgEgg)
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// 부화 완료 시각 (-1 보관, 0 부화기 등록)
	/// </summary>
	public int et
	{
		get { return _et; }
		set { _et = value; }
	}
	#endregion
}
