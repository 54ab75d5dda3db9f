/*
 * Holds one monster row keyed by no: group, regen, disappear and kill times, plus the groggy
 * chance and duration. Each value is stored as an ObscuredInt behind an int property.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_monster )]
public class CfgMonster : DataBase {

	ObscuredInt _no;
	ObscuredInt _group_no;
	ObscuredInt _regen_time;
	ObscuredInt _disappear_time;
	ObscuredInt _kill_time;
	ObscuredInt _target_groggy_prob;
	ObscuredInt _target_groggy_time;

	public int no { get { return _no; } set { _no = value; } }
	public int group_no { get { return _group_no; } set { _group_no = value; } }
	public int regen_time { get { return _regen_time; } set { _regen_time = value; } }
	public int disappear_time { get { return _disappear_time; } set { _disappear_time = value; } }
	public int kill_time { get { return _kill_time; } set { _kill_time = value; } }
	public int target_groggy_prob { get { return _target_groggy_prob; } set { _target_groggy_prob = value; } }
	public int target_groggy_time { get { return _target_groggy_time; } set { _target_groggy_time = value; } }

	/// <summary>
	/// Built lazily from no and cached in the inherited key field.
	/// </summary>
	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (no);
			return key;
		}
	}

	/// <summary>
	/// Builds a CKey from _no and looks it up in the loaded dictionary. A missing table or row
	/// gives null rather than an exception.
	/// </summary>
	public static CfgMonster Get(int _no) {
		CKey ckey = new CKey (_no);
		Dictionary<CKey, CfgMonster> dic = DataManager.GetCfgDictionary<CfgMonster> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgMonster;
	}
}
