using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up of a building. For the bank (ShowForBank) it shows the level and the storage cap now
/// and after, and the coin price (the current level's CfgBankLv.coin). The button pays and levels
/// up; with too few coins, the shortfall is offered for cash (UILackOfCoin), and the level-up then
/// goes to the server as paid with cash.
/// </summary>
[UIAttribute(Type = typeof(UIUpgradeBuilding), UniqueID = "UIUpgradeBuilding", PrefabPath = "Depth3/UIUpgradeBuilding", IsObjectUI = true, IsMovable = true)]
public class UIUpgradeBuilding : UIObjectBehaviour
{
	#region Component
	public Image		imgBuilding;
	public Text			txtTitle;
	public Text			txtLevel;			// level now → next
	public Text			txtMaxStore;		// storage cap now → next
	public Text			txtPrice;			// level-up price
	#endregion

	#region Variable
	private CfgBankLv	m_CfgBankLv = null;
	private CfgBankLv	m_NextCfgBankLv = null;
	#endregion

	#region Static Method
	/// <summary>
	/// Opens the bank's level-up from its level row cfgBankLv.
	/// </summary>
	public static UIUpgradeBuilding ShowForBank(MapBuilding mapBuilding, CfgBankLv cfgBankLv)
	{
		UIUpgradeBuilding ui = SingletoneObject<UIManager>.Instance.Show<UIUpgradeBuilding>();

		if (null != ui)
		{
			ui.SetData(mapBuilding);
			ui.SetBank(cfgBankLv);
		}

		return ui;
	}
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_CfgBankLv = null;
		m_NextCfgBankLv = null;
	}

	public override void SetData(MapBuilding mapBuilding)
	{
		base.SetData(mapBuilding);

		if (null != CfgBuild)
		{
			imgBuilding.sprite = GameHelper.GetBuildingThumbnailSprite(CfgBuild);
			txtTitle.text = CfgBuild.LocalizeName;
		}
	}

	public void SetBank(CfgBankLv cfgBankLv)
	{
		m_CfgBankLv = cfgBankLv;
		m_NextCfgBankLv = null != cfgBankLv ? CfgBankLv.Get(cfgBankLv.lv + 1) : null;

		if (null == m_CfgBankLv || null == m_NextCfgBankLv)
		{
			// The last level: nothing to buy.
			txtLevel.text = null != m_CfgBankLv ? m_CfgBankLv.lv.ToString() : string.Empty;
			txtMaxStore.text = null != m_CfgBankLv ? m_CfgBankLv.max_store.ToString() : string.Empty;
			txtPrice.text = string.Empty;
			return;
		}

		txtLevel.text = string.Format("{0} → {1}", m_CfgBankLv.lv, m_NextCfgBankLv.lv);
		txtMaxStore.text = string.Format("{0} → {1}", m_CfgBankLv.max_store, m_NextCfgBankLv.max_store);
		txtPrice.text = m_CfgBankLv.coin.ToString();
	}

	/// <summary>
	/// The bank goes one level up: the server is told (paid with coins, or with cash for the
	/// shortfall), the user's bank takes the next level's row and the bank on the map is redrawn.
	/// </summary>
	private void BankLevelUp(bool bUseCash)
	{
		if (null == m_NextCfgBankLv)
			return;

		long bIdx = null != BuildingInfo ? BuildingInfo.bIdx : 0;
		if (bUseCash)
			Operation.BankLevelUpUseCash(bIdx);
		else
			Operation.BankLevelUp(bIdx);

		BankInfo bankInfo = UserManager.USER.bankInfo;
		bankInfo.bLv = m_NextCfgBankLv.lv;
		bankInfo.cfgBankLv = m_NextCfgBankLv;

		if (null != MapBuilding)
		{
			SingletoneObject<EffectManager>.Instance.PlayEffect(MapBuilding.trResource, EEffect.Eff_Firework_1);
			MapBuilding.RefreshItem();
		}
		SoundManager.Play(ESoundEffect.BUILD_COMPLETE);

		m_CfgBankLv = null;
		m_NextCfgBankLv = null;

		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}
	}
	#endregion

	#region Button
	public override void OnButtonOK()
	{
		if (null == m_CfgBankLv || null == m_NextCfgBankLv)
		{
			Hide();
			return;
		}

		int nPrice = m_CfgBankLv.coin;
		if (SingletoneObject<UserManager>.Instance.DecreaseCoin(nPrice))
		{
			BankLevelUp(false);
		}
		else
		{
			// UILackOfCoin takes the cash and the coins the user has, then runs the level-up.
			UILackOfCoin.Show(nPrice - UserManager.USER.coin, new UIEventDelegate(() => { BankLevelUp(true); }));
		}
	}
	#endregion
}
