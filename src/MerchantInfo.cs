/*
 * Describes a merchant entry (no, et, eNo) and the items it needs. Each need carries a building
 * number, item number, count, is_help flag, a friend thumbnail string and the related FriendInfo,
 * with scalars held in obscured fields.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class MerchantNeedItem
{
    public int bNo { get { return _bNo; } set { _bNo = value; } }
    ObscuredInt _bNo;
    public int no { get { return _no; } set { _no = value; } }
    ObscuredInt _no;
    public int cnt { get { return _cnt; } set { _cnt = value; } }
    ObscuredInt _cnt;
    public int is_help { get { return _is_help; } set { _is_help = value; } }
    ObscuredInt _is_help;

    public string fThumb { get { return _fThumb; } set { _fThumb = value; } }
    ObscuredString _fThumb;

    public FriendInfo friend;
}

public class MerchantInfo {

    public MerchantInfo()
    {
    }

    /// <summary>
    /// Copies the scalars but shares the same need list, so adding or editing needs through one
    /// object shows in the other.
    /// </summary>
    public MerchantInfo(MerchantInfo merchantInfo)
    {
        no = merchantInfo.no;
        et = merchantInfo.et;
        eNo = merchantInfo.eNo;
        need = merchantInfo.need;
    }


    public int no { get { return _no; } set { _no = value; } }
    ObscuredInt _no;
    public int et { get { return _et; } set { _et = value; } }
    ObscuredInt _et;
    public int eNo { get { return _eNo; } set { _eNo = value; } }
    ObscuredInt _eNo;
    public List<MerchantNeedItem> need = new List<MerchantNeedItem>();

}
