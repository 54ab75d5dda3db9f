using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One achievement of the user, shown as a dragon hall row: its number, the rank reached, the
/// running count and stat (0 in progress, 1 reward waiting, 2 finished).
/// </summary>
public class AchieveItemInfo : ElementInfo
{
	#region Fields
	private ObscuredInt _acNo;
	private ObscuredInt _rank;
	private ObscuredInt _cnt;
	private ObscuredInt _stat;
	#endregion

	#region Constructors
	public AchieveItemInfo()
	{
	}

	/// <summary>
	/// A fresh entry for a config row: its number and rank, nothing counted yet.
	/// </summary>
	public AchieveItemInfo(CfgAchievements cfgAchievements)
	{
		acNo = cfgAchievements.no;
		rank = cfgAchievements.rank;
		cnt = 0;
		stat = 0;
	}

	public AchieveItemInfo(AchieveItemInfo info)
	{
		acNo = info.acNo;
		rank = info.rank;
		cnt = info.cnt;
		stat = info.stat;
	}
	#endregion

	#region Properties
	/// <summary>
	/// 업적 번호
	/// </summary>
	public int acNo
	{
		get { return _acNo; }
		set { _acNo = value; }
	}

	/// <summary>
	/// 달성 단계
	/// </summary>
	public int rank
	{
		get { return _rank; }
		set { _rank = value; }
	}

	/// <summary>
	/// 누적 수치
	/// </summary>
	public int cnt
	{
		get { return _cnt; }
		set { _cnt = value; }
	}

	/// <summary>
	/// 상태 (0 진행, 1 보상 대기, 2 완료)
	/// </summary>
	public int stat
	{
		get { return _stat; }
		set { _stat = value; }
	}

	/// <summary>
	/// Localization key of the title, e.g. "AC_3" for achievement 3.
	/// </summary>
	public string TitieKey { get { return string.Format("AC_{0}", acNo); } }

	/// <summary>
	/// Localization key of the description, e.g. "AC_3_DES"; its text takes the target count.
	/// </summary>
	public string DesKey { get { return string.Format("AC_{0}_DES", acNo); } }
	#endregion
}
