/*
 * Holds one row of the quest table. A row has display text ids and an icon, the level and
 * reputation needed to open it, a group and an order, three reward slots and start and end date
 * strings. Each value sits in a private auto-property of an Obscured type and is exposed through a
 * plain int or string property. The date helpers parse the date strings into DateTime and then
 * into seconds since 1970. Rows are keyed and fetched by no like the other tables.
 */
using System; 
using System.Collections.Generic; 
using UnityEngine; 

[DataAttribute(Table = ECfgType.t_cfg_quest)]
public class CfgQuest : DataBase
{
	/// <summary>
	/// The backing values here are private auto-properties rather than fields; the public property
	/// casts on read and converts implicitly on write, so callers only ever see int or string.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _no { get; set; }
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _icon { get; set; }
	public string icon
	{
		get
		{
			return (string)_icon;
		}
		set
		{
			_icon = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type { get; set; }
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text_id_title { get; set; }
	public string text_id_title
	{
		get
		{
			return (string)_text_id_title;
		}
		set
		{
			_text_id_title = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text_id_start { get; set; }
	public string text_id_start
	{
		get
		{
			return (string)_text_id_start;
		}
		set
		{
			_text_id_start = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text_id_complete { get; set; }
	public string text_id_complete
	{
		get
		{
			return (string)_text_id_complete;
		}
		set
		{
			_text_id_complete = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _open_lv { get; set; }
	public int open_lv
	{
		get
		{
			return (int)_open_lv;
		}
		set
		{
			_open_lv = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _open_reputation { get; set; }
	public int open_reputation
	{
		get
		{
			return (int)_open_reputation;
		}
		set
		{
			_open_reputation = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _group_no { get; set; }
	public int group_no
	{
		get
		{
			return (int)_group_no;
		}
		set
		{
			_group_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _order { get; set; }
	public int order
	{
		get
		{
			return (int)_order;
		}
		set
		{
			_order = value;
		}
	}

	/// <summary>
	/// The three reward slots share one layout: a type string, a number, an icon and a count,
	/// numbered 1 to 3 in the names.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward1_type { get; set; }
	public string reward1_type
	{
		get
		{
			return (string)_reward1_type;
		}
		set
		{
			_reward1_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward1_no { get; set; }
	public int reward1_no
	{
		get
		{
			return (int)_reward1_no;
		}
		set
		{
			_reward1_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward1_icon { get; set; }
	public string reward1_icon
	{
		get
		{
			return (string)_reward1_icon;
		}
		set
		{
			_reward1_icon = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward1_cnt { get; set; }
	public int reward1_cnt
	{
		get
		{
			return (int)_reward1_cnt;
		}
		set
		{
			_reward1_cnt = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward2_type { get; set; }
	public string reward2_type
	{
		get
		{
			return (string)_reward2_type;
		}
		set
		{
			_reward2_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward2_no { get; set; }
	public int reward2_no
	{
		get
		{
			return (int)_reward2_no;
		}
		set
		{
			_reward2_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward2_icon { get; set; }
	public string reward2_icon
	{
		get
		{
			return (string)_reward2_icon;
		}
		set
		{
			_reward2_icon = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward2_cnt { get; set; }
	public int reward2_cnt
	{
		get
		{
			return (int)_reward2_cnt;
		}
		set
		{
			_reward2_cnt = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward3_type { get; set; }
	public string reward3_type
	{
		get
		{
			return (string)_reward3_type;
		}
		set
		{
			_reward3_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward3_no { get; set; }
	public int reward3_no
	{
		get
		{
			return (int)_reward3_no;
		}
		set
		{
			_reward3_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward3_icon { get; set; }
	public string reward3_icon
	{
		get
		{
			return (string)_reward3_icon;
		}
		set
		{
			_reward3_icon = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward3_cnt { get; set; }
	public int reward3_cnt
	{
		get
		{
			return (int)_reward3_cnt;
		}
		set
		{
			_reward3_cnt = value;
		}
	}

	/// <summary>
	/// Kept as text; nothing is parsed until one of the conversion methods below is called.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _start_date { get; set; }
	public string start_date
	{
		get
		{
			return (string)_start_date;
		}
		set
		{
			_start_date = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _end_date { get; set; }
	public string end_date
	{
		get
		{
			return (string)_end_date;
		}
		set
		{
			_end_date = value;
		}
	}
	/// <summary>
	/// Convert.ToDateTime parses with the current culture, so the accepted layout depends on device
	/// settings; a null string gives DateTime.MinValue, and text that does not parse throws
	/// FormatException.
	/// </summary>
	public DateTime StartDateConverToDateTime()
	{
		DateTime cTime = Convert.ToDateTime(start_date);

		return cTime;
	}
	public DateTime EndDateConverToDateTime()
	{	
		DateTime cTime = Convert.ToDateTime(end_date);

		return cTime;
	}
	/// <summary>
	/// Subtracts midnight at the start of 1970 from the parsed start time and returns the whole
	/// span in seconds, fractions included; a start one and a half days after that midnight gives
	/// 129600. No time zone shift is applied, so the count runs in whatever zone the string was
	/// written in.
	/// </summary>
	public double StartDateConverToUnixTime()
	{
		return ( StartDateConverToDateTime() - new DateTime(1970, 1, 1, 0, 0, 0 )).TotalSeconds;
	}
	/// <summary>
	/// Same arithmetic as the start version, applied to end_date; it throws in the same cases as
	/// EndDateConverToDateTime.
	/// </summary>
	public double EndDateConverToUnixTime()
	{
		return ( EndDateConverToDateTime() - new DateTime(1970, 1, 1, 0, 0, 0 )).TotalSeconds;

	}
	/// <summary>
	/// Cached on first read, so later changes to no leave the key as it was.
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

	public static CfgQuest Get( int no )
	{
		// Returns null when the quest table is not loaded or has no row for no.
		CKey cKey = new CKey( no );

		Dictionary<CKey, CfgQuest> dicCfgQuest = DataManager.GetCfgDictionary<CfgQuest>();
		if( dicCfgQuest == null || dicCfgQuest.ContainsKey( cKey ) == false )
			return null;

		return dicCfgQuest[ cKey ];
	}

}
