using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: one page a tab, opened by its page number (SetData): 1 the packages (PackageShop),
/// 3 the coin page and 4 the cash page (CashShop, EBuyType.Coin / EBuyType.Gem). Only the open page
/// is active, so only its shop asks the server and listens to purchases.
/// </summary>
[UIAttribute(Type = typeof(UIShop), UniqueID = "UIShop", PrefabPath = "Depth2/UIShop/UIShop", IsMovable = true)]
public class UIShop : UIBehaviour
{
	#region Const
	public const int PAGE_PACKAGE	= 1;
	public const int PAGE_COIN		= (int)EBuyType.Coin;
	public const int PAGE_CASH		= (int)EBuyType.Gem;
	#endregion

	#region Component
	[Header("[Page]")]
	public PackageShop	packageShop;
	public CashShop		coinShop;
	public CashShop		cashShop;

	// Tab buttons and their selected / unselected images.
	[Header("[Tab]")]
	public Image		imgTabPackage;
	public Image		imgTabCoin;
	public Image		imgTabCash;
	public Sprite		sprTabOn;
	public Sprite		sprTabOff;
	#endregion

	#region Variable
	private int m_nPage = 0;
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_nPage = 0;
		SetPageActive(null);
	}

	/// <summary>
	/// Opens the page of a currency.
	/// </summary>
	public void SetData(EBuyType eBuyType)
	{
		SetData((int)eBuyType);
	}

	/// <summary>
	/// Opens a page by its number; a number with no page opens the packages.
	/// </summary>
	public void SetData(int page)
	{
		if (page != PAGE_COIN && page != PAGE_CASH)
		{
			page = PAGE_PACKAGE;
		}

		m_nPage = page;

		// The coin and cash pages are the same shop; the kind picks the products and the balance.
		coinShop.ProductKind = CashShop.EShopKind.Coin;
		cashShop.ProductKind = CashShop.EShopKind.Cash;

		switch (page)
		{
			case PAGE_COIN:		SetPageActive(coinShop);		break;
			case PAGE_CASH:		SetPageActive(cashShop);		break;
			default:			SetPageActive(packageShop);		break;
		}

		imgTabPackage.sprite	= page == PAGE_PACKAGE ? sprTabOn : sprTabOff;
		imgTabCoin.sprite		= page == PAGE_COIN ? sprTabOn : sprTabOff;
		imgTabCash.sprite		= page == PAGE_CASH ? sprTabOn : sprTabOff;
	}

	/// <summary>
	/// Leaves only the given page active (none for null). The others are switched off first, so the
	/// open page is the only one listening.
	/// </summary>
	private void SetPageActive(MonoBehaviour page)
	{
		if (page != packageShop) UIHelper.SetActive(packageShop, false);
		if (page != coinShop) UIHelper.SetActive(coinShop, false);
		if (page != cashShop) UIHelper.SetActive(cashShop, false);

		if (null != page)
		{
			// Switched off and on again, so a page shown again reads the balance and products anew.
			page.gameObject.SetActive(false);
			page.gameObject.SetActive(true);
		}
	}
	#endregion

	#region Button
	public void OnButtonPackage()
	{
		if (m_nPage == PAGE_PACKAGE) return;
		SetData(PAGE_PACKAGE);
	}

	public void OnButtonCoin()
	{
		if (m_nPage == PAGE_COIN) return;
		SetData(PAGE_COIN);
	}

	public void OnButtonCash()
	{
		if (m_nPage == PAGE_CASH) return;
		SetData(PAGE_CASH);
	}
	#endregion
}
