/*
 * Holds named settings as pairs of id and value strings and offers three static readers keyed by
 * id. GetValue returns the raw text, while GetInt32 and GetFloat parse it, and each returns its
 * own default when the table or the id is missing.
 */
using System; 
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_setting_value)]
public class CfgSettingValue : DataBase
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _value;
	public string value
	{
		get
		{
			return (string)_value;
		}
		set
		{
			_value = value;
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
	public static string GetValue( string id )
	{
		CKey cKey = new CKey( id );

		Dictionary<CKey, CfgSettingValue> dicCfgSettingValue = DataManager.GetCfgDictionary<CfgSettingValue>();
		if( dicCfgSettingValue == null || dicCfgSettingValue.ContainsKey( cKey ) == false )
			return null;

		// Null here means either no table or no such id; a row whose value is itself null also
		// returns null.
		return dicCfgSettingValue[ cKey ].value;
	}

	public static int GetInt32( string id )
	{
		CKey cKey = new CKey( id );

		Dictionary<CKey, CfgSettingValue> dicCfgSettingValue = DataManager.GetCfgDictionary<CfgSettingValue>();
		// A missing setting returns 0, which callers cannot tell apart from a stored value of "0".
		if( dicCfgSettingValue == null || dicCfgSettingValue.ContainsKey( cKey ) == false )
			return 0;

		// Int32.Parse uses the current culture and throws when the text is null, is not a whole
		// number, or is outside the int range, for example "2.5" or "3000000000".
		return Int32.Parse( dicCfgSettingValue[ cKey ].value );
	}

	public static float GetFloat( string id )
	{
		CKey cKey = new CKey( id );

		Dictionary<CKey, CfgSettingValue> dicCfgSettingValue = DataManager.GetCfgDictionary<CfgSettingValue>();
		if( dicCfgSettingValue == null || dicCfgSettingValue.ContainsKey( cKey ) == false )
			return 0f;

		// Convert.ToSingle uses the invariant culture, so "0.5" parses the same whatever the decimal
		// separator of the device. A null value gives 0.
		return Convert.ToSingle( dicCfgSettingValue[ cKey ].value, System.Globalization.CultureInfo.InvariantCulture );
	}

}
