using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The attendance state: the daily reward table no, the day reached and stat (0 while today's
/// reward is still to be taken).
/// </summary>
public class DailyInfo
{
	#region Fields
	private ObscuredInt _no;
	private ObscuredInt _day;
	private ObscuredInt _stat;
	#endregion

	#region Properties
	/// <summary>
	/// 출석 보상 테이블 번호 (CfgDaily)
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// 출석 일차
	/// </summary>
	public int day
	{
		get { return _day; }
		set { _day = value; }
	}

	/// <summary>
	/// 오늘 보상 수령 상태 (0 미수령)
	/// </summary>
	public int stat
	{
		get { return _stat; }
		set { _stat = value; }
	}
	#endregion
}
