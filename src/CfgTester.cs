/*
 * Holds one row of the tester table, keyed by idx and holding a device id string. It has no static
 * lookup, so rows are reached only through the table dictionary.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[DataAttribute(Table = ECfgType.t_cfg_tester)]
[System.Serializable]
public class CfgTester : DataBase
{
    public CfgTester() : base() { }

    [SerializeField] private ObscuredInt _idx;                  public int idx { get { return _idx; } set { _idx = value; } }
    [SerializeField] private ObscuredString _device_id;         public string device_id { get { return _device_id; } set { _device_id = value; } }

    public override CKey Key
    {
        get
        {
            if (key == null) key = new CKey(idx);
            return key;
        }
    }
}
