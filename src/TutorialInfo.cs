using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The user's tutorial progress: the tutorial in progress (no 0 when none), its saved sequence and
/// the numbers of the tutorials already completed.
/// </summary>
public class TutorialInfo
{
	#region Fields
	private ObscuredInt _no;
	private ObscuredInt _seq;
	#endregion

	#region Properties
	/// <summary>
	/// 진행중인 튜토리얼 번호
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// 저장된 시퀀스
	/// </summary>
	public int seq
	{
		get { return _seq; }
		set { _seq = value; }
	}

	/// <summary>
	/// 완료한 튜토리얼 번호들
	/// </summary>
	public List<int> complete = new List<int>();
	#endregion
}
