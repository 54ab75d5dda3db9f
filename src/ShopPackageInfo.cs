/*
 * Tracks one sale package by saleNo, with its end time et and purchase_cnt held in ObscuredInt
 * fields.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class ShopPackageInfo {
    private ObscuredInt _saleNo;
    public int saleNo { get { return _saleNo; } set { _saleNo = value; } }
    private ObscuredInt _et;
    public int et { get { return _et; } set { _et = value; } }
    private ObscuredInt _purchase_cnt;
    public int purchase_cnt { get { return _purchase_cnt; } set { _purchase_cnt = value; } }

}
