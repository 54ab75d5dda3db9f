/*
 * Holds the speech bubble settings for one dragon_state: a data string, a cycle count and a float
 * prob, each kept in an Obscured field. Rows are keyed by the dragon_state text itself, so Get
 * takes that string and returns the matching row, or null when the table or the state is missing.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_speech_bubble)]
public class CfgSpeechBubble : DataBase
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _dragon_state;
	public string dragon_state
	{
		get
		{
			return (string)_dragon_state;
		}
		set
		{
			_dragon_state = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _data;
	public string data
	{
		get
		{
			return (string)_data;
		}
		set
		{
			_data = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cycle;
	public int cycle
	{
		get
		{
			return (int)_cycle;
		}
		set
		{
			_cycle = value;
		}
	}

	/// <summary>
	/// The only float value in this table; the ObscuredFloat is cast back to float on read.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _prob;
	public float prob
	{
		get
		{
			return (float)_prob;
		}
		set
		{
			_prob = value;
		}
	}

	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] {dragon_state});
			}
			return key;
		}
	}

	// ===========================================================
	// Static Property
	// ===========================================================

	public static CfgSpeechBubble Get( string dragon_state )
	{
		CKey cKey = new CKey( dragon_state );

		Dictionary<CKey, CfgSpeechBubble> dicCfgSpeechBubble = DataManager.GetCfgDictionary<CfgSpeechBubble>();
		if( dicCfgSpeechBubble == null || dicCfgSpeechBubble.ContainsKey( cKey ) == false )
			return null;

		return dicCfgSpeechBubble[ cKey ];
	}


}
