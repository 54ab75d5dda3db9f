/*
 * Holds one tutorial row: a number no with a title text id and a reward string, each exposed as a
 * plain int or string over an Obscured backing value. Rows are keyed by no, and Get returns the
 * tutorial for a number, or null when the table or the number is missing.
 */
using UnityEngine; 
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_tutorial)]
public class CfgTutorial : DataBase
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _reward;
	public string reward
	{
		get
		{
			return (string)_reward;
		}
		set
		{
			_reward = value;
		}
	}

	/// <summary>
	/// Cached on first read, so no must be set before Key is first read.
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

	public static CfgTutorial Get( int tutorialNo )
	{
		CKey cKey = new CKey( tutorialNo );

		Dictionary<CKey, CfgTutorial> dicCfgTutorial = DataManager.GetCfgDictionary<CfgTutorial>();
		if( dicCfgTutorial == null || dicCfgTutorial.ContainsKey( cKey ) == false )
			return null;

		return dicCfgTutorial[ cKey ];
	}

}
