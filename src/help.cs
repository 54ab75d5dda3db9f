using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One help request a user has open for friends. type 1 asks for an egg deal item, type 2 for an
/// airfield crate (EHelpType).
/// </summary>
public class help
{
	#region Fields
	private ObscuredInt _type;
	#endregion

	#region Properties
	/// <summary>
	/// 도움 요청 종류
	/// </summary>
	public int type
	{
		get { return _type; }
		set { _type = value; }
	}
	#endregion
}
