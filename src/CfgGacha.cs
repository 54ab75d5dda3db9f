/*
 * Holds one row of the gacha table: an id no, gacha_no, prob and item_variety, each kept as an
 * ObscuredInt and exposed as a plain int through a cast on read and an implicit conversion on
 * write. Key wraps no in a CKey, and the static Get builds a CKey from a number the same way, then
 * looks the row up in the dictionary DataManager holds for this type.
 */
using System.Collections.Generic; 

[DataAttribute(Table = ECfgType.t_cfg_gacha)]
public class CfgGacha : DataBase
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

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _item_variety;
	public int item_variety
	{
		get
		{
			return (int)_item_variety;
		}
		set
		{
			_item_variety = value;
		}
	}

	/// <summary>
	/// Built on first read and cached in the inherited key field, so changing no after that does
	/// not change the key.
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

	public static CfgGacha Get( int no )
	{
		// Returns null both when the dictionary is missing and when it has no row for the number,
		// so callers must check the result.
		CKey cKey = new CKey( no );

		Dictionary<CKey, CfgGacha> dicCfgGacha = DataManager.GetCfgDictionary<CfgGacha>();
		if( dicCfgGacha == null || dicCfgGacha.ContainsKey( cKey ) == false )
			return null;

		return dicCfgGacha[ cKey ];
	}
}
