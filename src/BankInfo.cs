/*
 * Holds bank state (bLv, bExp, bCoin, oCoin, r_et, g_cnt and a build flag) in ObscuredInt and
 * ObscuredBool fields behind plain int and bool properties, and lazily resolves the config for the
 * current level.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class BankInfo {

    public int bLv { get { return _bLv; } set { _bLv = value; } }
    public int bExp { get { return _bExp; } set { _bExp = value; } }
    public int bCoin { get { return _bCoin; } set { _bCoin = value; } }
    public int oCoin { get { return _oCoin; } set { _oCoin = value; } }
    public int r_et { get { return _r_et; } set { _r_et = value; } }
    public int g_cnt { get { return _g_cnt; } set { _g_cnt = value; } }
    public bool build_complete { get { return _build_complete; } set { _build_complete = value; } }

    ObscuredInt _bLv;
    ObscuredInt _bExp;
    ObscuredInt _bCoin;
    ObscuredInt _oCoin;
    ObscuredInt _r_et;
    ObscuredInt _g_cnt;
    ObscuredBool _build_complete;

    private CfgBankLv _cfgBankLv;
    /// <summary>
    /// Resolved from bLv on the first read and then cached, so a later change to bLv leaves it
    /// stale until the setter assigns a new config or null.
    /// </summary>
    public CfgBankLv cfgBankLv { get { if (_cfgBankLv == null) _cfgBankLv = CfgBankLv.Get(bLv); return _cfgBankLv; } set { _cfgBankLv = value; } }

}
