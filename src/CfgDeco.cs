/*
 * Holds one row of the t_cfg_deco table, a decoration number with name and content text ids. It
 * can look up one row by number, or collect the decorations that CfgDragonDeco lists for a given
 * dragon deco number.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_deco)]
public class CfgDeco : DataBase
{
	ObscuredInt _no                    ;
	ObscuredString _text_id_name       ;
	ObscuredString _text_id_con        ;

	public CfgDeco()
	{
	}

	public int no            { get { return _no             ; } set { _no              = value; } }
	public string text_id_name      { get { return _text_id_name     ; } set { _text_id_name      = value; } }
	public string text_id_con       { get { return _text_id_con      ; } set { _text_id_con       = value; } }

	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(
					  no
				);
			}
			return key;
		}
	}

	public static List<CfgDeco> GetDecos(int dNo)
	{
        Dictionary<CKey, CfgDeco> cfgDic = DataManager.GetCfgDictionary<CfgDeco>();
        // Returns null, not an empty list, when the table is missing or empty.
        if (cfgDic == null || cfgDic.Count == 0) return null;
        List<CfgDeco> decos = new List<CfgDeco>();
        var dragonDecoInfo = CfgDragonDeco.GetDragonDecos(dNo);
        for (int i = 0; i < dragonDecoInfo.Count; i++)
        {
            // Dictionary indexing throws KeyNotFoundException, so every deco_no listed by
            // CfgDragonDeco must exist in this table.
            CKey key = new CKey(dragonDecoInfo[i].deco_no);
            decos.Add(cfgDic[key]);
        }
        return decos;
	}

    public static CfgDeco Get(int _no)
    {
        CKey key = new CKey(
                _no
                );
        Dictionary<CKey, CfgDeco> cfgDic = DataManager.GetCfgDictionary<CfgDeco>();
        // Unlike GetDecos, a missing row returns null here instead of throwing.
        if (cfgDic == null || (cfgDic != null && !cfgDic.ContainsKey(key)))
        {
            return null;
        }
        else
        {
            return cfgDic[key];
        }
    }
}
