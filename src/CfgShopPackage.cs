/*
 * Holds one shop package row, keyed by sale_no, with an inapp_no, shop number, sequence, quantity,
 * start and end date strings, display text and images, and a reward string holding JSON.
 * GetPackageItemList turns the reward JSON into PackageItem entries on demand. Rows can be found
 * directly by sale_no, or by scanning all rows for an inapp_no.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DataAttribute(Table = ECfgType.t_cfg_shop_package)]
[System.Serializable]
public class CfgShopPackage : DataBase
{
    public CfgShopPackage() : base() { }

    [SerializeField] private ObscuredInt _sale_no;                 public int sale_no { get { return _sale_no; } set { _sale_no = value; } }
    [SerializeField] private ObscuredInt _inapp_no;                public int inapp_no { get { return _inapp_no; } set { _inapp_no = value; } }
    [SerializeField] private ObscuredInt _sequence;                public int sequence { get { return _sequence; } set { _sequence = value; } }
    [SerializeField] private ObscuredInt _shop_no;                 public int shop_no { get { return _shop_no; } set { _shop_no = value; } }
    [SerializeField] private ObscuredInt _quantity;                public int quantity { get { return _quantity; } set { _quantity = value; } }
    [SerializeField] private ObscuredString _start_date;           public string start_date { get { return _start_date; } set { _start_date = value; } }
    [SerializeField] private ObscuredString _end_date;             public string end_date { get { return _end_date; } set { _end_date = value; } }
    [SerializeField] private ObscuredString _reward;          public string reward { get { return _reward; } set { _reward = value; } }
    [SerializeField] private ObscuredString _text_id;              public string text_id { get { return _text_id; } set { _text_id = value; } }
    [SerializeField] private ObscuredString _text_id_sub;              public string text_id_sub { get { return _text_id_sub; } set { _text_id_sub = value; } }
    [SerializeField] private ObscuredString _image_back;           public string image_back { get { return _image_back; } set { _image_back = value; } }
    [SerializeField] private ObscuredString _image_front;          public string image_front { get { return _image_front; } set { _image_front = value; } }
    [SerializeField] private ObscuredInt _color;                   public int color { get { return _color; } set { _color = value; } }
    [SerializeField] private ObscuredInt _tag;                   public int tag { get { return _tag; } set { _tag = value; } }
    
    /// <summary>
    /// Cache for the parsed reward. It starts empty, so the first GetPackageItemList call fills it.
    /// </summary>
    List<PackageItem> Items = new List<PackageItem>();
    public List<PackageItem> GetPackageItemList()
    {
        // Parsing runs only while the cache is empty, so a reward that yields no items is parsed
        // again on every call. The same list object is returned each time, so a caller that
        // changes it also changes the cache.
        if (Items.Count <= 0) Items = JsonHelper.Deserialize<PackageItem[]>(reward).ToList();
        return Items;
    }

    public override CKey Key
    {
        get
        {
            if (key == null) key = new CKey(sale_no);
            return key;
        }
    }

    static public CfgShopPackage Get(int _sale_no)
    {
        // Uses sale_no alone, matching Key. Returns null when the table is not loaded or lacks the
        // row.
        CKey key = new CKey(_sale_no);
        Dictionary<CKey, CfgShopPackage> dic = DataManager.GetCfgDictionary<CfgShopPackage>();
        if (dic == null || !dic.ContainsKey(key))
            return null;
        return dic[key];
    }

    static public CfgShopPackage GetPackage(int inappNo)
    {
        Dictionary<CKey, CfgShopPackage> dic = DataManager.GetCfgDictionary<CfgShopPackage>();
        if (dic == null)
            return null;
        // This is a linear scan over every row. If several rows share an inapp_no, the one the
        // dictionary yields first is returned; null means no row matched.
        foreach (var shopitem in dic)
        {
            if (shopitem.Value.inapp_no == inappNo)
            {
                return shopitem.Value;
            }
        }

        return null;
    }
}

/// <summary>
/// One reward entry from the reward JSON, made of a type string, a number and a count, and filled
/// in by GetPackageItemList.
/// </summary>
[Serializable]
public class PackageItem
{
    public PackageItem() : base() { }
	public string type;
    public int no;
    public int cnt;
}
