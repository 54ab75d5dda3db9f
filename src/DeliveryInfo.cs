/*
 * Plain data holders for deliveries that keep their numbers and strings in CodeStage anti-cheat
 * obscured fields, read and written as ordinary int, long and string through properties.
 * DeliveryInfo also derives status checks by comparing its stored times with
 * WebManager.ServerTime, and treats two deliveries as the same when their dIdx matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One item entry with a type, a number and a count; each property converts to and from its
/// obscured backing field on every get and set.
/// </summary>
public class DeliveryADInfo
{
    private ObscuredString _itemType;
    private ObscuredInt _itemNo;
    private ObscuredInt _itemCnt;

    public string itemType
    {
        get { return _itemType;}
        set { _itemType = value; }
    }

    public int itemNo
    {
        get { return _itemNo;}
        set { _itemNo = value; }
    }

    public int itemCnt
    {
        get { return _itemCnt;}
        set { _itemCnt = value; }
    }
}





/// <summary>
/// 배송 정보
/// </summary>
public class DeliveryInfo
{
    private ObscuredLong _dIdx;
    private ObscuredLong _pIdx;
    /// <summary>
    /// 닉네임 대신에 닉넴만
    /// </summary>
    private ObscuredLong _nIdx;
    /// <summary>
    /// 주문 요청 시각
    /// </summary>
    private ObscuredInt _crt;
    /// <summary>
    /// 주문 도착 시각
    /// </summary>
    private ObscuredInt _drt;
    /// <summary>
    /// 취소 시간
    /// </summary>
    private ObscuredInt _et;
    /// <summary>
    /// 항구 인덱스
    /// </summary>
    private ObscuredLong _bIdx;
    public List<ItemInfo> nItem = new List<ItemInfo>();


    /// <summary>
    /// 신규인지 여부
    /// </summary>
    public bool IsNew;
    /// <summary>
    /// 긴급인가
    /// </summary>
    public bool IsImmediately;
    /// <summary>
    /// 보상 캐시
    /// </summary>
    private ObscuredInt _rCash = new ObscuredInt();
    /// <summary>
    /// 보상 코인
    /// </summary>
    private ObscuredInt _rCoin = new ObscuredInt();
    /// <summary>
    /// 보상 경험치
    /// </summary>
    private ObscuredInt _rExp = new ObscuredInt();
    /// <summary>
    /// 보상 티켓
    /// </summary>
    private ObscuredInt _rTicket = new ObscuredInt();
    /// <summary>
    /// 보상 벌크 코인(페이백 mr칭)
    /// </summary>
    private ObscuredInt _rCoinRank = new ObscuredInt();



    public long dIdx
    {
        get { return _dIdx; }
        set { _dIdx = value; }
    }

    public long pIdx
    {
        get { return _pIdx;}
        set { _pIdx = value; }
    }

    public long nIdx
    {
        get { return _nIdx;}
        set { _nIdx = value; }
    }

    public int crt
    {
        get { return _crt;}
        set { _crt = value; }
    }

    public int drt
    {
        get { return _drt;}
        set { _drt = value; }
    }

    public int et
    {
        get { return _et;}
        set { _et = value; }
    }

    public long bIdx
    {
        get { return _bIdx;}
        set { _bIdx = value; }
    }

    public int rCash
    {
        get { return _rCash;}
        set { _rCash = value; }
    }

    public int rCoin
    {
        get { return _rCoin;}
        set { _rCoin = value; }
    }
    public int rExp
    {
        get { return _rExp;}
        set { _rExp = value; }
    }

    public int rTicket
    {
        get { return _rTicket;}
        set { _rTicket = value; }
    }

    public int rCoinRank
    {
        get { return _rCoinRank;}
        set { _rCoinRank = value; }
    }



    /// <summary>
    /// True while drt is positive and et is still in the future: with drt 500 and et 1000, server
    /// time 900 gives true, but server time 1000 gives false because the comparison is strict.
    /// </summary>
    public bool IsSended { get { return this.drt > 0 && et > 0 && et > WebManager.ServerTime; } }
    /// <summary>
    /// Uses the same time window as IsSended but tests crt, so both can be true for one delivery at
    /// the same server time.
    /// </summary>
    public bool IsCancel { get { return this.crt > 0 && et > 0 && et > WebManager.ServerTime; } }

    public int RemainTime
    {
        get
        {
            // The difference is not clamped: et 1000 at server time 900 gives 100, it turns
            // negative once et has passed, and et 0 gives minus the server time.
            int remainTime = (this.et - (int)WebManager.ServerTime);

            return remainTime;
        }
    }

    /// <summary>
    /// Casts the argument and passes it to the typed overload, so equality rests on dIdx alone.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        return this.Equals((DeliveryInfo)obj);
    }
    public bool Equals(DeliveryInfo delivery)
    {
        return this._dIdx == delivery.dIdx;
    }

    /// <summary>
    /// Every instance hashes to 1. This stays consistent with the dIdx equality but puts every
    /// entry of a hash set or dictionary in one bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return 1;
    }
}
