/*
 * Links dragons to actions, one row per dragon and action pair. The two-argument Get finds a
 * single pair in the keyed dictionary. The one-argument Get collects every row for a dragon from
 * the list form of the same table.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon_action_panel)]

public class CfgDragonActionPanel : DataBase
{
	private ObscuredInt _dragon_no;
	public int dragon_no { get{ return (int)_dragon_no;} set{ _dragon_no = (ObscuredInt)value;}}
	private ObscuredInt _action_no;
	public int action_no { get{ return (int)_action_no;} set{ _action_no = (ObscuredInt)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(dragon_no,action_no);
			}
			return key;
		}
	}

	public static CfgDragonActionPanel Get(int dragon_no,int antion_no)
	{
		CKey key = new CKey(dragon_no,antion_no);
		var list = DataManager.GetCfgDictionary<CfgDragonActionPanel>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}
	
	public static List<CfgDragonActionPanel> Get(int dragon_no)
	{
		var list = DataManager.GetCfgList<CfgDragonActionPanel>(false);
		// FindAll returns a new list, which is empty when no row carries this dragon number.
		List<CfgDragonActionPanel> retList = list.FindAll(item=> {
			return (item.dragon_no == dragon_no);
		});
		
		return retList;
	}
	
}
