/*
 * Holds one shortcut row of three numbers, idx, type and no, each kept as an ObscuredInt and read
 * as an int. Rows are keyed by idx rather than no, and Get fetches a row by that index, or returns
 * null when the table or the index is missing.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_shortcut)]
public class CfgShortcut : DataBase
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idx;
	public int idx
	{
		get
		{
			return (int)_idx;
		}
		set
		{
			_idx = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type;
	public int type
	{
		get
		{
			return (int)_type;
		}
		set
		{
			_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _no;
	public int no
	{
		get
		{
			return (int)_no;
		}
		set
		{
			_no = value;
		}
	}

	/// <summary>
	/// Only idx goes into the key, so no plays no part in lookups.
	/// </summary>
	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] {idx});
			}
			return key;
		}
	}

	// ===========================================================
	// Static Property
	// ===========================================================

	public static CfgShortcut Get( int _idx )
	{
		CKey cKey = new CKey( _idx );

		Dictionary<CKey, CfgShortcut> dicCfgShortcut = DataManager.GetCfgDictionary<CfgShortcut>();
		if( dicCfgShortcut == null || dicCfgShortcut.ContainsKey( cKey ) == false )
			return null;

		return dicCfgShortcut[ cKey ];
	}
}
