/*
 * Describes one dragon action row, keyed by its number. The values are held in private ObscuredInt
 * auto-properties behind int properties, so every read and write converts through the anti-cheat
 * wrapper. Get returns the loaded row for a number, and LocalizeName builds display text from the
 * same number.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon_action)]

public class CfgDragonAction : DataBase
{
	private ObscuredInt _no {get; set;}
	public int no { get{ return (int)_no;} set{ _no = (ObscuredInt)value;}}
	private ObscuredInt _type {get; set;}
	public int type { get{ return (int)_type;} set{ _type = (ObscuredInt)value;}}
	private ObscuredInt _unlock_lv {get; set;}
	public int unlock_lv { get{ return (int)_unlock_lv;} set{ _unlock_lv = (ObscuredInt)value;}}
	private ObscuredInt _unlock_dragon_lv {get; set;}
	public int unlock_dragon_lv { get{ return (int)_unlock_dragon_lv;} set{ _unlock_dragon_lv = (ObscuredInt)value;}}
	private ObscuredInt _unlock_build_no {get; set;}
	public int unlock_build_no { get{ return (int)_unlock_build_no;} set{ _unlock_build_no = (ObscuredInt)value;}}
	private ObscuredInt _ticket_qty {get; set;}
	public int ticket_qty { get{ return (int)_ticket_qty;} set{ _ticket_qty = (ObscuredInt)value;}}
	private ObscuredInt _target_build_no {get; set;}
	public int target_build_no { get{ return (int)_target_build_no;} set{ _target_build_no = (ObscuredInt)value;}}
	private ObscuredInt _target_build_type {get; set;}
	public int target_build_type { get{ return (int)_target_build_type;} set{ _target_build_type = (ObscuredInt)value;}}
	private ObscuredInt _time {get; set;}
	public int time { get{ return (int)_time;} set{ _time = (ObscuredInt)value;}}
	private ObscuredInt _reward_exp {get; set;}
	public int reward_exp { get{ return (int)_reward_exp;} set{ _reward_exp = (ObscuredInt)value;}}
	private ObscuredInt _reward_coin {get; set;}
	public int reward_coin { get{ return (int)_reward_coin;} set{ _reward_coin = (ObscuredInt)value;}}

	public override CKey Key
	{
		// Key is built from no the first time it is read and cached in the inherited key field
		// afterwards.
		get {
			if (key == null) {
				key = new CKey(no);
			}
			return key;
		}
	}
	public string LocalizeName
	{
		// Passes the action-name pattern and the action number to Localize.GetValue.
		get{ return Localize.GetValue("ACT_{0}",no); }
	}

	/// <summary>
	/// Get builds a fresh CKey from the same field that Key uses. A missing table or an unknown
	/// number gives null rather than an exception.
	/// </summary>
	public static CfgDragonAction Get(int no)
	{
		CKey key = new CKey(no);
		var list = DataManager.GetCfgDictionary<CfgDragonAction>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}
	
}
