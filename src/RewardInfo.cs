/*
 * Obscured records for reward entries and stored items, plus plain CheckDBList and CheckDB
 * containers holding a list of named entries, each with a drop value, alongside a last number.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 보급품 교환 정보
/// </summary>
public class RewardInfo
{
    private ObscuredString _icon_id;
    private ObscuredString _type;
    private ObscuredInt _no;
    private ObscuredInt _cnt;
    private ObscuredInt _is_ad;

    public string icon_id
    {
        get { return _icon_id;}
        set { _icon_id = value; }
    }

    public string type
    {
        get { return _type;}
        set { _type = value; }
    }

    public int no
    {
        get { return _no;}
        set { _no = value; }
    }

    public int cnt
    {
        get { return _cnt;}
        set { _cnt = value; }
    }

    public int is_ad
    {
        get { return _is_ad;}
        set { _is_ad = value; }
    }
}






/// <summary>
/// 창고 아이템 정보
/// </summary>
public class ItemInfo
{
    private ObscuredString _type;
    private ObscuredInt _no;
    private ObscuredInt _cnt;

    public ItemInfo()
    {

    }

    /// <summary>
    /// no is set before type because CfgProduct.GetType reads it through the property; cnt stays 0.
    /// </summary>
    public ItemInfo(int iNo)
    {
   
        this.no = iNo;
        this.type = CfgProduct.GetType(no);
    }

    public string type
    {
        get { return _type;}
        set { _type = value; }
    }

    public int no
    {
        get { return _no;}
        set { _no = value; }
    }

    public int cnt
    {
        get { return _cnt;}
        set { _cnt = value; }
    }

    /// <summary>
    /// Returns no, so an item's key is its product number.
    /// </summary>
    public int Key { get { return this.no; } }
}






/// <summary>
/// Unlike the classes above, these use a plain field and auto-properties with no obscured storage.
/// </summary>
public class CheckDBList
{
    public List<CheckDB> data = new List<CheckDB>();

    public int last { get; set; }
}




public class CheckDB
{
    public string name { get; set; }
    public int drop { get; set; }
}
