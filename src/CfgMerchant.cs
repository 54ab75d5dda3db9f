/*
 * Holds one merchant row keyed by no, with its required type string, search time and dialog limit.
 * It also offers a localized name and a lookup by number.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_merchant )]
public class CfgMerchant : DataBase {

	ObscuredInt _no;
	ObscuredString _type_merchant_need;
	ObscuredInt _search_time;
	ObscuredInt _max_dialog;

	public int no { get { return _no; } set { _no = value; } }
	public string type_merchant_need { get { return _type_merchant_need; } set { _type_merchant_need = value; } }
	public int search_time { get { return _search_time; } set { _search_time = value; } }
	public int max_dialog { get { return _max_dialog; } set { _max_dialog = value; } }

	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (no);
			return key;
		}
	}

	/// <summary>
	/// Passes the MER_{0} pattern and no to Localize.GetValue, so the displayed name comes from the
	/// localization table rather than from this row.
	/// </summary>
	public string LocalizeName
	{
		get {
			return Localize.GetValue("MER_{0}", no);
		}
	}

	/// <summary>
	/// Returns null when the table is not loaded or has no row for no.
	/// </summary>
	public static CfgMerchant Get(int no) {
		CKey ckey = new CKey (no);
		Dictionary<CKey, CfgMerchant> dic = DataManager.GetCfgDictionary<CfgMerchant> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgMerchant;
	}
}
