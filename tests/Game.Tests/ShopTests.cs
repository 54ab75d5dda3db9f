using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shops as the player opens them from the HUD: the cash and coin pages, a purchase that the
	/// store refuses, the packages and their popups, and the lucky shop.
	/// </summary>
	[Collection("game")]
	public class ShopTests
	{
		public ShopTests(GameFixture game)
		{
		}

		[Fact]
		public void TheShopsListTheirGoodsARefusedPurchaseGivesNothingAndTheLuckyBoxTakesClovers()
		{
			int cash = UserManager.USER.cash;
			// A decoration for more cash than the user has, placed on a free spot that the player
			// drags to the screen's centre, leads through the cash shortage to the shop.
			GameFixture.CloseScreens();
			GameFixture.Pan(40, 33);
			GameFixture.Tap("OnButtonShop", () => "UIConstruction" == UIManager.Instance.OpenCurrUI?.GetType().Name);
			GameFixture.Tap("UIConstruction/OnButtonDecoration");
			GameFixture.Tap("uiconstructionitem(Clone)[1]/OnButton", GameFixture.IsOpen<UIEditBuilding>);
			GameFixture.Tap("UIEditBuilding/OnButtonOK", GameFixture.IsOpen<UILackOfCash>);
			GameFixture.Tap("UILackOfCash/OnButtonOK", GameFixture.IsOpen<UIShop>);
			UIShop shop = UIManager.Instance.GetUI<UIShop>();
			Assert.Equal("100", shop.cashShop.Items[1].txtItemCount.text);

			GameFixture.TapWhen(GameFixture.IsOpen<UIShop>, "OnButtonBuy(1)");
			GameFixture.TapWhen(GameFixture.IsOpen<UIAlert>, "UIAlert/OnButtonOK");
			Assert.Equal(cash, UserManager.USER.cash);

			Player.Device.Execute("tap UIShop/OnButtonCoin");
			Assert.Equal("3000", shop.coinShop.Items[1].txtItemCount.text);

			Player.Device.Execute("tap UIShop/OnButtonPackage");
			Assert.True(EngineLoop.RunUntil(() => !UIManager.Instance.IsBlockEvent, 300));
			Assert.Equal(2, shop.packageShop.m_ReuseableScroller.Count);
			GameFixture.TapWhen(GameFixture.IsOpen<UIShop>, "PackageCell(Clone)[1]/OnButtonBuy");
			GameFixture.TapWhen(GameFixture.IsOpen<UIAlert>, "UIAlert/OnButtonOK");
			Assert.False(UIManager.Instance.IsBlockEvent);
			Assert.Equal(cash, UserManager.USER.cash);
			Player.Device.Execute("tap PackageCell(Clone)[0]/OnButtonPackageInfo");
			GameFixture.TapWhen(GameFixture.IsOpen<UIPackageInfoPopup>, "UIPackageInfoPopup/OnButtonDragonInfo");
			Assert.True(GameFixture.IsOpen<UIPackageDragonInfoPopup>());
			UIManager.Instance.HideAll();

			// The lucky box, the day's free draw spent: a draw for the clovers the user has (a
			// friend's gift), then none without clovers.
			int coin = UserManager.USER.coin;
			UserManager.USER.firstLucky = (int)LuckyShopGacha.Normal;
			UserManager.USER.clover = CfgSettingValue.GetInt32("CloverGacha");
			BuildingController.Instance.GetMapBuilding(1150).ShowUI();
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UILuckyShop>, 60));
			Player.Device.Execute("tap UILuckyShop/OnButtonOpen");
			GameFixture.TapWhen(GameFixture.IsOpen<UIGachaResult>, "UIGachaResult/OnButtonOK");
			Assert.Equal(coin + 100, UserManager.USER.coin);
			Assert.Equal(0, UserManager.USER.clover);
			GameFixture.TapWhen(() => !GameFixture.IsOpen<UIGachaResult>(), "UILuckyShop/OnButtonOpen");
			Assert.True(GameFixture.IsOpen<UIAlert>());
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(120);
		}
	}
}
