/*
 * Holds a row of the statistics table with a single ObscuredInt no, which also serves as its
 * cached key; the class has no static lookup of its own.
 */
using UnityEngine; 

[DataAttribute(Table = ECfgType.t_cfg_statistics)]
public class CfgStatistics : DataBase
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

}
