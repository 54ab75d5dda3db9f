/*
 * Holds one reward row: a string id with an icon_id and a count cnt, kept in Obscured fields and
 * exposed as a plain string and int. Unlike the numbered tables, rows are keyed and looked up by
 * the string id.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_reward)]
public class CfgReward : DataBase
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _id;
	public string id
	{
		get
		{
			return (string)_id;
		}
		set
		{
			_id = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _icon_id;
	public string icon_id
	{
		get
		{
			return (string)_icon_id;
		}
		set
		{
			_icon_id = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cnt;
	public int cnt
	{
		get
		{
			return (int)_cnt;
		}
		set
		{
			_cnt = value;
		}
	}

	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] { id });
			}
			return key;
		}
	}

	// ===========================================================
	// Static Property
	// ===========================================================

	public static CfgReward Get( string _id )
	{
		// Builds the key from the string in the same way Key does from id; a missing table or id
		// gives null.
		CKey cKey = new CKey( _id );

		Dictionary<CKey, CfgReward> dicCfgReward = DataManager.GetCfgDictionary<CfgReward>();
		if( dicCfgReward == null || dicCfgReward.ContainsKey( cKey ) == false )
			return null;

		return dicCfgReward[ cKey ];
	}
}
