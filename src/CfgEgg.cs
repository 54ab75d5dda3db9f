/*
 * Holds one egg config row keyed by egg number: integer rarity, probability and hatch-time bounds
 * plus one float scale. Each value is held in an anti-cheat wrapper and converted on every get and
 * set. Get returns the row for a number from the loaded dictionary.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_egg)]

public class CfgEgg : DataBase
{
	private ObscuredInt _no;
	public int no { get{ return (int)_no;} set{ _no = (ObscuredInt)value;}}
	private ObscuredInt _egg_rarity;
	public int egg_rarity { get{ return (int)_egg_rarity;} set{ _egg_rarity = (ObscuredInt)value;}}
	private ObscuredInt _egg_rarity_prob;
	public int egg_rarity_prob { get{ return (int)_egg_rarity_prob;} set{ _egg_rarity_prob = (ObscuredInt)value;}}
	private ObscuredInt _min_hatch_time;
	public int min_hatch_time { get{ return (int)_min_hatch_time;} set{ _min_hatch_time = (ObscuredInt)value;}}
	private ObscuredInt _max_hatch_time;
	public int max_hatch_time { get{ return (int)_max_hatch_time;} set{ _max_hatch_time = (ObscuredInt)value;}}
	private ObscuredInt _dragon_prob;
	public int dragon_prob { get{ return (int)_dragon_prob;} set{ _dragon_prob = (ObscuredInt)value;}}
	private ObscuredInt _animal_prob;
	public int animal_prob { get{ return (int)_animal_prob;} set{ _animal_prob = (ObscuredInt)value;}}
	private ObscuredFloat _product_quantity_scale;
	public float product_quantity_scale { get{ return (float)_product_quantity_scale;} set{ _product_quantity_scale = (ObscuredFloat)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(no);
			}
			return key;
		}
	}

	/// <summary>
	/// Returns null when the table is not loaded or has no row for this number. The key is built
	/// from no, just as Key does.
	/// </summary>
	public static CfgEgg Get(int no)
	{
		CKey key = new CKey(no);
		var list = DataManager.GetCfgDictionary<CfgEgg>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}
}
