using System.Collections.Generic;

/// <summary>
/// The user's quests (Quest 1: "quest") and the quests that arrived while playing and are not
/// shown in the quest panel yet.
/// </summary>
public class QuestListInfo
{
	/// <summary>
	/// 진행중인 퀘스트
	/// </summary>
	public List<QuestInfo> quest = new List<QuestInfo>();
	/// <summary>
	/// 새로 받은 퀘스트
	/// </summary>
	public List<QuestInfo> add_quest = new List<QuestInfo>();
}
