/*
 * Pairs dragons with decoration numbers, one row per pair, and lets callers gather every
 * decoration row for a given dragon.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon_deco)]

public class CfgDragonDeco : DataBase
{
	private ObscuredInt _dragon_no;
	public int dragon_no { get{ return (int)_dragon_no;} set{ _dragon_no = (ObscuredInt)value;}}
	private ObscuredInt _deco_no;
	public int deco_no { get{ return (int)_deco_no;} set{ _deco_no = (ObscuredInt)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(dragon_no,deco_no);
			}
			return key;
		}
	}

	public static List<CfgDragonDeco> GetDragonDecos(int dNo)
	{
		Dictionary<CKey, CfgDragonDeco> list = DataManager.GetCfgDictionary<CfgDragonDeco>(false);
		// A missing or empty table yields null, whereas a loaded table with no row for dNo yields
		// an empty list, so callers must handle both results.
		if(list == null || list.Count == 0) 
			return null;

		List<CfgDragonDeco> decoList = new List<CfgDragonDeco>();
		foreach(var iter in list)
		{
			if(dNo == iter.Value.dragon_no)
			{
				decoList.Add(iter.Value);
			}
		}

		return decoList;
	}
}
