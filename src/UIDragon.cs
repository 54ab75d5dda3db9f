using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 드래곤 UI Element
/// One dragon tile: a row of the placement tab, the dragon management list and the reputation
/// popup, the dragon put into a delivery or dock slot, and the copy that follows the finger while a
/// dragon is dragged. What it shows follows its UIDragonInfo's type: unowned dragons of the
/// collection are drawn as a locked silhouette, busy dragons carry their state icon.
/// </summary>
public class UIDragon : MonoBehaviour, IReuseableScrollerElement
{
	#region Const
	private const string PREFAB_PATH = "Base/UI/Depth2/UIDragonManagement/UIDragon";
	#endregion

	#region inspector
	public GameObject	goContent;			// 드래그 중에 숨기는 내용
	public Image		imgDragon;			// 드래곤 아이콘
	public Image		imgRarity;			// 등급
	public Image		imgAttribute;		// 속성
	public Text			txtLevel;			// 레벨
	public Image		imgState;			// 행동 상태 아이콘 (사용중)
	public GameObject	goSelect;			// 선택 표시
	public GameObject	goNew;				// NEW 표시
	public GameObject	goNoti;				// 빨간 점 표시
	public GameObject	goLock;				// 미보유 표시
	public GameObject	goAttach;			// 슬롯에 붙은 상태 표시 (누르면 해제)
	#endregion

	#region Variable
	private UIDragonInfo	m_Info;
	private bool			m_bAttachMode = false;
	#endregion

	#region Properties
	public UIDragonInfo UIDragonInfo
	{
		get { return m_Info; }
	}

	/// <summary>
	/// Null until the tile is given a row.
	/// </summary>
	public DragonInfo DragonInfo
	{
		get { return (null == m_Info) ? null : m_Info.info; }
	}
	#endregion

	#region static method
	/// <summary>
	/// Makes a tile from the dragon prefab under goParent. Returns null when the prefab can't be
	/// loaded, so callers must check for it.
	/// </summary>
	public static UIDragon Create(GameObject goParent)
	{
		GameObject goPrefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(PREFAB_PATH);
		if (null == goPrefab) return null;

		GameObject goObject = Instantiate(goPrefab) as GameObject;
		UIHelper.SetParent(goObject, goParent);
		UIDragon cs = goObject.GetComponent<UIDragon>();
		if (null == cs)
		{
			cs = goObject.AddComponent<UIDragon>();
		}

		return cs;
	}
	#endregion

	#region public method
	/// <summary>
	/// Drag And Drop 으로 이동한 경우: the tile left in the list hides its content while its copy
	/// follows the finger, and shows it again when the drag ends.
	/// </summary>
	public void SetActiveContent(bool value)
	{
		UIHelper.SetActive(goContent, value);
	}

	/// <summary>
	/// A tile put into a building slot (true) shows the release mark and no state icon: the dragon
	/// is where it works. A list tile (false) shows the dragon's state.
	/// </summary>
	public void SetAttachMode(bool value)
	{
		m_bAttachMode = value;

		UIHelper.SetActive(goAttach, value);
		UIHelper.SetActive(this, true);
		SetActiveContent(true);

		RefreshState();
	}

	public void OnButtonDown()
	{
		// Set before the callback so that TouchManager already treats this touch as held when the
		// handler runs.
		TouchManager.IsMultiTouchConfirmState = true;
		if (null != m_Info && null != m_Info.OnButtonDown)
		{
			m_Info.OnButtonDown(this);
		}
	}

	public void OnButtonClick()
	{
		if (null != m_Info && null != m_Info.OnButtonClick)
		{
			m_Info.OnButtonClick(this);
		}
	}
	#endregion

	#region private method
	/// <summary>
	/// The state icon shows only on list tiles of owned dragons that are busy (flying, delivering,
	/// on an action or cooling down).
	/// </summary>
	private void RefreshState()
	{
		DragonInfo info = DragonInfo;
		bool bShowState = null != info
			&& !m_bAttachMode
			&& info.dIdx > 0
			&& m_Info.eType != UIDragonInfo.EType.ReputationInfo
			&& info.IsUse;

		UIHelper.SetActive(imgState, bShowState);
		if (bShowState)
		{
			imgState.sprite = GameHelper.GetDragonStateIcon(info);
		}
	}
	#endregion

	#region interface method
	public void OnSetting(object obj)
	{
		m_Info = (UIDragonInfo)obj;

		DragonInfo info = DragonInfo;
		SetActiveContent(null != info);
		if (null == info)
		{
			UIHelper.SetActive(goSelect, false);
			UIHelper.SetActive(goNew, false);
			UIHelper.SetActive(goNoti, false);
			UIHelper.SetActive(goLock, false);
			UIHelper.SetActive(imgState, false);
			return;
		}

		// A management tile of a dragon not owned yet (no dIdx) is a black silhouette with a lock.
		// Reputation tiles show the dragon to come in full colour.
		bool bOwned = info.dIdx > 0;
		bool bLocked = !bOwned && m_Info.eType == UIDragonInfo.EType.Management;

		imgDragon.sprite = GameHelper.GetDragonIcon(info.dNo, info.skinNo);
		imgDragon.color = bLocked ? Color.black : Color.white;

		imgRarity.sprite = GameHelper.GetDragonRaritySprite(info.Rarity, true);

		CfgDragon cfgDragon = info.CfgDragon;
		UIHelper.SetActive(imgAttribute, null != cfgDragon);
		if (null != cfgDragon)
		{
			imgAttribute.sprite = GameHelper.GetDragonAttributeIcon(cfgDragon.attribute);
		}

		UIHelper.SetActive(txtLevel, bOwned);
		if (bOwned)
		{
			txtLevel.text = info.lv.ToString();
		}

		UIHelper.SetActive(goLock, bLocked);
		UIHelper.SetActive(goSelect, m_Info.isSelect);
		// "New" takes precedence over the red mark, as on the management tab badge.
		UIHelper.SetActive(goNew, m_Info.isNew);
		UIHelper.SetActive(goNoti, m_Info.isNoti && !m_Info.isNew);

		RefreshState();
	}
	#endregion
}
