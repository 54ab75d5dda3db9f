/*
 * Holds the cost and yield for each map extension step, keyed by extension count. Each step has a
 * build time, experience, coins, and up to three pairs of item number and count. Get picks the row
 * that applies once a given number of extensions has already been done.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_extend_map)]
public class CfgExtendMap : DataBase
{
	private ObscuredInt _extend_cnt;						//- 확장횟수
	public int extend_cnt 
	{	
		get { return _extend_cnt; }
		set { _extend_cnt = value; } 
	}

    private ObscuredInt _b_time;							//- 빌딩 소요시간
    public int b_time
    {
        get { return _b_time; }
        set { _b_time = value; }
    }
    
    private ObscuredInt _exp;								//- 경험치 증가
	public int exp 
	{	
		get { return _exp; }
		set { _exp = value; } 
	}

	private ObscuredInt _coin;								//- 코인 증가
	public int coin 
	{	
		get { return _coin; }
		set { _coin = value; } 
	}

    private ObscuredInt _item1_no;
    public int item1_no
    {
        get { return _item1_no; }
        set { _item1_no = value; }
    }

    private ObscuredInt _item1_cnt;
    public int item1_cnt
    {
        get { return _item1_cnt; }
        set { _item1_cnt = value; }
    }

    private ObscuredInt _item2_no;
    public int item2_no
    {
        get { return _item2_no; }
        set { _item2_no = value; }
    }

    private ObscuredInt _item2_cnt;
    public int item2_cnt
    {
        get { return _item2_cnt; }
        set { _item2_cnt = value; }
    }

    private ObscuredInt _item3_no;
    public int item3_no
    {
        get { return _item3_no; }
        set { _item3_no = value; }
    }

    private ObscuredInt _item3_cnt;
    public int item3_cnt
    {
        get { return _item3_cnt; }
        set { _item3_cnt = value; }
    }

    

    //-----------------------------------------

    public override CKey Key 
    { 
        get 
        {
            if (key == null) 
			{
                // The key is built from extend_cnt on first read and cached, so extend_cnt must be
                // set before Key is first read.
                key = new CKey(extend_cnt);
            }
            return key; 
        }
    }

    //-----------------------------------------
	// 대상검색
	//-----------------------------------------

    public static CfgExtendMap Get(int extendCnt)
	{
        List<CfgExtendMap> list = DataManager.GetCfgList<CfgExtendMap>(false);
        // Takes the first row in list order whose extend_cnt is greater than the argument. With
        // rows 1, 2 and 3 and an extendCnt of 1, this gives row 2.
        CfgExtendMap cfg = list.Find(item => item.extend_cnt > extendCnt);
        // When no row is greater, as with an extendCnt of 5 and rows up to 3, the last row in the
        // list is used, so counts past the table keep the final step's values.
        if (cfg == null)
            cfg = list.Last();
        return cfg;
	}
}
