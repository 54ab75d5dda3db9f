/*
 * Holds per-rarity config rows keyed by the rarity value. The rows mix integer counts and
 * probabilities with two float ratios, all in anti-cheat wrappers. Get fetches the row for a
 * rarity, and GetSpiritCount reads one value through it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_rarity)]

public class CfgRarity : DataBase
{
	private ObscuredInt _rarity;
	public int rarity { get{ return (int)_rarity;} set{ _rarity = (ObscuredInt)value;}}
	private ObscuredInt _action_prob;
	public int action_prob { get{ return (int)_action_prob;} set{ _action_prob = (ObscuredInt)value;}}
	private ObscuredInt _action_count;
	public int action_count { get{ return (int)_action_count;} set{ _action_count = (ObscuredInt)value;}}
	private ObscuredInt _dragon_skin_prob;
	public int dragon_skin_prob { get{ return (int)_dragon_skin_prob;} set{ _dragon_skin_prob = (ObscuredInt)value;}}
	private ObscuredInt _dragon_skin_dp_spirit;
	public int dragon_skin_dp_spirit { get{ return (int)_dragon_skin_dp_spirit;} set{ _dragon_skin_dp_spirit = (ObscuredInt)value;}}
	private ObscuredFloat _delivery_ratio;
	public float delivery_ratio { get{ return (float)_delivery_ratio;} set{ _delivery_ratio = (ObscuredFloat)value;}}
	private ObscuredFloat _airfield_ratio;
	public float airfield_ratio { get{ return (float)_airfield_ratio;} set{ _airfield_ratio = (ObscuredFloat)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(rarity);
			}
			return key;
		}
	}
	
	public static CfgRarity Get( int rarity )
	{
		CKey key = new CKey(rarity);
		var list = DataManager.GetCfgDictionary<CfgRarity>(false);
		if(list == null || !list.ContainsKey(key))
			return null;
		
		return list[key];
	}
	/// <summary>
	/// Returns 0 when no row exists for the rarity, so an unknown rarity yields no spirit rather
	/// than an error. Otherwise it returns dragon_skin_dp_spirit from the row that Get found.
	/// </summary>
	public static int GetSpiritCount( int rarity )
	{
		CfgRarity cfg = CfgRarity.Get(rarity);
		if( cfg == null ) return 0;

		return cfg.dragon_skin_dp_spirit;
	}
}
