/*
 * Holds one loading-tip row keyed by no, with a minimum user level, a weight prob and a text id.
 * getRandomCfg keeps only the rows whose user_lv is at or below the current user's level, sums
 * their weights with GetTotalProb, and walks a running total to pick one row by weight.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityCustomDebug;

[DataAttribute(Table = ECfgType.t_cfg_loading_tip )]
public class CfgLoadingTip : DataBase {

	ObscuredInt _no;
	ObscuredInt _user_lv;
	ObscuredInt _dragon_no;
	ObscuredInt _prob;
	ObscuredString _text_id;

	public int no { get { return _no; } set { _no = value; } }
	public int user_lv { get { return _user_lv; } set { _user_lv = value; } }
	public int dragon_no { get { return _dragon_no; } set { _dragon_no = value; } }
	public int prob { get { return _prob ; } set { _prob = value; } }
	public string text_id { get { return _text_id; } set { _text_id = value; } }

	/// <summary>
	/// Built from no on the first read and then cached in key, so changing no afterwards leaves the
	/// key unchanged.
	/// </summary>
	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (no);
			return key;
		}
	}

	public static CfgLoadingTip getRandomCfg () {
		Dictionary<CKey, CfgLoadingTip> dic = DataManager.GetCfgDictionary<CfgLoadingTip> ();
		if (dic == null || dic.Count <= 0)
		{
			HDebug.LogError ("CfgLoadingTip null");
			return null;
		}

		List <CfgLoadingTip> list = new List<CfgLoadingTip> ();
		foreach (KeyValuePair<CKey, CfgLoadingTip> cfgItem in dic) {
			if (cfgItem.Value.user_lv <= UserManager.USER.lv)
				list.Add (cfgItem.Value);
		}

		int totalProb = GetTotalProb(list);
		int currTotalProb = 0;

		// The integer Range overload excludes its upper bound, so random runs from 0 to totalProb.
		// With weights 10 and 30 the range is 0..40: values 0..10 select the first row and 11..40
		// select the second.
		int random = UnityEngine.Random.Range(0, totalProb + 1);
		
		for (int i = 0; i < list.Count; i++)
		{
			currTotalProb += list[i].prob;
			if (random <= currTotalProb) {
				return list[i];
			}
		}

		// Reached when no row passed the level filter: totalProb is 0, random is 0, and the loop
		// has no row to return.
		return null;
	}

	static int GetTotalProb(List<CfgLoadingTip> list)
	{
		int totalProb = 0;
		for (int i = 0; i < list.Count; i++)
		{
			totalProb += list[i].prob;
		}

		return totalProb;
	}

	public static CfgLoadingTip Get(int no) {
		CKey ckey = new CKey (no);
		Dictionary<CKey, CfgLoadingTip> dic = DataManager.GetCfgDictionary<CfgLoadingTip> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgLoadingTip;
	}
}
