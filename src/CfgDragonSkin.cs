/*
 * Describes one dragon skin row, keyed by its own number and tied to a dragon through dragon_no.
 * Get finds one skin, GetDragonSkins gathers every skin of a dragon, and the name properties
 * combine the dragon's localized name with the skin's text id. Text ids are kept as ObscuredString
 * and returned as plain strings.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon_skin)]

public class CfgDragonSkin : DataBase
{
	private ObscuredInt _no;
	public int no { get{ return (int)_no;} set{ _no = (ObscuredInt)value;}}
	private ObscuredInt _dragon_no;
	public int dragon_no { get{ return (int)_dragon_no;} set{ _dragon_no = (ObscuredInt)value;}}
	private ObscuredInt _rarity;
	public int rarity { get{ return (int)_rarity;} set{ _rarity = (ObscuredInt)value;}}
	private ObscuredInt _con_reputation;
	public int con_reputation { get{ return (int)_con_reputation;} set{ _con_reputation = (ObscuredInt)value;}}
	private ObscuredInt _con_etc;
	public int con_etc { get{ return (int)_con_etc;} set{ _con_etc = (ObscuredInt)value;}}
	private ObscuredString _text_id_prefix {get; set;}
	public string text_id_prefix { get{ return (string)_text_id_prefix;} set{ _text_id_prefix = (ObscuredString)value;}}
	private ObscuredString _text_id_story {get; set;}
	public string text_id_story { get{ return (string)_text_id_story;} set{ _text_id_story = (ObscuredString)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(no);
			}
			return key;
		}
	}

	public static CfgDragonSkin Get(int no)
	{
		CKey key = new CKey(no);
		var list = DataManager.GetCfgDictionary<CfgDragonSkin>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}

	public static List<CfgDragonSkin> GetDragonSkins(int dNo)
	{
		Dictionary<CKey, CfgDragonSkin> list = DataManager.GetCfgDictionary<CfgDragonSkin>(false);
		// Returns null for a missing or empty table, and an empty list when no skin belongs to
		// dNo.
		if(list == null || list.Count == 0) 
			return null;

		List<CfgDragonSkin> skinList = new List<CfgDragonSkin>();
		foreach(var iter in list)
		{
			if(dNo == iter.Value.dragon_no)
			{
				skinList.Add(iter.Value);
			}
		}

		return skinList;
	}
	public string LocalizeDragonName
	{
		get{ return Localize.GetValue("DRAGON_{0}",dragon_no); }
	}
	public string LocalizeSkinName
	{
		// Uses text_id_prefix directly as the text key. The dragon name, by contrast, formats a
		// pattern with a number.
		get{ return Localize.GetValue(text_id_prefix,false); }
	}
	public string LocalizeFullName
	{
		// A skin whose no equals its dragon_no shows only the dragon name. Otherwise the skin name
		// comes first: with dragon_no 5 and no 12, the result is the skin name, a space, then the
		// dragon name.
		get {
			string nameStr = LocalizeDragonName;
			if( dragon_no != no )
				nameStr = string.Format("{0} {1}",LocalizeSkinName,nameStr);
			return nameStr;
		}
	}
	public string LocalizeDes
	{
		get{ return Localize.GetValue("DRAGON_{0}_DES",dragon_no); }
	}

	public string SkinName
	{
		get{ return GameHelper.GetDragonSkinName(dragon_no,rarity,no); }
	}
}
