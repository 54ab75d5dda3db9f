/*
 * Holds one dock destination row with a number, name and sailing time, stored in obscured fields,
 * and looks a row up by number in the list DataManager returns.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_dock_destination)]
public class CfgDockDestination : DataBase
{
	ObscuredInt _no       ;
	ObscuredString _name  ;
	ObscuredInt _sail_time;

	public CfgDockDestination()
	{
	}

	public int no        { get { return                  _no       ; } set { _no        = value; } }
	public string name   { get { return                  _name     ; } set { _name      = value; } }
	public int sail_time { get { return                  _sail_time; } set { _sail_time = value; } }

	/// <summary>
	/// Wraps no in a CKey on first read and caches it, so the key reflects no as it was at that
	/// moment.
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

    public static CfgDockDestination Get(int no)
    {
        List<CfgDockDestination> cfgDockDest = DataManager.GetCfgList<CfgDockDestination>();
        // Linear scan; returns the first row with this number, or null.
        return cfgDockDest.Find((item) => item.no == no);
    }
}
