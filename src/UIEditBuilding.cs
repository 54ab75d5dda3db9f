using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel shown while a building is lifted for placing (MapManager.SelectBuilding, after
/// ActivateEdit): confirm, cancel, rotate, and for a placed building sell and store. In shop mode
/// (isShop, a building just taken from the construction shop) confirming buys it, with the
/// shortfall offered for cash (coin price) or the cash shortage shown (cash price). Confirming is
/// refused while the building stands where it can't be put. However the panel closes, a building
/// still lifted goes back, and the map's selection is cleared.
/// </summary>
[UIAttribute(Type = typeof(UIEditBuilding), UniqueID = "UIEditBuilding", PrefabPath = "Depth1/UIEditBuilding", UseDim = false, IsExternalTouch = true, IsMovable = false)]
public class UIEditBuilding : UIObjectBehaviour
{
	#region Component
	public Button		btnOK;				// confirm (off where the building can't be put)
	public GameObject	goButtonRotate;
	public GameObject	goButtonSell;
	public GameObject	goButtonStore;
	#endregion

	#region Variable
	private bool		m_bShop = false;
	private MapBuilding	m_Target = null;
	#endregion

	#region Property
	/// <summary>
	/// True for a building taken from the construction shop (set after Show): confirming buys it,
	/// and it can't be sold or stored.
	/// </summary>
	public bool isShop
	{
		get { return m_bShop; }
		set
		{
			m_bShop = value;
			RefreshButtons();
		}
	}
	#endregion

	#region UIBehaviour
	public override void Init()
	{
		base.Init();

		m_bShop = false;
		m_Target = null;
	}

	/// <summary>
	/// The panel works on the building the map has selected.
	/// </summary>
	public override void Show(bool bUpdate = false)
	{
		m_Target = SingletoneObject<MapManager>.Instance.SelectBuilding;
		if (null != m_Target)
		{
			SetData(m_Target);
		}

		base.Show(bUpdate);

		RefreshButtons();
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		ReleaseTarget();
	}

	private void Update()
	{
		if (null != m_Target && null != btnOK)
		{
			btnOK.interactable = m_Target.IsEditable;
		}
	}
	#endregion

	#region Procedure Method
	private void RefreshButtons()
	{
		bool bPlaced = null != m_Target && null != m_Target.BuildingInfo && m_Target.BuildingInfo.bIdx > 0 && m_Target.BuildingInfo.store == 0;

		UIHelper.SetActive(goButtonRotate, null != m_Target);
		UIHelper.SetActive(goButtonSell, false == m_bShop && bPlaced && null != m_Target.CfgBuild && m_Target.CfgBuild.sell_price > 0);
		UIHelper.SetActive(goButtonStore, false == m_bShop && bPlaced);
	}

	/// <summary>
	/// Puts the building down where it stands and commits it (buys, takes out of storage, or
	/// moves).
	/// </summary>
	private void Place()
	{
		if (null == m_Target || false == m_Target.IsEditing)
			return;

		MapBuilding building = m_Target;
		building.DeactivateEdit(false);
		building.EditComplete();

		ReleaseTarget();
		Close();
	}

	/// <summary>
	/// A building still lifted and on the map goes back (a new or stored one leaves the map); the
	/// map's selection is cleared. A sold or stored building has left the map already.
	/// </summary>
	private void ReleaseTarget()
	{
		if (null == m_Target)
			return;

		MapBuilding building = m_Target;
		m_Target = null;

		if (building.IsEditing && building.gameObject.activeInHierarchy)
		{
			building.DeactivateEdit(true);
		}

		MapManager mapManager = SingletoneObject<MapManager>.Instance;
		if (mapManager.SelectBuilding == building)
			mapManager.SelectBuilding = null;
		if (mapManager.SelectObject == building)
			mapManager.SelectObject = null;
	}

	private void Close()
	{
		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
	}
	#endregion

	#region Button
	/// <summary>
	/// Confirms the place. A new building is paid here: with too few coins the shortfall is
	/// offered for cash and the building is bought once that is paid; with too little cash the
	/// cash shortage opens and the building stays lifted.
	/// </summary>
	public override void OnButtonOK()
	{
		if (null == m_Target)
		{
			Close();
			return;
		}

		if (false == m_Target.IsEditable)
			return;

		if (null != m_Target.BuildingInfo && m_Target.BuildingInfo.bIdx == 0 && null != m_Target.CfgBuild)
		{
			int nPrice = m_Target.CfgBuild.b_price;
			switch (m_Target.CfgBuild.MoneyType)
			{
				case EMoneyType.Coin:
					if (UserManager.USER.coin < nPrice)
					{
						UILackOfCoin.ShowBuyBuilding(m_Target.BuildingInfo, nPrice - UserManager.USER.coin, new UIEventDelegate(Place));
						return;
					}
					break;

				case EMoneyType.Cash:
					if (UserManager.USER.cash < nPrice)
					{
						SingletoneObject<UIManager>.Instance.Show<UILackOfCash>().SetCash(SingletoneObject<UserManager>.Instance.GetNeedCash(nPrice));
						return;
					}
					break;
			}
		}

		Place();
	}

	public override void OnButtonCancel()
	{
		ReleaseTarget();
		Close();
	}

	public override void OnButtonClose()
	{
		OnButtonCancel();
	}

	public override void OnButtonEscape()
	{
		OnButtonCancel();
	}

	public void OnButtonRotate()
	{
		if (null == m_Target)
			return;

		m_Target.Rotation();
	}

	/// <summary>
	/// Asks to sell; the sell popup sells the building and closes this panel.
	/// </summary>
	public void OnButtonSell()
	{
		if (null == m_Target || m_bShop)
			return;

		UIBuildingSell.Show(m_Target);
	}

	/// <summary>
	/// Puts the building in storage and closes.
	/// </summary>
	public void OnButtonStore()
	{
		if (null == m_Target || m_bShop)
			return;

		m_Target.Save();

		ReleaseTarget();
		Close();
	}
	#endregion
}
