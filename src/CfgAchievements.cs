/*
 * Holds one row of the achievements config table, keyed by achievement number plus rank, with each
 * column kept in an obscured field behind a plain int or string property. Rows are read back
 * through DataManager's list. Get scans that list for the row matching a number and rank, and
 * TotalCount calls Get for each rank from 1 up to a given rank to add up their count values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Data(Table = ECfgType.t_cfg_achievements)]
public class CfgAchievements : DataBase
{
	/// <summary>
	/// Each column pairs a private ObscuredInt or ObscuredString, which keeps the value encoded in
	/// memory, with a public property that converts implicitly to and from the plain type.
	/// </summary>
	ObscuredInt _no { get; set; }
	public int no
	{
		set{ _no = value; }
		get{ return _no; }
	}
	ObscuredInt _rank { get; set; }
	public int rank
	{
		set{ _rank = value; }
		get{ return _rank; }
	}
	ObscuredInt _count { get; set; }
	public int count
	{
		set{ _count = value; }
		get{ return _count; }
	}
	ObscuredInt _reward_cash { get; set; }
	public int reward_cash
	{
		set{ _reward_cash = value; }
		get{ return _reward_cash; }
	}
	ObscuredInt _reward_coin { get; set; }
	public int reward_coin
	{
		set{ _reward_coin = value; }
		get{ return _reward_coin; }
	}
	ObscuredInt _reward_exp { get; set; }
	public int reward_exp
	{
		set{ _reward_exp = value; }
		get{ return _reward_exp; }
	}
	ObscuredString _reward_item_type { get; set; }
	public string reward_item_type
	{
		set{ _reward_item_type = value; }
		get{ return _reward_item_type; }
	}
	ObscuredInt _reward_item_no { get; set; }
	public int reward_item_no
	{
		set{ _reward_item_no = value; }
		get{ return _reward_item_no; }
	}
	ObscuredInt _reward_item_cnt { get; set; }
	public int reward_item_cnt
	{
		set{ _reward_item_cnt = value; }
		get{ return _reward_item_cnt; }
	}
	ObscuredInt _type { get; set; }
	public int type
	{
		set{ _type = value; }
		get{ return _type; }
	}
#region SubFunction
    public override CKey Key
    {
        get
        {
            // Built once on first read and cached in the inherited key field, so later changes to
            // no or rank do not change the key.
            if (key == null)
            {
                key = new CKey(_no, _rank);
            }
            return key;
        }
    }
    public static CfgAchievements Get(int acNo, int rank)
    {
        var list = DataManager.GetCfgList<CfgAchievements>();
        if (list == null || list.Count == 0)
            return null;
        // Linear scan that returns the first matching row, or null when none matches.
        CfgAchievements data = list.Find(item => item.no == acNo && item.rank == rank);

        return data;
    }

    // 업적 누적 카운팅(Hunt / Stack).
    public static int TotalCount(int acNo, int rank) {
        // Rank 0 returns 0, and a negative rank skips the loop and also returns 0. For counts 10,
        // 20 and 30 at ranks 1 to 3, rank 3 gives 60.
        if (0 == rank) {
            return rank;
        }

        int t_total = 0;
        {
            CfgAchievements t_data;

            int i = 1;
            for (; i <= rank; ++i) {
                // Precondition: each rank from 1 up to rank needs a row for acNo, because count is
                // read from Get's result without a null check.
                t_data = Get(acNo, i);
                t_total += t_data.count;
            }
        }

        return t_total;
    }
#endregion
}
