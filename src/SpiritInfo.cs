/*
 * Describes a spirit shop with its item entries and a date window. sDate and eDate are kept as
 * obscured strings and parsed on demand, either into DateTime or into seconds since the Unix
 * epoch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// One shop entry: what is paid (payType, payNo, payCnt), what is given (itemType, itemNo,
/// itemCnt), and the purchase_cnt, quantity and own counters.
/// </summary>
public class SpiritShopItemInfo
{
    private ObscuredInt _saleNo;
    public int saleNo { get { return _saleNo; } set { _saleNo = value; } }
    private ObscuredInt _payType;
    public int payType { get { return _payType; } set { _payType = value; } }
    private ObscuredInt _payNo;
    public int payNo { get { return _payNo; } set { _payNo = value; } }
    private ObscuredInt _payCnt;
    public int payCnt { get { return _payCnt; } set { _payCnt = value; } }
    private ObscuredString _itemType;
    public string itemType { get { return _itemType; } set { _itemType = value; } }
    private ObscuredInt _itemNo;
    public int itemNo { get { return _itemNo; } set { _itemNo = value; } }
    private ObscuredInt _itemCnt;
    public int itemCnt { get { return _itemCnt; } set { _itemCnt = value; } }
    private ObscuredInt _purchase_cnt;
    public int purchase_cnt { get { return _purchase_cnt; } set { _purchase_cnt = value; } }
    private ObscuredInt _quantity;
    public int quantity { get { return _quantity; } set { _quantity = value; } }
    private ObscuredString _text_id;
    public string text_id { get { return _text_id; } set { _text_id = value; } }
    private ObscuredInt _own;
    public int own { get { return _own; } set { _own = value; } }
}

public class SpiritShopInfo
{
    private ObscuredInt _shopNo;
    public int shopNo { get { return _shopNo; } set { _shopNo = value; } }
    private ObscuredString _sDate;
    public string sDate { get { return _sDate; } set { _sDate = value; } }
    private ObscuredString _eDate;
    public string eDate { get { return _eDate; } set { _eDate = value; } }

    /// <summary>
    /// Not initialised here, so it stays null until assigned.
    /// </summary>
    public List<SpiritShopItemInfo> shop;

    /// <summary>
    /// Convert.ToDateTime parses with the current culture and throws FormatException on text it
    /// cannot read.
    /// </summary>
    public DateTime StartDateConverToDateTime()
    {
        return Convert.ToDateTime(sDate);
    }

    public DateTime EndDateConverToDateTime()
    {
        return Convert.ToDateTime(eDate);
    }

    /// <summary>
    /// Subtracts the epoch with no time-zone conversion, so the parsed clock time is read as if it
    /// were UTC; a start at midnight one day after the epoch gives 86400.
    /// </summary>
    public double StartDateConverToUnixTime()
    {
        TimeSpan sTime = (StartDateConverToDateTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return sTime.TotalSeconds;
    }

    /// <summary>
    /// Same conversion as the start time; the two values can be compared directly to measure the
    /// shop's window in seconds.
    /// </summary>
    public double EndDateConverToUnixTime()
    {
        TimeSpan eTime = (EndDateConverToDateTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return eTime.TotalSeconds;
    }

}
