/*
 * Holds one destination row (number, type, attribute and text id) in obscured fields and finds a
 * row by its number. Key wraps no alone, and Get scans the list from DataManager rather than using
 * that key.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_destination)]
public class CfgDestination : DataBase
{
	ObscuredInt _no            ;
	ObscuredString _type       ;
	ObscuredInt _attribute     ;
	ObscuredString _text_id    ;

	public CfgDestination()
	{
	}

	public int no             { get { return                  _no        ; } set { _no         = value; } }
	public string type        { get { return                  _type      ; } set { _type       = value; } }
	public int attribute      { get { return                  _attribute ; } set { _attribute  = value; } }
	public string text_id     { get { return                  _text_id   ; } set { _text_id    = value; } }

	/// <summary>
	/// Created from no on first read and cached, so later changes to no don't alter it.
	/// </summary>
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

    public static CfgDestination Get(int no)
    {
        List<CfgDestination> cfgDestinations = DataManager.GetCfgList<CfgDestination>();
        // Linear scan by no instead of the keyed dictionary; null when nothing matches.
        return cfgDestinations.Find((item) => item.no == no);
    }
}
