using System;

/// <summary>
/// 드래곤 UI Element 에 설정할 정보
/// One row of a dragon list (placement tab, dragon management, reputation popup): the dragon, how
/// the row is drawn and the callbacks its UIDragon calls when pressed or clicked.
/// </summary>
public class UIDragonInfo : ElementInfo
{
	#region Type
	/// <summary>
	/// Where the row is shown. Placement rows are owned dragons that can be put into a building;
	/// Management rows are every dragon of the collection, owned or not; ReputationInfo rows are
	/// dragons a fame level unlocks.
	/// </summary>
	public enum EType
	{
		Placement = 0,		// 드래곤 편성
		Management,			// 드래곤 관리 (도감)
		ReputationInfo,		// 명성 정보
	}
	#endregion

	#region Variable
	public DragonInfo info;
	public EType eType = EType.Placement;

	/// <summary>
	/// New mark (new dragon, skin, decoration or episode).
	/// </summary>
	public bool isNew;

	/// <summary>
	/// Red mark (an episode reward waits).
	/// </summary>
	public bool isNoti;

	/// <summary>
	/// The row shown in the information panel.
	/// </summary>
	public bool isSelect;

	public Action<UIDragon> OnButtonClick;
	public Action<UIDragon> OnButtonDown;
	#endregion

	#region Constructor
	public UIDragonInfo()
	{
	}

	public UIDragonInfo(DragonInfo info)
	{
		this.info = info;
	}
	#endregion
}
