/*
 * Holds one row of the t_cfg_build table, which describes a buildable object, and adds helpers
 * that read the rest of the loaded table. Each column is stored in an ObscuredInt or ObscuredFloat
 * field and exposed through a plain int or float property. Derived properties turn the raw codes
 * into enums, localized text and flags. Rows that share a positive is_multi value form a group,
 * and the count helpers count that group, optionally only the rows unlocked at a given level. The
 * static lookups go through DataManager, so they only return rows once the table has been loaded
 * there.
 */
using UnityEngine;
using System.ComponentModel;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_build)]
public class CfgBuild : DataBase
{
	/// <summary>
	/// Anti-Cheat Toolkit obscured types keep each value encoded in memory, and the properties
	/// below convert them implicitly to and from plain int or float.
	/// </summary>
	ObscuredInt _no                    ;
	ObscuredInt _no_re                 ;
	ObscuredInt _type                  ;
	ObscuredInt _shop_type             ;
	ObscuredInt _shop_type_sub         ;
	ObscuredInt _open_lv               ;
	ObscuredInt _is_multi              ;
	ObscuredInt _is_move               ;
	ObscuredInt _is_water              ;
	ObscuredInt _is_store              ;
	ObscuredInt _is_sell               ;
	ObscuredInt _sell_price            ;
	ObscuredInt _is_delivery           ;
	ObscuredInt _door                  ;
	ObscuredInt _b_money_type          ;
	ObscuredInt _b_price               ;
    /// <summary>
    /// DefaultValueAttribute only records -1 as metadata and does not assign the field by itself.
    /// </summary>
    [DefaultValueAttribute(-1)]
    ObscuredInt _b_time                ;
    ObscuredInt _b_exp                 ;
	ObscuredInt _slot_init             ;
	ObscuredInt _slot_max              ;
	ObscuredInt _slot_up_money_type    ;
	ObscuredInt _slot_up_price_init    ;
	ObscuredInt _slot_up_price_plus    ;
	ObscuredInt _open_item1_no         ;
	ObscuredInt _open_item1_cnt        ;
	ObscuredInt _open_item2_no         ;
	ObscuredInt _pen_item2_cnt         ;
	ObscuredInt _open_item3_no         ;
	ObscuredInt _open_item3_cnt        ;
	ObscuredInt _reputation            ;
	ObscuredInt _reward                ;
	ObscuredInt _size_x                ;
	ObscuredInt _size_y                ;
	ObscuredFloat _thumbnail_rate      ;
	ObscuredInt _start_date            ;
	ObscuredInt _end_date              ;

	public CfgBuild()
	{
	}

	/// <summary>
	/// Each property is a straight pass-through to its backing field, with no range checks.
	/// </summary>
	public int  no                    { get { return                    _no                   ; } set { _no                    = value; } }
	public int  no_re                 { get { return                    _no_re                ; } set { _no_re                 = value; } }
	public int  type                  { get { return                    _type                 ; } set { _type                  = value; } }
	public int  shop_type             { get { return                    _shop_type            ; } set { _shop_type             = value; } }
	public int  shop_type_sub         { get { return                    _shop_type_sub        ; } set { _shop_type_sub         = value; } }
	public int  open_lv               { get { return                    _open_lv              ; } set { _open_lv               = value; } }
	public int  is_multi              { get { return                    _is_multi             ; } set { _is_multi              = value; } }
	public int  is_move               { get { return                    _is_move              ; } set { _is_move               = value; } }
	public int  is_water              { get { return                    _is_water             ; } set { _is_water              = value; } }
	public int  is_store              { get { return                    _is_store             ; } set { _is_store              = value; } }
	public int  is_sell               { get { return                    _is_sell              ; } set { _is_sell               = value; } }
	public int  sell_price            { get { return                    _sell_price           ; } set { _sell_price            = value; } }
	public int  is_delivery           { get { return                    _is_delivery          ; } set { _is_delivery           = value; } }
	public int  door                  { get { return                    _door                 ; } set { _door                  = value; } }
	public int  b_money_type          { get { return                    _b_money_type         ; } set { _b_money_type          = value; } }
	public int  b_price               { get { return                    _b_price              ; } set { _b_price               = value; } }
	public int  b_time                { get { return                    _b_time               ; } set { _b_time                = value; } }
	public int  b_exp                 { get { return                    _b_exp                ; } set { _b_exp                 = value; } }
	public int  slot_init             { get { return                    _slot_init            ; } set { _slot_init             = value; } }
	public int  slot_max              { get { return                    _slot_max             ; } set { _slot_max              = value; } }
	public int  slot_up_money_type    { get { return                    _slot_up_money_type   ; } set { _slot_up_money_type    = value; } }
	public int  slot_up_price_init    { get { return                    _slot_up_price_init   ; } set { _slot_up_price_init    = value; } }
	public int  slot_up_price_plus    { get { return                    _slot_up_price_plus   ; } set { _slot_up_price_plus    = value; } }
	public int  open_item1_no         { get { return                    _open_item1_no        ; } set { _open_item1_no         = value; } }
	public int  open_item1_cnt        { get { return                    _open_item1_cnt       ; } set { _open_item1_cnt        = value; } }
	public int  open_item2_no         { get { return                    _open_item2_no        ; } set { _open_item2_no         = value; } }
	/// <summary>
	/// This property reads and writes _pen_item2_cnt.
	/// </summary>
	public int  open_item2_cnt        { get { return                    _pen_item2_cnt        ; } set { _pen_item2_cnt         = value; } }
	public int  open_item3_no         { get { return                    _open_item3_no        ; } set { _open_item3_no         = value; } }
	public int  open_item3_cnt        { get { return                    _open_item3_cnt       ; } set { _open_item3_cnt        = value; } }
	public int  reputation            { get { return                    _reputation           ; } set { _reputation            = value; } }
	public int  reward                { get { return                    _reward               ; } set { _reward                = value; } }
	public int  size_x                { get { return                    _size_x               ; } set { _size_x                = value; } }
	public int  size_y                { get { return                    _size_y               ; } set { _size_y                = value; } }
	public float thumbnail_rate       { get { return                    _thumbnail_rate       ; } set { _thumbnail_rate        = value; } }
	public int  start_date            { get { return                    _start_date           ; } set { _start_date            = value; } }
	public int  end_date              { get { return                    _end_date             ; } set { _end_date              = value; } }

