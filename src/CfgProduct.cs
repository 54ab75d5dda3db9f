/*
 * Describes one product or item row keyed by no: unlock level, type string, prices, experience,
 * and flags with min and max ranges for delivery, sailing, market, raid and pot use. eType
 * converts the type string into EItemType on demand, and names and descriptions come from Localize
 * by number. Static helpers look up single rows or filter the loaded list by open_lv, either
 * against the current user's level or between two levels.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_product )]
public class CfgProduct : DataBase {

	ObscuredInt _no;
	ObscuredInt _open_lv;
	ObscuredString _type;
	ObscuredInt _m_time;
	ObscuredInt _buy_price;
	ObscuredInt _sell_price;
	ObscuredInt _cash_price;
	ObscuredInt _exp;
	ObscuredInt _product_cnt;
	ObscuredInt _is_delivery;
	ObscuredInt _min_delivery;
	ObscuredInt _max_delivery;
	ObscuredInt _is_sail;
	ObscuredInt _min_sail;
	ObscuredInt _max_sail;
	ObscuredInt _is_market;
	ObscuredInt _market_ptype;
	ObscuredInt _market_price;
	ObscuredInt _is_raid;
	ObscuredInt _is_pot;
	ObscuredInt _adv_base_prob;
	ObscuredInt _adv_req_stat;
	ObscuredInt _adv_stat_value;
	public int no { get { return _no; } set { _no = value; } }
	public int open_lv { get { return _open_lv; } set { _open_lv = value; } }
	public string type { get { return _type; } set { _type = value; } }
	public int m_time { get { return _m_time; } set { _m_time = value; } }
	public int buy_price { get { return _buy_price; } set { _buy_price = value; } }
	public int sell_price { get { return _sell_price; } set { _sell_price = value; } }
	public int cash_price { get { return _cash_price; } set { _cash_price = value; } }
	public int exp { get { return _exp; } set { _exp = value; } }
	public int product_cnt { get { return _product_cnt; } set { _product_cnt = value; } }
	public int is_delivery { get { return _is_delivery; } set { _is_delivery = value; } }
	public int min_delivery { get { return _min_delivery; } set { _min_delivery = value; } }
	public int max_delivery { get { return _max_delivery; } set { _max_delivery = value; } }
	public int is_sail { get { return _is_sail; } set { _is_sail = value; } }
	public int min_sail { get { return _min_sail; } set { _min_sail = value; } }
	public int max_sail { get { return _max_sail; } set { _max_sail = value; } }
	public int is_market { get { return _is_market; } set { _is_market = value; } }
	public int market_ptype { get { return _market_ptype; } set { _market_ptype = value; } }
	public int market_price { get { return _market_price; } set { _market_price = value; } }
	public int is_raid { get { return _is_raid; } set { _is_raid = value; } }
	public int is_pot { get { return _is_pot; } set { _is_pot = value; } }
	public int adv_base_prob { get { return _adv_base_prob; } set { _adv_base_prob = value; } }
	public int adv_req_stat { get { return _adv_req_stat; } set { _adv_req_stat = value; } }
	public int adv_stat_value { get { return _adv_stat_value; } set { _adv_stat_value = value; } }

	/// <summary>
	/// Parses type again on every read with Enum.Parse. This overload is case-sensitive and throws
	/// ArgumentException when type names no EItemType member, so the table must hold exact enum
	/// names.
	/// </summary>
	public EItemType eType
	{
		get {
			return (EItemType)System.Enum.Parse(typeof(EItemType), type);
		}
	}

	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (no);
			return key;
		}
	}

	/// <summary>
	/// Uses the ITEM_{0} pattern with no; LocalizeDes uses the same number with the _DES pattern.
	/// </summary>
	public string LocalizeName
	{
		get {
			return Localize.GetValue("ITEM_{0}", no);
		}
	}

	public string LocalizeDes
	{
		get {
			return Localize.GetValue("ITEM_{0}_DES", no);
		}
	}
	

	public static CfgProduct Get(int no) {
		CKey ckey = new CKey (no);
		Dictionary<CKey, CfgProduct> dic = DataManager.GetCfgDictionary<CfgProduct> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgProduct;
	}

	/// <summary>
	/// Returns the raw type string, or string.Empty when no row exists, so it does no enum parsing
	/// and cannot throw the way eType can.
	/// </summary>
	public static string GetType(int no) {
		CfgProduct cfg = Get (no);
		if (cfg == null)
			return string.Empty;
		
		return cfg.type;
	}

	/// <summary>
	/// Keeps rows whose open_lv is at or below the user's level. FindAll builds a new list, so the
	/// result does not alter the list held by DataManager.
	/// </summary>
	public static List<CfgProduct> GetOpenList() {
		List<CfgProduct> list = DataManager.GetCfgList<CfgProduct> ();
		list = list.FindAll(item => item.open_lv <= UserManager.USER.lv);
		return list;
	}

	/// <summary>
	/// Keeps rows whose open_lv is above currLevel and at most targetLevel. For 3 and 5, only rows
	/// with open_lv 4 or 5 pass.
	/// </summary>
	public static List<CfgProduct> GetList(int currLevel, int targetLevel) {
		List<CfgProduct> list = DataManager.GetCfgList<CfgProduct> ();
		list = list.FindAll (item => item.open_lv > currLevel && item.open_lv <= targetLevel);	
		return list;
	}
}
