/*
 * Holds one row of the animal level table keyed by level, pairing a soul value with minimum and
 * maximum cash rewards that are stored as strings rather than numbers. Get looks the row up by
 * level through DataManager's dictionary and returns null when the table or the level is missing.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_animal_lv)]
public class CfgAnimalLv : DataBase
{
	ObscuredInt _lv;
	ObscuredInt _soul;
	ObscuredString _min_reward_cash;
	ObscuredString _max_reward_cash;
	public int lv
	{
		set{ _lv = value; }
		get{ return _lv; }
	}
	public int soul
	{
		set{ _soul = value; }
		get{ return _soul; }
	}
	public string min_reward_cash
	{
		set{ _min_reward_cash = value; }
		get{ return _min_reward_cash; }
	}
	public string max_reward_cash
	{
		set{ _max_reward_cash = value; }
		get{ return _max_reward_cash; }
	}
#region SubFunction
    public override CKey Key
    {
        get
        {
            if (key == null)
            {
                key = new CKey(lv);
            }
            return key;
        }
    }

    public static CfgAnimalLv Get(int lv)
    {
        var key = new CKey(lv);
        var dic = DataManager.GetCfgDictionary<CfgAnimalLv>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }
#endregion
}
