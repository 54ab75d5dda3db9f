/*
 * Holds one login reward row keyed by day_no, giving the reward type and count for that day, each
 * kept as an ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_login_reward )]
public class CfgLoginReward : DataBase {

	ObscuredInt _day_no;
	ObscuredInt _reward_type;
	ObscuredInt _reward_cnt;
	public int day_no { get { return _day_no; } set { _day_no = value; } }
	public int reward_type { get { return _reward_type; } set { _reward_type = value; } }
	public int reward_cnt { get { return _reward_cnt; } set { _reward_cnt = value; } }

	/// <summary>
	/// Built from day_no on the first read and cached from then on.
	/// </summary>
	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (day_no);
			return key;
		}
	}
}