	/// <summary>
	/// Name and description text are keyed by no_re rather than no, so rows that share a no_re show
	/// the same text.
	/// </summary>
	public string LocalizeName { get { return Localize.GetValue("BUILD_{0}", no_re); } }
	public string LocalizeDes { get { return Localize.GetValue("BUILD_{0}_DES", no_re); } }
	/// <summary>
	/// These casts do not validate anything, so a code with no matching enum member still casts to
	/// that number.
	/// </summary>
	public EBuildingType BuildingType { get { return (EBuildingType)type; } }
	public EConstructionType ShopType { get { return (EConstructionType)shop_type; } }
	public EDecoType DecoType { get { return (EDecoType)shop_type_sub; } }
	public EMoneyType MoneyType { get { return (EMoneyType)b_money_type; } }
	/// <summary>
	/// True when at least one of the three open item numbers is positive; the counts are not
	/// checked.
	/// </summary>
	public bool IsPublic { get { return open_item1_no > 0 || open_item2_no > 0 || open_item3_no > 0;} }
	/// <summary>
	/// This inclusive range check depends on the numeric order of EBuildingType, so any member
	/// added between CLOSE_FENCE and NATURAL_FENCE would count as a fence.
	/// </summary>
	public bool IsFence { get { return BuildingType >= EBuildingType.CLOSE_FENCE && BuildingType <= EBuildingType.NATURAL_FENCE; } }

	public override CKey Key
	{
		get
		{
			// The key is built once from no and cached in the inherited key field, so changing no
			// after the first read leaves the cached key unchanged.
			if (key == null)
			{
				key = new CKey(
					no
				);
			}
			return key;
		}
	}

    /// <summary>
    /// 건설할 수 있는 갯수
    /// </summary>
    public int MaximumCount
    {
        get
        {
            // A zero is_multi means only one copy can be built.
            if (is_multi == 0) return 1;
            if(is_multi > 0)
            {
                int m_count = 0;

                // Counts every row with the same is_multi value, this row included; for example,
                // three rows with is_multi 7 give 3. Each read scans the whole table.
                List<CfgBuild> builds = DataManager.GetCfgList<CfgBuild>();
                for (int i = 0; i < builds.Count; i++)
                {
                    if (builds[i].is_multi == is_multi)
                    {
                        m_count += 1;
                    }
                }
                return m_count;
            }
            // A negative is_multi falls through to -1.
            return -1;
        }
    }

    /// <summary>
    /// 현재 건설할 수 있는 건설 가능 갯수
    /// </summary>
    public int CurrentMaximumCount
    {
        get
        {
            // Unlike MaximumCount, a negative is_multi also returns 1 here.
            if (is_multi <= 0) return 1;
            //유저의 레벨이 건설 제약을 해제해준 레벨인가
            int m_count = 0;
            List<CfgBuild> builds = DataManager.GetCfgList<CfgBuild>();
            for (int i = 0; i < builds.Count; i++)
            {
                // Counts only the group rows already unlocked at the current user level; with
                // group open_lv values 1, 10 and 20 and user level 12, the result is 2.
                if (builds[i].is_multi == is_multi && builds[i].open_lv <= UserManager.USER.lv)
                {
                    m_count += 1;
                }
            }
            return m_count;
        }
    }

    /// <summary>
    /// 해당 레벨에 건설할 수 있는 건설 가능 갯수
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int LevelMaximumCount(int level)
    {
        // Same count as CurrentMaximumCount, but against the given level, so callers can preview a
        // level the user has not reached.
        if (is_multi <= 0) return 1;
        int m_count = 0;
        List<CfgBuild> builds = DataManager.GetCfgList<CfgBuild>();
        for (int i = 0; i < builds.Count; i++)
        {
            if (builds[i].is_multi == is_multi && builds[i].open_lv <= level)
            {
                m_count += 1;
            }
        }
        return m_count;
    }

    /// <summary>
    /// A new CKey is built from the number in the same way the Key property builds one.
    /// </summary>
    public static CfgBuild Get(int no)
    {
        CKey key = new CKey(
                no
                );
        Dictionary<CKey, CfgBuild> cfgDic = DataManager.GetCfgDictionary<CfgBuild>();
        // Returns null both when the table is not loaded and when no row has this number.
        if (cfgDic == null || (cfgDic != null && !cfgDic.ContainsKey(key)))
        {
            return null;
        }
        else
        {
            return cfgDic[key];
        }
    }

    public static List<CfgBuild> GetOpenList(int currLevel, int targetLevel)
    {
        List<CfgBuild> cfgList = DataManager.GetCfgList<CfgBuild>();
        // Keeps rows that unlock after currLevel and up to and including targetLevel; for
        // currLevel 5 and targetLevel 8 that means open_lv 6, 7 or 8. FindAll returns a new list,
        // so the table list itself is not changed.
        cfgList = cfgList.FindAll(item => item.open_lv > currLevel && item.open_lv <= targetLevel);
        return cfgList;
    }
}
