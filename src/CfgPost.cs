/*
 * Holds one post template row keyed by no, with its text type, title and message text ids and an
 * end time, plus a lookup by number.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_post )]
public class CfgPost : DataBase {

	ObscuredInt _no;
	ObscuredInt _text_type;
	ObscuredString _text_id_title;
	ObscuredString _text_id_msg;
	ObscuredInt _end_time;

	public int no { get { return _no; } set { _no = value; } }
	public int text_type { get { return _text_type; } set { _text_type = value; } }
	public string text_id_title { get { return _text_id_title; } set { _text_id_title = value; } }
	public string text_id_msg { get { return _text_id_msg; } set { _text_id_msg = value; } }
	public int end_time { get { return _end_time; } set { _end_time = value; } }

	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (no);
			return key;
		}
	}
	
	/// <summary>
	/// ContainsKey is checked before indexing, so an absent number returns null instead of throwing
	/// KeyNotFoundException.
	/// </summary>
	public static CfgPost Get(int no) {
		CKey ckey = new CKey (no);
		Dictionary<CKey, CfgPost> dic = DataManager.GetCfgDictionary<CfgPost> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgPost;
	}
}
