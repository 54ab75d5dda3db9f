/*
 * Warehouse window listing the player's stored items by category tab. Enabling it binds the user's
 * storage, refreshes the count label and upgrade button, shows the ALL tab, and subscribes
 * UpdateStorage to UPDATE_STORAGE. Each tab handler records its sort type, restyles the tabs and
 * filters the storage dictionary by item type letter into a list. CreateParts then sorts that list
 * by count and fills the reusable scroller. The upgrade button gathers the next extension level's
 * required items and opens the upgrade popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;								// ToList를 위해 추가.

[UIAttribute(Type = typeof(UIStorage), UniqueID = "UIStorage", PrefabPath = "Depth2/UIStorage/UIStorage", IsObjectUI = true, IsMovable = true)]
public class UIStorage : UIObjectBehaviour
{
	// 정렬을 위한 리스트.
	private	List<ItemInfo>		ltAll;
	private List<ItemInfo>		ltCrop		=	new	List<ItemInfo>();
	private List<ItemInfo>		ltProduct	=	new	List<ItemInfo>();
	private	List<ItemInfo>		ltItem		=	new	List<ItemInfo>();
	
	public StorageInfo				info;
	public ReuseableScroller		m_ReuseableScroller;
	public RectTransform			m_BG;
	
	public Text						txtMax;
	public UIButton					UpgradeBtn;

	// 탭버튼.		// 사용할 이미지 - 선택 안 된 것, 선택 된 것
	[Header("Tab")]
	public Image[]					TabBtns;
	public Image[]					TabIcon;
	public Sprite[]					TabBgs;
	public Sprite[]					NormalTabIcon;
	public Sprite[]					SelectTabIcon;
	
	// 버튼을 누를 때, 분류로 사용하기 위함.
	public enum	ESortType
	{
		NONE = 0,
		ALL,
		CROP,
		PRODUCT,
		BuldingMaterial,
		Spirit,
		Max
	}

	/// <summary>
	/// Starts as NONE, so the switch in UpdateStorage does nothing until a tab handler has run.
	/// After that it tells UpdateStorage which tab to rebuild.
	/// </summary>
	private	ESortType			eSortType;

	private void Awake()
	{
		string path = "Base/UI/Parts/UIStorageItem";

		// Loads the row prefab from resources only when none was assigned in the inspector.
		if (m_ReuseableScroller.itemPreset == null)
		{
			GameObject go = ResourceManager.Instance.Load<GameObject>(path);
			m_ReuseableScroller.itemPreset = go;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		info = UserManager.USER.Storage;

		// On a later enable eSortType still holds the last tab, so this rebuilds that tab and
		// OnButtonAll then switches back to ALL. On the first enable only the counter part runs.
		UpdateStorage();

		OnButtonAll();

		MessageManager.AddObserver("UPDATE_STORAGE", "UpdateStorage", gameObject);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		MessageManager.RemoveObserver(gameObject);
	}

	public void UpdateStorage()
	{
		string count_text = string.Format("{0}/{1}", SingletoneObject<UserManager>.Instance.StorageCount, SingletoneObject<UserManager>.Instance.StorageMaxCount);
		// The count label is brown while below capacity and red once the count reaches or passes
		// the maximum.
		if (SingletoneObject<UserManager>.Instance.StorageCount < SingletoneObject < UserManager >.Instance.StorageMaxCount)
			txtMax.color = CommonHelper.Color255(112, 54, 0);
		else
			txtMax.color = CommonHelper.Color255(206, 6, 6);

		txtMax.text = count_text;
		UpgradeBtn.interactable = SingletoneObject<UserManager>.Instance.StorageUpgradeState;


		// 창고 아이템 목록.
		switch (eSortType)
		{
		case UIStorage.ESortType.ALL:							OnButtonAll();						break;
		case UIStorage.ESortType.CROP:							OnButtonCrops();					break;
		case UIStorage.ESortType.PRODUCT:						OnButtonProducts();					break;
		case UIStorage.ESortType.BuldingMaterial:				OnButtonBuildingMaterial();			break;
		case UIStorage.ESortType.Spirit:						OnButtonSpirit();					break;
		}
	}

	// 버튼을 눌렀을 때, 정렬기능.


	// ALL() Button.
	public void OnButtonAll()
	{
		eSortType		=	ESortType.ALL;

		ButtonSetting();


		// List 재정의.
        ltAll = info.strg.Values.ToList ();
        CreateParts(ltAll);
	}
	// Crops() Button.
	public	void	OnButtonCrops()
	{
		eSortType		=	ESortType.CROP;

		ButtonSetting();

		
		// List 초기화 후 재정의.
		ltCrop.Clear();
		
		foreach (KeyValuePair<int, ItemInfo> i in info.strg) {
			if (i.Value.type == "C" || i.Value.type == "M") {										// 작물(C), 환상(M)
				ltCrop.Add	(i.Value);
			}
		}
		CreateParts(ltCrop);
	}

	// Products() Button.
	public	void	OnButtonProducts()
	{
		eSortType		=	ESortType.PRODUCT;

		ButtonSetting();


		// List 초기화 후 재정의.
		ltProduct.Clear();
		
		foreach (KeyValuePair<int, ItemInfo> i in info.strg) {
			if (i.Value.type == "P" || i.Value.type == "G" || i.Value.type == "R")
				ltProduct.Add(i.Value);
		}
		CreateParts(ltProduct);
	}
	// BuildingMaterial() Button.
	public	void	OnButtonBuildingMaterial()
	{
		eSortType		=	ESortType.BuldingMaterial;

		ButtonSetting();


		// List 초기화 후 재정의.
		ltItem.Clear();
		foreach (KeyValuePair<int, ItemInfo> i in info.strg) {
			if (i.Value.type == "K" || i.Value.type == "B" || i.Value.type == "T")
				ltItem.Add(i.Value);
		}
		CreateParts(ltItem);
	}
	// Spirit() Button.
	public	void	OnButtonSpirit()
	{
		eSortType		=	ESortType.Spirit;

		ButtonSetting();

		
		// List 초기화 후 재정의.
		ltItem.Clear();
		foreach (KeyValuePair<int, ItemInfo> i in info.strg) {
			if (i.Value.type == "S" || i.Value.type == "E")
				ltItem.Add(i.Value);
		}
		CreateParts(ltItem);
	}


	private	void	ButtonSetting()
	{
		// The tab index is the enum value minus one: ALL (1) maps to tab 0, CROP to 1, and so on
		// up to Spirit (5) at tab 4. The chosen tab gets TabBgs[0] with NormalTabIcon; every other
		// tab gets TabBgs[1] with SelectTabIcon.
		int		onIndex		=	(int)eSortType - 1;

		// tab sinfo.
		for (int i=0; i<TabBtns.Length; i++) {
			if (onIndex == i) {
				TabBtns[i].sprite		=	TabBgs[0];
				TabIcon[i].sprite		=	NormalTabIcon[i];
			}
			else
			{
				TabBtns[i].sprite		=	TabBgs[1];
				TabIcon[i].sprite		=	SelectTabIcon[i];
			}
		}
	}

	private void CreateParts(List<ItemInfo> list)
	{
		// 리스트에 있는 아이템들을 정렬함. bcoz. ItemInfo에서 아이템들을 따로 분리 하였기에.
		list.Sort((x, y) => x.cnt > y.cnt ? -1 : 1);


		m_ReuseableScroller.Clear();
		for (int i=0; i<list.Count; i++)
		{
			// 아이템의 개수가 0개인 경우, 패스한다.
			if (list[i].cnt <= 0)
				continue;

			StorageItemInfo			itemInfo		=	new StorageItemInfo();
			itemInfo.index				=	i;
			itemInfo.m_StorageItem		=	list[i];
			m_ReuseableScroller.Add(itemInfo);
		}
	}


	// 창고 확장 버튼에 넣을 것.
	public void OnButtonUpgrade()
	{
		if (!SingletoneObject<UserManager>.Instance.StorageUpgradeState)
			return;

		Dictionary<int, int> dicReward = new Dictionary<int, int>();

		// Reads the config for the level after the current strg_up, e.g. strg_up 2 uses entry 3.
		// Each of the three item slots with a positive count becomes a required item keyed by item
		// number.
		CfgExtendStorage exCfg = CfgExtendStorage.Get(info.strg_up + 1);
		if (exCfg.item1_cnt > 0)
			dicReward.Add(exCfg.item1_no, exCfg.item1_cnt);
		if (exCfg.item2_cnt > 0)
			dicReward.Add(exCfg.item2_no, exCfg.item2_cnt);
		if (exCfg.item3_cnt > 0)
			dicReward.Add(exCfg.item3_no, exCfg.item3_cnt);


		// UserManager.StorageUpgrade is handed to the popup as its event delegate rather than
		// called here.
		UIUpgrade.Show("TXT_STORAGE_EXTEND", "BTN_UPGRADE", dicReward, new UIEventDelegate(UserManager.Instance.StorageUpgrade));
	}
}
