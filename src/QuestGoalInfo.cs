using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One goal of a quest: what to do (text_id takes goal_cnt), how far the user got (cnt) and the
/// shortcut that leads there.
/// </summary>
public class QuestGoalInfo
{
	#region Fields
	private ObscuredString _icon_id;
	private ObscuredString _text_id;
	private ObscuredInt _goal_cnt;
	private ObscuredInt _cnt;
	private ObscuredInt _shortcut_idx;
	#endregion

	#region Properties
	/// <summary>
	/// 목표 아이콘
	/// </summary>
	public string icon_id
	{
		get { return _icon_id; }
		set { _icon_id = value; }
	}

	/// <summary>
	/// 목표 텍스트 키
	/// </summary>
	public string text_id
	{
		get { return _text_id; }
		set { _text_id = value; }
	}

	/// <summary>
	/// 목표 수치
	/// </summary>
	public int goal_cnt
	{
		get { return _goal_cnt; }
		set { _goal_cnt = value; }
	}

	/// <summary>
	/// 현재 수치
	/// </summary>
	public int cnt
	{
		get { return _cnt; }
		set { _cnt = value; }
	}

	/// <summary>
	/// 바로가기 번호 (CfgShortcut)
	/// </summary>
	public int shortcut_idx
	{
		get { return _shortcut_idx; }
		set { _shortcut_idx = value; }
	}

	/// <summary>
	/// Reached once cnt is at least goal_cnt.
	/// </summary>
	public bool? goal_complete_state { get { return cnt >= goal_cnt; } }
	#endregion
}
