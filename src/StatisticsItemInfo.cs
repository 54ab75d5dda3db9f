using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One statistic of the user's profile, shown as a dragon hall row: its number and count.
/// </summary>
public class StatisticsItemInfo : ElementInfo
{
	#region Fields
	private ObscuredInt _stNo;
	private ObscuredInt _cnt;
	#endregion

	#region Constructors
	public StatisticsItemInfo()
	{
	}

	/// <summary>
	/// A fresh entry for a config row, counted 0.
	/// </summary>
	public StatisticsItemInfo(CfgStatistics cfgStatistics)
	{
		stNo = cfgStatistics.no;
		cnt = 0;
	}

	public StatisticsItemInfo(StatisticsItemInfo info)
	{
		stNo = info.stNo;
		cnt = info.cnt;
	}
	#endregion

	#region Properties
	/// <summary>
	/// 통계 번호
	/// </summary>
	public int stNo
	{
		get { return _stNo; }
		set { _stNo = value; }
	}

	/// <summary>
	/// 수치
	/// </summary>
	public int cnt
	{
		get { return _cnt; }
		set { _cnt = value; }
	}
	#endregion
}
