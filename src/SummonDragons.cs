/*
 * Turns a flat summon record with three fixed need slots into a SummonDragons that holds a list of
 * needed items. BaseSummonDragonInfo holds sIdx, dNo and the n1 to n3 number and count pairs. The
 * converting constructor copies sIdx and dNo and appends one ItemInfo for each used slot.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseSummonDragonInfo
{
    ObscuredInt _sIdx;
    public int sIdx { get { return _sIdx; } set { _sIdx = value; } }
    ObscuredInt _dNo;
    public int dNo { get { return _dNo; } set { _dNo = value; } }
    ObscuredInt _n1No;
    public int n1No { get { return _n1No; } set { _n1No = value; } }
    ObscuredInt _n1Cnt;
    public int n1Cnt { get { return _n1Cnt; } set { _n1Cnt = value; } }
    ObscuredInt _n2No;
    public int n2No { get { return _n2No; } set { _n2No = value; } }
    ObscuredInt _n2Cnt;
    public int n2Cnt { get { return _n2Cnt; } set { _n2Cnt = value; } }
    ObscuredInt _n3No;
    public int n3No { get { return _n3No; } set { _n3No = value; } }
    ObscuredInt _n3Cnt;
    public int n3Cnt { get { return _n3Cnt; } set { _n3Cnt = value; } }
}


public class SummonDragons
{
    /// <summary>
    /// Starts empty, so the parameterless constructor yields no needs.
    /// </summary>
    public List<ItemInfo> NeedItems = new List<ItemInfo>();
    ObscuredInt _sIdx;
    public int sIdx { get { return _sIdx; } set { _sIdx = value; } }
    ObscuredInt _dNo;
    public int dNo { get { return _dNo; } set { _dNo = value; } }
    public SummonDragons()
    {

    }
    /// <summary>
    /// Slots with number 0 are skipped and the n1, n2, n3 order is kept: n1 5×2, n2 0, n3 7×1 gives
    /// NeedItems [5×2, 7×1]. A slot with a number but count 0 is still added.
    /// </summary>
    public SummonDragons(BaseSummonDragonInfo sd)
    {
        this.sIdx = sd.sIdx;
        this.dNo = sd.dNo;

        if (sd.n1No != 0)
        {
            ItemInfo item = new ItemInfo();
            item.no = sd.n1No;
            item.cnt = sd.n1Cnt;
            NeedItems.Add(item);
        }

        if (sd.n2No != 0)
        {
            ItemInfo item = new ItemInfo();
            item.no = sd.n2No;
            item.cnt = sd.n2Cnt;
            NeedItems.Add(item);
        }
        if (sd.n3No != 0)
        {
            ItemInfo item = new ItemInfo();
            item.no = sd.n3No;
            item.cnt = sd.n3Cnt;
            NeedItems.Add(item);
        }
    }
}
