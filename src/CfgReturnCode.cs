/*
 * Maps a numeric return code to a popup_type and a text_id, each kept in an Obscured field and
 * exposed as an int or string. Rows are keyed by code, and Get returns the row for a code, or null
 * when the table is missing or lacks that code.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_return_code)]
public class CfgReturnCode : DataBase
{
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _code;
	public int code
	{
		get
		{
			return (int)_code;
		}
		set
		{
			_code = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _popup_type;
	public int popup_type
	{
		get
		{
			return (int)_popup_type;
		}
		set
		{
			_popup_type = value;
		}
	}

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text_id;
	public string text_id
	{
		get
		{
			return (string)_text_id;
		}
		set
		{
			_text_id = value;
		}
	}

	/// <summary>
	/// Keyed by code rather than a no field, so Get must be called with the code value itself.
	/// </summary>
	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				key = new CKey(new object[] { code });
			}
			return key;
		}
	}

	//==================
	//Static
	//==================
	public static CfgReturnCode Get( int code )
	{
		CKey cKey = new CKey( code );

		Dictionary<CKey, CfgReturnCode> dicCfgReturnCode = DataManager.GetCfgDictionary<CfgReturnCode>();
		if( dicCfgReturnCode == null || dicCfgReturnCode.ContainsKey( cKey ) == false )
			return null;

		return dicCfgReturnCode[ cKey ];
	}

}
