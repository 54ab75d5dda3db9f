/*
 * Holds one row of per-building, per-level settings (reputation gain, coin amount and up to four
 * item number/count pairs) and looks rows up in the list DataManager returns for this type. Each
 * value sits in an ObscuredInt, which keeps it masked in memory while the int properties convert
 * on every read and write. Key pairs build_no with lv, but both static helpers scan the whole
 * list, so neither depends on Key having been built.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_collect_build_lv)]
public class CfgCollectBuildLv : DataBase
{
	ObscuredInt _build_no      ;
	ObscuredInt _lv            ;
	ObscuredInt _plus_reputation;
	ObscuredInt _coin          ;
	ObscuredInt _item1_no      ;
	ObscuredInt _item1_cnt     ;
	ObscuredInt _item2_no      ;
	ObscuredInt _item2_cnt     ;
	ObscuredInt _item3_no      ;
	ObscuredInt _item3_cnt     ;
	ObscuredInt _item4_no      ;
	/// <summary>
	/// The item4_cnt property reads and writes this field.
	/// </summary>
	ObscuredInt _item4cnt      ;

	public CfgCollectBuildLv()
	{
	}

	public int  build_no        { get { return                  _build_no       ; } set { _build_no        = value; } }
	public int  lv              { get { return                  _lv             ; } set { _lv              = value; } }
	public int  plus_reputation { get { return                  _plus_reputation; } set { _plus_reputation = value; } }
	public int  coin            { get { return                  _coin           ; } set { _coin            = value; } }
	public int  item1_no        { get { return                  _item1_no       ; } set { _item1_no        = value; } }
	public int  item1_cnt       { get { return                  _item1_cnt      ; } set { _item1_cnt       = value; } }
	public int  item2_no        { get { return                  _item2_no       ; } set { _item2_no        = value; } }
	public int  item2_cnt       { get { return                  _item2_cnt      ; } set { _item2_cnt       = value; } }
	public int  item3_no        { get { return                  _item3_no       ; } set { _item3_no        = value; } }
	public int  item3_cnt       { get { return                  _item3_cnt      ; } set { _item3_cnt       = value; } }
	public int  item4_no        { get { return                  _item4_no       ; } set { _item4_no        = value; } }
	public int  item4_cnt       { get { return                  _item4cnt       ; } set { _item4cnt        = value; } }

	/// <summary>
	/// Built from build_no and lv on first read and then cached, so changing either property
	/// afterwards leaves the key unchanged.
	/// </summary>
	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(
					  build_no
					, lv
				);
			}
			return key;
		}
	}

    /// <summary>
    /// Both build_no and lv must match: for a building with rows at levels 1 to 3, a request for lv
    /// 4 gets null.
    /// </summary>
    public static CfgCollectBuildLv Get(int build_no, int lv)
    {
        // The list is fetched on every call, so results follow whatever DataManager holds at that
        // moment.
        List<CfgCollectBuildLv> cfgCollectbuild = DataManager.GetCfgList<CfgCollectBuildLv>();
        // Linear scan rather than the keyed dictionary; returns the first match or null.
        return cfgCollectbuild.Find((item) => item.build_no == build_no && item.lv == lv);
    }

    /// <summary>
    /// 최대 건물 레벨
    /// </summary>
    /// <param name="build_no"></param>
    /// <returns></returns>
    public static int CollectionMaxLevel(int build_no)
    {
        List<CfgCollectBuildLv> cfgCollectbuild = DataManager.GetCfgList<CfgCollectBuildLv>();

        // Counts rows, so this equals the highest level only when levels run 1 to n with no gaps
        // or repeats. Example: rows at lv 1, 2 and 3 give 3; a building with no rows gives 0.
        cfgCollectbuild = cfgCollectbuild.FindAll((item) => item.build_no == build_no);

        return cfgCollectbuild.Count;
    }
}
