/*
 * Holds one row of the daily reward table, keyed by a run number and a day within that run, with
 * the reward type, number and count. Rows are read from DataManager's dictionary one at a time, or
 * as a five-day run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

[DataAttribute(Table = ECfgType.t_cfg_daily)]
[System.Serializable]
public class CfgDaily : DataBase
{
    public CfgDaily() : base() { }

    [SerializeField] private ObscuredInt _no;                      public int no { get { return _no; } set { _no = value; } } // 연속
    [SerializeField] private ObscuredInt _day;                     public int day { get { return _day; } set { _day = value; } } // 연속에서 몇일차(오늘인지)
    [SerializeField] private ObscuredString _reward_type;          public string reward_type { get { return _reward_type; } set { _reward_type = value; } } // 보상타입 (gold, item, card...)
    [SerializeField] private ObscuredInt _reward_no;               public int reward_no { get { return _reward_no; } set { _reward_no = value; } } // 보상번호 
    [SerializeField] private ObscuredInt _reward_cnt;              public int reward_cnt { get { return _reward_cnt; } set { _reward_cnt = value; } } // 보상 수량 

    public override CKey Key
    {
        get
        {
            // The key text is the two numbers joined with no separator, so no 3 and day 2 give
            // "32". It is built on first read and then kept, so later changes to no or day leave
            // it unchanged.
            if (key == null) key = new CKey(string.Format("{0}{1}", no, day));
            return key;
        }
    }

    static public CfgDaily Get(int no, int day)
    {
        // Built the same way as Key so lookups match stored rows. Returns null when the table is
        // not loaded or has no such row.
        CKey key = new CKey(string.Format("{0}{1}", no, day));
        Dictionary<CKey, CfgDaily> dic = DataManager.GetCfgDictionary<CfgDaily>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }

    static public List<CfgDaily> getNoList(int no)
    {
        var list = new List<CfgDaily>();
        // The list always has five entries, for days 1 to 5. A day with no row stays in the list
        // as null.
        for(int day=1; day <= 5; day ++)
        {
            list.Add(CfgDaily.Get(no, day));
        }
        return list;
    }
}
