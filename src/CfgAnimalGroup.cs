/*
 * Holds one row of the animal group config table, keyed by group number, with obscured goal and
 * reward columns. Get returns the row for a number, or null if the table or the row is absent.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_animal_group)]
public class CfgAnimalGroup : DataBase
{
	ObscuredInt _no;
	ObscuredInt _goal;
	ObscuredInt _reward;
	public int no
	{
		set{ _no = value; }
		get{ return _no; }
	}
	public int goal
	{
		set{ _goal = value; }
		get{ return _goal; }
	}
	public int reward
	{
		set{ _reward = value; }
		get{ return _reward; }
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

    public static CfgAnimalGroup Get(int no)
    {
        var key = new CKey(no);
        var dic = DataManager.GetCfgDictionary<CfgAnimalGroup>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }
#endregion
}
