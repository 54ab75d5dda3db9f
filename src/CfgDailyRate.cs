/*
 * Holds one row of the daily rate table, keyed by grade, pairing an evaluation ratio and a reward
 * ratio with a grade text id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

[DataAttribute(Table = ECfgType.t_cfg_daily_rate)]
[System.Serializable]
public class CfgDailyRate : DataBase
{
    public CfgDailyRate() : base() { }

    [SerializeField] private ObscuredInt  _grade;              public int grade { get { return _grade; } set { _grade = value; } }
    [SerializeField] private ObscuredFloat _evaluation_ratio;  public float evaluation_ratio { get { return _evaluation_ratio; } set { _evaluation_ratio = value; } }
    [SerializeField] private ObscuredFloat _reward_ratio;      public float reward_ratio { get { return _reward_ratio; } set { _reward_ratio = value; } }
    [SerializeField] private ObscuredString _text_id_grade;    public string text_id_grade { get { return _text_id_grade; } set { _text_id_grade = value; } }

    public override CKey Key
    {
        get
        {
            // The key is the grade alone, so each grade maps to one row. It is cached on first
            // read.
            if (key == null) key = new CKey(grade);
            return key;
        }
    }

    static public CfgDailyRate Get(int grade)
    {
        // Returns null when the table is not loaded or no row has this grade.
        CKey key = new CKey(grade);
        Dictionary<CKey, CfgDailyRate> dic = DataManager.GetCfgDictionary<CfgDailyRate>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }
}
