using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A battle monster on the map. rKey and reward come from the server once the monster drops its
/// loot; a reused monster clears both and takes a new mNo.
/// </summary>
public class MonsterInfo
{
	#region Fields
	private ObscuredInt _mNo;
	private ObscuredString _rKey;
	private CfgMonster cfgMonster;

	/// <summary>
	/// 처치 보상. Starts empty, never null.
	/// </summary>
	public List<RewardInfo> reward = new List<RewardInfo>();
	#endregion

	#region Constructor
	public MonsterInfo(int mNo)
	{
		this.mNo = mNo;
		this.rKey = string.Empty;
	}
	#endregion

	#region Properties
	/// <summary>
	/// 몬스터 번호 (CfgMonster)
	/// </summary>
	public int mNo
	{
		get { return _mNo; }
		set { _mNo = value; }
	}

	/// <summary>
	/// 보상 키. Empty until the drop answer arrives.
	/// </summary>
	public string rKey
	{
		get { return _rKey; }
		set { _rKey = value; }
	}

	/// <summary>
	/// Looked up for mNo and kept until mNo changes.
	/// </summary>
	public CfgMonster CfgMonster
	{
		get
		{
			if (cfgMonster == null || cfgMonster.no != mNo)
				cfgMonster = CfgMonster.Get(mNo);
			return cfgMonster;
		}
	}
	#endregion
}
