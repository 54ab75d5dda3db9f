/*
 * Holds one row of the gacha item table, linking an item (item_type, item_no, a count range from
 * min_item_cnt to max_item_cnt, and prob) to a gacha through gacha_no. Each field is an Obscured
 * value exposed as a plain int or string. Rows are keyed by no; Get fetches one row by that
 * number, and GetGachaNoList gathers the rows whose gacha_no matches.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_gacha_item)]
public class CfgGachaItem : DataBase
{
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _gacha_no;
	public int gacha_no
	{
		get
		{
			return (int)_gacha_no;
		}
		set
		{
			_gacha_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _prob;
	public int prob
	{
		get
		{
			return (int)_prob;
		}
		set
		{
			_prob = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _item_type;
	public string item_type
	{
		get
		{
			return (string)_item_type;
		}
		set
		{
			_item_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _item_no;
	public int item_no
	{
		get
		{
			return (int)_item_no;
		}
		set
		{
			_item_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _min_item_cnt;
	public int min_item_cnt
	{
		get
		{
			return (int)_min_item_cnt;
		}
		set
		{
			_min_item_cnt = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _max_item_cnt;
	public int max_item_cnt
	{
		get
		{
			return (int)_max_item_cnt;
		}
		set
		{
			_max_item_cnt = value;
		}
	}

	/// <summary>
	/// Cached on first read like the other tables, so it reflects no as it was at that moment.
	/// </summary>
	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] {no});
			}
			return key;
		}
	}

	
	// ===========================================================
	// Static Property
	// ===========================================================

	public static CfgGachaItem Get( int no )
	{
		CKey cKey = new CKey( no );

		Dictionary<CKey, CfgGachaItem> dicCfgGachaItem = DataManager.GetCfgDictionary<CfgGachaItem>();
		if( dicCfgGachaItem == null || dicCfgGachaItem.ContainsKey( cKey ) == false )
			return null;

		return dicCfgGachaItem[ cKey ];
	}

	/// <summary>
	/// Walks a copy of every loaded row and keeps those whose gacha_no equals GachaNo, in the
	/// dictionary's enumeration order; if none match, the result is an empty list rather than null.
	/// For example, with rows whose gacha_no values are 1, 2 and 1, asking for 1 gives the first
	/// and third rows.
	/// </summary>
	public static List<CfgGachaItem> GetGachaNoList( int GachaNo )
	{
		List<CfgGachaItem> cFGList = new List<CfgGachaItem>();
		List<CfgGachaItem> TotalCFGList = new List<CfgGachaItem> (DataManager.GetCfgDictionary<CfgGachaItem>().Values);

		for(int i =0; i<TotalCFGList.Count; i++)
		{
			if (TotalCFGList[i].gacha_no != GachaNo)
				continue;
			cFGList.Add(TotalCFGList[i]);
		}

		return cFGList;
	}
}
