/*
 * Holds one row of the animal config table keyed by animal number, with obscured backing fields
 * for each column and localized name and description text looked up by that number. Get does a
 * dictionary lookup by key, while GetGroup filters the full list by group number and orders it by
 * number.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_animal)]
public class CfgAnimal : DataBase
{
	ObscuredInt _no;
	ObscuredInt _group_no;
	ObscuredInt _open_lv;
	ObscuredInt _egg_rarity;
	ObscuredInt _view_limit;
	ObscuredInt _first_reward;
	ObscuredInt _move_type;
	ObscuredFloat _size_rate;
	ObscuredInt _type_pattern;
	public int no
	{
		set{ _no = value; }
		get{ return _no; }
	}
	public int group_no
	{
		set{ _group_no = value; }
		get{ return _group_no; }
	}
	public int open_lv
	{
		set{ _open_lv = value; }
		get{ return _open_lv; }
	}
	public int egg_rarity
	{
		set{ _egg_rarity = value; }
		get{ return _egg_rarity; }
	}
	public int view_limit
	{
		set{ _view_limit = value; }
		get{ return _view_limit; }
	}
	public int first_reward
	{
		set{ _first_reward = value; }
		get{ return _first_reward; }
	}
	public int move_type
	{
		set{ _move_type = value; }
		get{ return _move_type; }
	}
	public float size_rate
	{
		set{ _size_rate = value; }
		get{ return _size_rate; }
	}
	public int type_pattern
	{
		set{ _type_pattern = value; }
		get{ return _type_pattern; }
	}
    #region SubFunction
    public override CKey Key
    {
        get
        {
            if (key == null)
            {
                key = new CKey(no);
            }
            return key;
        }
    }

    public string LocalizeName
    {
        // Name and description share a key pattern, and the description adds a _DES suffix to the
        // name's pattern.
        get{ return Localize.GetValue("ANIMAL_{0}", no); }
    }

    public string LocalizeDes
    {
        get{ return Localize.GetValue("ANIMAL_{0}_DES", no); }
    }

    public static CfgAnimal Get(int no)
    {
        var key = new CKey(no);
        var dic = DataManager.GetCfgDictionary<CfgAnimal>();
        // Returns null when the dictionary is absent or has no row for this number, rather than
        // throwing.
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }

    public static List<CfgAnimal> GetGroup(int gNo)
    {
        var list = DataManager.GetCfgList<CfgAnimal>();
        // FindAll returns a new list, so the sort below does not reorder DataManager's list.
        list = list.FindAll(item => item.group_no == gNo);
        // Sorts ascending by no. The comparer never returns 0, so rows that share a number have no
        // defined order relative to each other.
        list.Sort((x, y) => x.no < y.no ? -1 : 1);

        return list;
    }
    #endregion
}
