/*
 * Holds one row of the t_cfg_extend_storage config table: an extension count, a maximum item count
 * and three item number/count pairs, each kept in an ObscuredInt behind a plain int property. The
 * row's Key is built from extend_cnt, and the static Get searches the loaded rows for a matching
 * extend_cnt.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//-----------------------------------------
//// t_cfg_extend_storage
//-----------------------------------------

[DataAttribute(Table = ECfgType.t_cfg_extend_storage)]
public class CfgExtendStorage : DataBase
{
    /// <summary>
    /// extend_cnt feeds both Key and Get; changing it after Key has been read leaves the cached key
    /// holding the old count.
    /// </summary>
    private ObscuredInt _extend_cnt;						//- 확장횟수
    public int extend_cnt
    {
        // ObscuredInt converts implicitly to and from int, so callers see ordinary ints while the
        // stored value stays obscured.
        get { return _extend_cnt; }
        set { _extend_cnt = value; }
    }

    private ObscuredInt _max_cnt;							//- 창고 최대 아이템 수
    public int max_cnt
    {
        get { return _max_cnt; }
        set { _max_cnt = value; }
    }

    /// <summary>
    /// Each itemN_no is paired with the itemN_cnt that follows it.
    /// </summary>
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
                // Key is built from extend_cnt on first read and then cached.
                key = new CKey(extend_cnt);
            }
            return key; 
        }
    }

    //-----------------------------------------
	// 대상검색
	//-----------------------------------------

    public static CfgExtendStorage Get(int extend_cnt)
	{
		// Find scans the list in order, so if several rows share an extend_cnt, the first one
		// wins.
		List<CfgExtendStorage> list = DataManager.GetCfgList<CfgExtendStorage>(false);
        // Unlike CfgExtendMap.Get, this needs an exact extend_cnt match and returns null when no
        // row has that count, so callers must handle null.
        return list.Find(item => item.extend_cnt == extend_cnt );
	}
}
