/*
 * Holds one row of the bank get cost table keyed by cnt, giving a money type and amount for that
 * count. Get builds a key from the count and returns the matching dictionary row, or null when the
 * table is missing or has no such count.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_bank_get_cost)]
public class CfgBankGetCost : DataBase
{
	ObscuredInt _cnt;
	ObscuredInt _money_type;
	ObscuredInt _money_cnt;
	public int cnt
	{
		set{ _cnt = value; }
		get{ return _cnt; }
	}
	public int money_type
	{
		set{ _money_type = value; }
		get{ return _money_type; }
	}
	public int money_cnt
	{
		set{ _money_cnt = value; }
		get{ return _money_cnt; }
	}
#region SubFunction
    public override CKey Key
    {
        get
        {
            if (key == null)
            {
                key = new CKey(cnt);
            }
            return key;
        }
    }

    public static CfgBankGetCost Get(int count)
    {
        var key = new CKey(count);
        var dic = DataManager.GetCfgDictionary<CfgBankGetCost>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }
#endregion
}
