/*
 * Holds one row of the bank level table keyed by level, with exp, coin and max_store columns in
 * obscured fields. Get maps a level to its row through DataManager's dictionary and returns null
 * when the table or the level is missing.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_bank_lv)]
public class CfgBankLv : DataBase
{
	ObscuredInt _lv;
	ObscuredInt _exp;
	ObscuredInt _coin;
	ObscuredInt _max_store;
	public int lv
	{
		set{ _lv = value; }
		get{ return _lv; }
	}
	public int exp
	{
		set{ _exp = value; }
		get{ return _exp; }
	}
	public int coin
	{
		set{ _coin = value; }
		get{ return _coin; }
	}
	public int max_store
	{
		set{ _max_store = value; }
		get{ return _max_store; }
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

    public static CfgBankLv Get(int level)
    {
        var key = new CKey(level);
        var dic = DataManager.GetCfgDictionary<CfgBankLv>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }
#endregion
}
