using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One animal of the animal center. An animal with neither level nor soul is not owned yet.
/// </summary>
public class AnimalInfo
{
	#region Fields
	private ObscuredInt _no;
	private ObscuredInt _group_no;
	private ObscuredInt _lv;
	private ObscuredInt _soul;
	private CfgAnimal cfgAnimal;
	#endregion

	#region Properties
	/// <summary>
	/// 동물 번호 (CfgAnimal)
	/// </summary>
	public int no
	{
		get { return _no; }
		set { _no = value; }
	}

	/// <summary>
	/// 동물 그룹 번호
	/// </summary>
	public int group_no
	{
		get { return _group_no; }
		set { _group_no = value; }
	}

	/// <summary>
	/// 레벨
	/// </summary>
	public int lv
	{
		get { return _lv; }
		set { _lv = value; }
	}

	/// <summary>
	/// 모은 영혼 수
	/// </summary>
	public int soul
	{
		get { return _soul; }
		set { _soul = value; }
	}

	/// <summary>
	/// Looked up for no and kept; a different no loads its own row.
	/// </summary>
	public CfgAnimal CfgAnimal
	{
		get
		{
			if (cfgAnimal == null || cfgAnimal.no != no)
				cfgAnimal = CfgAnimal.Get(no);
			return cfgAnimal;
		}
	}
	#endregion
}
