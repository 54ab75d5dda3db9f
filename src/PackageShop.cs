/*
 * Drives the package shop screen through web responses. While the screen is enabled it listens to
 * WebManager. ShowShop shows the coin and cash balances, sends the package-list request and blocks
 * UI input. The response then fills the scroller and unblocks input. After a purchase response the
 * list is requested again, so purchase counts and sold-out state refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;
public class PackageShop : MonoBehaviour ,IWebResponseHandler
{
	public ReuseableScroller	m_ReuseableScroller;
	public Text					txtCoin;
	public Text					txtCash;

	List<ShopPackageInfo> PackageInfoList = new List<ShopPackageInfo>();

	/// <summary>
	/// Registering before ShowShop means the response to the request sent in ShowShop is not
	/// missed.
	/// </summary>
	void OnEnable()
	{
		WebManager.AddListenerWebResponse(this);
		ShowShop();
	}
	
	void OnDisable()
	{
		WebManager.RemoveListenerWebResponse(this);
	}

	public void ShowShop()
	{
		txtCash.text = UserManager.USER.cash.ToString();;
		txtCoin.text = UserManager.USER.coin.ToString();
		Operation.PackageShop();

		SingletoneObject<UIManager>.Instance.BlockEvent();
		
	}
	/// <summary>
	/// Replaces all scroller entries with one PackageCellInfo per package, in the current sorted
	/// order of PackageInfoList.
	/// </summary>
	void CreatePackage()
	{
		m_ReuseableScroller.Clear();
		for(int i=0; i<PackageInfoList.Count; i++)
		{
			var PackageElementInfo = new PackageCellInfo();
			PackageElementInfo.index = 0;
			PackageElementInfo.m_ShopPackageInfo = PackageInfoList[i];
			PackageElementInfo.m_CfgShopPackage = CfgShopPackage.Get(PackageInfoList[i].saleNo);
			m_ReuseableScroller.Add(PackageElementInfo);
		}
	}

	public void OnWebResponse( long _apiKey, WebResponseAPI api )
	{
		if( api.OpCode != EOpCode.SpiritShop
		    && api.OpCode != EOpCode.Purchase
		    )
		{
			return;
		}
		
		switch( api.OpCode )
		{
		case EOpCode.SpiritShop:
		{
			var _subkey = api.SubKey;
			switch( _subkey )
			{
			case 3 :
			{
				if(api.Data.ContainsKey("package"))
				{
					PackageInfoList = CommonHelper.ObjectToGenericType<List<ShopPackageInfo>>(api.Data["package"]);
					PackageInfoList.Sort((x,y) =>
					{
						var CfgX = CfgShopPackage.Get(x.saleNo);
						var CfgY = CfgShopPackage.Get(y.saleNo);
						var xSoldOut = CfgX.sequence;
						var ySoldOut = CfgY.sequence;
						
						// Sold-out packages get 10000 added to their sequence, so they sink below
						// unsold ones. For example, a sold-out package with sequence 2 scores
						// 10002 and sorts after an unsold package with sequence 50.
						xSoldOut += x.purchase_cnt >= CfgX.quantity && CfgX.quantity != 0 ? 10000 : 0;
						ySoldOut += y.purchase_cnt >= CfgY.quantity && CfgY.quantity != 0 ? 10000 : 0;
						
						return xSoldOut-ySoldOut;
					});
					CreatePackage();
					SingletoneObject<UIManager>.Instance.UnblockEvent();
				}
			}
				break;
			}
		}
			break;
		case EOpCode.Purchase:
		{
			int _subkey	= api.SubKey;
			
			switch( _subkey )
			{
			// Subkey 2 of Purchase re-requests the shop, and that response rebuilds the list.
			case 2 :
			{
				Operation.PackageShop();
			}
				break;
			}
		}
			break;
		}
	}
}
