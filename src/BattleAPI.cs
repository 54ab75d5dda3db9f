/// <summary>
/// Sub-keys of the Battle opcode, as Operation sends them.
/// </summary>
public enum BattleAPI
{
	BATTLE_INFOMATION_INIT = 1,		// Operation.BattleInfomationInit
	CREATE_BATTLE_MONSTER = 2,		// Operation.CreateBattleMonster
	DROP_BATTLE_ITEM = 3,			// Operation.DropBattleItem
	GET_BATTLE_REWARD = 4,			// Operation.GetBattleReward
}
