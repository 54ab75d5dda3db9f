/*
 * Holds one garrison entry keyed by sNo, with des, et and sCnt kept in ObscuredInt fields; the
 * constructor sets only sNo, leaving the rest at zero.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;


public class GarrisonsInfo {


    public GarrisonsInfo(int sNo)
    {
        this.sNo = sNo;
    }
    public int sNo { get { return _sNo; } set { _sNo = value; } }
    ObscuredInt _sNo;
    public int des { get { return _des; } set { _des = value; } }
    ObscuredInt _des;
    public int et { get { return _et; } set { _et = value; } }
    ObscuredInt _et;
    public int sCnt { get { return _sCnt; } set { _sCnt = value; } }
    ObscuredInt _sCnt;

}
