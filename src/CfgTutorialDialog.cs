/*
 * Holds one step of a tutorial dialog. A step records which tutorial and sequence it belongs to,
 * along with effect, sound, background, speaker, direction and emotion settings. It also holds a
 * cursor with its own effect and an x and y position, plus a save_sequence. Every value is kept in
 * an Obscured type and exposed as an int, float or string. Rows are keyed by the pair of
 * tutorial_no and sequence, and GetTutorialDialogs collects all steps of one tutorial and orders
 * them by sequence.
 */
using UnityEngine; 
using System; 
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_tutorial_dialog)]
public class CfgTutorialDialog : DataBase
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _tutorial_no;
	public int tutorial_no
	{
		get
		{
			return (int)_tutorial_no;
		}
		set
		{
			_tutorial_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _sequence;
	public int sequence
	{
		get
		{
			return (int)_sequence;
		}
		set
		{
			_sequence = value;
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effect_type;
	public int effect_type
	{
		get
		{
			return (int)_effect_type;
		}
		set
		{
			_effect_type = value;
		}
	}

	/// <summary>
	/// effect_time, cursor_effect_time and the two cursor positions are ObscuredFloat values read
	/// back as float; the other numeric settings are ints.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _effect_time;
	public float effect_time
	{
		get
		{
			return (float)_effect_time;
		}
		set
		{
			_effect_time = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _sound_id { get; set; }
	public string sound_id
	{
		get
		{
			return (string)_sound_id;
		}
		set
		{
			_sound_id = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _bg_id { get; set; }
	public string bg_id
	{
		get
		{
			return (string)_bg_id;
		}
		set
		{
			_bg_id = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _speaker_no { get; set; }
	public int speaker_no
	{
		get
		{
			return (int)_speaker_no;
		}
		set
		{
			_speaker_no = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _direction;
	public int direction
	{
		get
		{
			return (int)_direction;
		}
		set
		{
			_direction = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _emotion;
	public int emotion
	{
		get
		{
			return (int)_emotion;
		}
		set
		{
			_emotion = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _cursor_id { get; set; }
	public string cursor_id
	{
		get
		{
			return (string)_cursor_id;
		}
		set
		{
			_cursor_id = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cursor_effect_type;
	public int cursor_effect_type
	{
		get
		{
			return (int)_cursor_effect_type;
		}
		set
		{
			_cursor_effect_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _cursor_effect_time;
	public float cursor_effect_time
	{
		get
		{
			return (float)_cursor_effect_time;
		}
		set
		{
			_cursor_effect_time = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _cursor_pos_x;
	public float cursor_pos_x
	{
		get
		{
			return (float)_cursor_pos_x;
		}
		set
		{
			_cursor_pos_x = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _cursor_pos_y;
	public float cursor_pos_y
	{
		get
		{
			return (float)_cursor_pos_y;
		}
		set
		{
			_cursor_pos_y = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _save_sequence;
	public int save_sequence
	{
		get
		{
			return (int)_save_sequence;
		}
		set
		{
			_save_sequence = value;
		}
	}

	/// <summary>
	/// Uses two values, so a row is identified by its tutorial number together with its step
	/// number; like the other tables, the key is built once and then cached.
	/// </summary>
	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] {tutorial_no, sequence});
			}
			return key;
		}
	}

	
	// ===========================================================
	// Static Property
	// ===========================================================
	public static List<CfgTutorialDialog> GetTutorialDialogs( int tutorialNo)
	{
		// Returns null only when the whole table is missing or empty; a tutorial number with no
		// steps gives an empty list instead.
		Dictionary<CKey, CfgTutorialDialog> dicCfgTutorialDialog = DataManager.GetCfgDictionary<CfgTutorialDialog>();
		if( dicCfgTutorialDialog == null || dicCfgTutorialDialog.Count == 0 )
			return null;

		List<CfgTutorialDialog> list = new List<CfgTutorialDialog>();
		// Scans every loaded step and keeps those whose tutorial_no matches; rows from other
		// tutorials are skipped.
		foreach( var data in dicCfgTutorialDialog )
		{
			if( data.Value.tutorial_no != tutorialNo )
				continue;

			list.Add( data.Value );
		}
		//sequence 순 정렬
		list.Sort( delegate( CfgTutorialDialog x, CfgTutorialDialog y )
		{
			// Orders steps by ascending sequence, so steps stored as 3, 1, 2 come back as 1, 2, 3.
			return x.sequence < y.sequence ? -1 : 1;
		} );
		return list;
	}
}
