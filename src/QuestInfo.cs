using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One quest of the user: its number, its goals with their progress and, from the config, its
/// texts and rewards. A quest is complete when every goal is reached.
/// </summary>
public class QuestInfo
{
	#region Fields
	private ObscuredInt _no;
	private CfgQuest cfgQuest;
	private List<RewardInfo> ltReward;

	/// <summary>
	/// 목표 목록
	/// </summary>
	public List<QuestGoalInfo> goal = new List<QuestGoalInfo>();

	/// <summary>
	/// Set for a quest that arrived while playing, until its quest window has shown the start view
	/// once.
	/// </summary>
	public bool response_new_quest_state;
	#endregion

	#region Properties
	/// <summary>
	/// 퀘스트 번호 (CfgQuest)
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// Looked up for no and kept until no changes.
	/// </summary>
	public CfgQuest CfgQuest
	{
		get
		{
			if (cfgQuest == null || cfgQuest.no != no)
				cfgQuest = CfgQuest.Get(no);
			return cfgQuest;
		}
	}

	/// <summary>
	/// The config's three reward slots in order; an unused slot has cnt 0.
	/// </summary>
	public List<RewardInfo> reward
	{
		get
		{
			CfgQuest cfg = CfgQuest;
			if (ltReward == null && cfg != null)
			{
				ltReward = new List<RewardInfo>();
				ltReward.Add(new RewardInfo() { type = cfg.reward1_type, no = cfg.reward1_no, icon_id = cfg.reward1_icon, cnt = cfg.reward1_cnt });
				ltReward.Add(new RewardInfo() { type = cfg.reward2_type, no = cfg.reward2_no, icon_id = cfg.reward2_icon, cnt = cfg.reward2_cnt });
				ltReward.Add(new RewardInfo() { type = cfg.reward3_type, no = cfg.reward3_no, icon_id = cfg.reward3_icon, cnt = cfg.reward3_cnt });
			}
			return ltReward;
		}
	}

	/// <summary>
	/// True when every goal is reached; null while the quest has no goal list.
	/// </summary>
	public bool? complete_state
	{
		get
		{
			if (goal == null)
				return null;
			return goal.TrueForAll(item => item.goal_complete_state.Value);
		}
	}
	#endregion
}
