/*
 * Describes one dragon from the dragon config table, keyed by its number alone. Stats, costs and
 * requirements sit in ObscuredInt fields, with hp alone an ObscuredFloat, and are exposed as plain
 * int or float properties. Get looks the number up in the loaded dictionary. The two Localize
 * properties turn the number into text through Localize.GetValue, and CheckFavoriteBuilding tests
 * a building number against the three like_build fields.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon)]

public class CfgDragon : DataBase
{
	private ObscuredInt _no;
	public int no { get{ return (int)_no;} set{ _no = (ObscuredInt)value;}}
	private ObscuredInt _open_lv;
	public int open_lv { get{ return (int)_open_lv;} set{ _open_lv = (ObscuredInt)value;}}
	private ObscuredInt _attribute;
	public int attribute { get{ return (int)_attribute;} set{ _attribute = (ObscuredInt)value;}}
	private ObscuredInt _reputation;
	public int reputation { get{ return (int)_reputation;} set{ _reputation = (ObscuredInt)value;}}
	private ObscuredInt _first_reward;
	public int first_reward { get{ return (int)_first_reward;} set{ _first_reward = (ObscuredInt)value;}}
	private ObscuredInt _req_item_no;
	public int req_item_no { get{ return (int)_req_item_no;} set{ _req_item_no = (ObscuredInt)value;}}
	private ObscuredInt _req_item_cnt;
	public int req_item_cnt { get{ return (int)_req_item_cnt;} set{ _req_item_cnt = (ObscuredInt)value;}}
	private ObscuredInt _hire_cost;
	public int hire_cost { get{ return (int)_hire_cost;} set{ _hire_cost = (ObscuredInt)value;}}
	private ObscuredInt _soul_cnt;
	public int soul_cnt { get{ return (int)_soul_cnt;} set{ _soul_cnt = (ObscuredInt)value;}}
	private ObscuredInt _public_pay;
	public int public_pay { get{ return (int)_public_pay;} set{ _public_pay = (ObscuredInt)value;}}
	private ObscuredInt _like_build_1;
	public int like_build_1 { get{ return (int)_like_build_1;} set{ _like_build_1 = (ObscuredInt)value;}}
	private ObscuredInt _like_build_2;
	public int like_build_2 { get{ return (int)_like_build_2;} set{ _like_build_2 = (ObscuredInt)value;}}
	private ObscuredInt _like_build_3;
	public int like_build_3 { get{ return (int)_like_build_3;} set{ _like_build_3 = (ObscuredInt)value;}}
	private ObscuredInt _gacha;
	public int gacha { get{ return (int)_gacha;} set{ _gacha = (ObscuredInt)value;}}
	private ObscuredInt _default_job;
	public int default_job { get{ return (int)_default_job;} set{ _default_job = (ObscuredInt)value;}}
	private ObscuredInt _range;
	public int range { get{ return (int)_range;} set{ _range = (ObscuredInt)value;}}
	private ObscuredFloat _hp;
	public float hp { get{ return (float)_hp;} set{ _hp = (ObscuredFloat)value;}}
	private ObscuredInt _atk;
	public int atk { get{ return (int)_atk;} set{ _atk = (ObscuredInt)value;}}
	private ObscuredInt _atk_delay;
	public int atk_delay { get{ return (int)_atk_delay;} set{ _atk_delay = (ObscuredInt)value;}}
	private ObscuredInt _is_hatch;
	public int is_hatch { get{ return (int)_is_hatch;} set{ _is_hatch = (ObscuredInt)value;}}

	public override CKey Key
	{
		// Key is computed from no on the first read and reused afterwards, so a later change to no
		// does not move the key.
		get {
			if (key == null) {
				key = new CKey(no);
			}
			return key;
		}
	}

	/// <summary>
	/// Returns null when the table is not loaded or holds no row for this number, so callers must
	/// check before using the result.
	/// </summary>
	public static CfgDragon Get(int no)
	{
		CKey key = new CKey(no);
		var list = DataManager.GetCfgDictionary<CfgDragon>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}

	public string LocalizeName
	{
		// Hands a text-key pattern and the dragon number to Localize.GetValue. LocalizeDes below
		// passes the same number with a description pattern.
		get{ return Localize.GetValue("DRAGON_{0}",no); }
	}
	public string LocalizeDes
	{
		get{ return Localize.GetValue("DRAGON_{0}_DES",no); }
	}

	/// <summary>
	/// Returns 1 if bNo equals any of the three like_build values and 0 otherwise. For example,
	/// with like_build_2 = 7, a call with 7 fails the first check and returns 1 on the second. A
	/// bNo of zero matches any slot whose value is zero.
	/// </summary>
	public int CheckFavoriteBuilding( int bNo )
	{
		if( _like_build_1 == bNo )
			return 1;
		if( _like_build_2 == bNo )
			return 1;
		if( _like_build_3 == bNo )
			return 1;

		return 0;
	}
}
