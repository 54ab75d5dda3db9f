/*
 * Holds market state: r_et, sCnt, fCnt and a list of boxes. Each box carries mIdx, iType, price,
 * sale and its items, and every scalar is stored as an obscured value.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;


public class MarketBoxInfo
{
    private ObscuredLong _mIdx;
    public long mIdx { get { return _mIdx; } set { _mIdx = value; } }
    private ObscuredString _iType;
    public string iType { get { return _iType; } set { _iType = value; } }
    private ObscuredInt _price;
    public int price { get { return _price; } set { _price = value; } }
    private ObscuredInt _sale;
    public int sale { get { return _sale; } set { _sale = value; } }
    /// <summary>
    /// Starts empty rather than null, so callers can add items without a check.
    /// </summary>
    public List<ItemInfo> item = new List<ItemInfo>();
}

public class MarketInfo
{
    private ObscuredInt _r_et;
    public int r_et { get { return _r_et; } set { _r_et = value; } }
    private ObscuredInt _sCnt;
    public int sCnt { get { return _sCnt; } set { _sCnt = value; } }
    private ObscuredInt _fCnt;
    public int fCnt { get { return _fCnt; } set { _fCnt = value; } }

    /// <summary>
    /// Starts empty, so a market with no boxes loops zero times instead of failing.
    /// </summary>
    public List<MarketBoxInfo> BoxInfo = new List<MarketBoxInfo>();
}
