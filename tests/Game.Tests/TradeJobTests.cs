using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The village's trades, each from its building as the player opens it: delivery orders, the
	/// dock, the market, the bank and the egg merchant.
	/// </summary>
	[Collection("game")]
	public class TradeJobTests
	{
		public TradeJobTests(GameFixture game)
		{
		}

		private static UserManager Users { get { return UserManager.Instance; } }

		/// <summary> The first ship, as the dock last read it. </summary>
		private static AirfieldShipInfo Ship { get { return UserManager.USER.airfieldInfo[0]; } }

		/// <summary>
		/// Opens a building's screen as a tap on it does and waits until it shows.
		/// </summary>
		private static T Open<T>(MapBuilding building) where T : MonoBehaviour
		{
			UIManager.Instance.HideAll();
			building.ShowUI();
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<T>, 300), typeof(T).Name + " isn't open");
			return Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// Taps a button of a screen once the screen is up and takes touches.
		/// </summary>
		private static void Tap<T>(string button) where T : MonoBehaviour
		{
			Assert.True(EngineLoop.RunUntil(() => GameFixture.IsOpen<T>() && !UIManager.Instance.IsBlockEvent, 300), typeof(T).Name + " takes no tap");
			Player.Device.Execute("tap " + typeof(T).Name + "/" + button);
		}

		private static void Close<T>(string button) where T : MonoBehaviour
		{
			Tap<T>(button);
			Assert.True(EngineLoop.RunUntil(() => !GameFixture.IsOpen<T>(), 300), typeof(T).Name + " stays open");
		}

		/// <summary>
		/// Taps a free dragon in the screen's placement list, which puts it on the chosen order or ship.
		/// </summary>
		private static void PlaceDragon<T>() where T : MonoBehaviour
		{
			Assert.True(EngineLoop.RunUntil(() => !UIManager.Instance.IsBlockEvent, 300));
			UIDragon free = Object.FindObjectOfType<T>().GetComponentsInChildren<UIDragon>().First(dragon => dragon.DragonInfo != null && !dragon.DragonInfo.IsUse);
			Player.Device.Execute("tap m_ReuseableScroller/Viewport/Content/" + free.name + "[" + free.transform.GetSiblingIndex() + "]/OnButtonClick");
		}

		[Fact]
		public void DeliveryBoardFulfilsAnOrderSendsAShortOneToTheItemShopAndRefusesIt()
		{
			UIDelivery board = Open<UIDelivery>(BuildingController.Instance.mapDelivery);
			Assert.Equal(2, board.DeliveryItems.Count(row => row.gameObject.activeSelf));

			// The order short of items: its dragon is placed, start asks for the missing items.
			Tap<UIDelivery>("OnButtonDeliveryItem(1)");
			PlaceDragon<UIDelivery>();
			int errors = EngineLoop.Exceptions.Count;
			Tap<UIDelivery>("OnButtonStart");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UILackOfItem>, 60), "no lack of items");
			Assert.Equal(errors, EngineLoop.Exceptions.Count);
			Close<UILackOfItem>("OnButtonClose");
			Tap<UIDelivery>("OnButtonDelete");
			Assert.True(UserManager.USER.Deliverys[1].IsCancel);

			// The order in stock: its items go, its coins and exp come.
			int coin = UserManager.USER.coin, exp = UserManager.USER.exp, items = Users.GetItemCount(101);
			Tap<UIDelivery>("OnButtonDeliveryItem(0)");
			PlaceDragon<UIDelivery>();
			Tap<UIDelivery>("OnButtonStart");
			EngineLoop.RunUntil(() => UserManager.USER.coin > coin, 300);
			Assert.Equal(items - 2, Users.GetItemCount(101));
			Assert.True(UserManager.USER.coin > coin && UserManager.USER.exp > exp);
			Assert.True(UserManager.USER.Deliverys[0].IsSended);
			Assert.False(GameFixture.IsOpen<UIDelivery>());
		}

		[Fact]
		public void DockShipsSailWithTheirCratesAndComeBackWithTreasure()
		{
			int errors = EngineLoop.Exceptions.Count;
			Open<UIDock>(BuildingController.Instance.mapAirport);
			PlaceDragon<UIDock>();

			// Twice: the treasure of the second voyage, kept by the server as the ship sails, comes
			// back too.
			for (int voyage = 0; voyage < 2; voyage++)
			{
				int wheat = Users.GetItemCount(101), carrots = Users.GetItemCount(102);
				Tap<UIDock>("OnButtonSail");
				Assert.Equal(1, Ship.stat);
				Assert.True(Ship.et > WebManager.ServerTime);
				Assert.Equal(wheat - 1, Users.GetItemCount(101));
				// The dock is read again (MapDock.ResAirfield clears isRefreshUI) for the treasure.
				Assert.True(EngineLoop.RunUntil(() => !UIManager.Instance.isRefreshUI && null != Ship.tItem, 300), "the ship sails with no treasure");

				// The sail button is gone while the ship is out; the voyage is finished with cash,
				// then the treasure is unloaded.
				Assert.DoesNotContain("OnButtonSail", Player.Device.ShowScreen());
				int cash = UserManager.USER.cash;
				Tap<UIDock>("CashComplete");
				Assert.True(Ship.et <= WebManager.ServerTime && UserManager.USER.cash < cash, "the voyage isn't bought");
				Tap<UIDock>("GetTitem");
				Assert.Equal(0, Ship.stat);
				Assert.Equal(carrots - 1 + 2, Users.GetItemCount(102));
			}
			Assert.Equal(errors, EngineLoop.Exceptions.Count);
			Close<UIDock>("OnButtonClose");
		}

		[Fact]
		public void MarketSellsABoxForCoinsAndSendsATooDearOneToTheCoinShop()
		{
			UIMarket market = Open<UIMarket>(BuildingController.Instance.GetMapBuilding(1003));
			MarketInfo info = UserManager.USER.ResMarketInfo;
			Assert.Equal(2, info.BoxInfo.Count(box => box.item.Count > 0));
			int coin = UserManager.USER.coin, items = Users.GetItemCount(101);

			GameFixture.TapWhen(GameFixture.IsOpen<UIMarket>, "uimarketitem(Clone)[0]/OnButtonItem");
			Tap<UIMarketBuyPopup>("OnButtonOK");
			EngineLoop.RunUntil(() => info.BoxInfo[0].item.Count == 0, 300);
			Assert.Equal(coin - 20, UserManager.USER.coin);
			Assert.Equal(items + 2, Users.GetItemCount(101));

			GameFixture.TapWhen(() => !GameFixture.IsOpen<UIMarketBuyPopup>(), "uimarketitem(Clone)[1]/OnButtonItem");
			EngineLoop.RunFrames(30);
			Tap<UIMarketBuyPopup>("OnButtonOK");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UILackOfCoin>, 60), "no lack of coins");
			Assert.Equal(coin - 20, UserManager.USER.coin);
			Close<UILackOfCoin>("OnButtonClose");
			Close<UIMarketBuyPopup>("OnButtonClose");
			Close<UIMarket>("OnButtonClose");
		}

		[Fact]
		public void BankFillsFromAPublicBuildingIsCollectedTwiceAndUpgraded()
		{
			MapPublicBuilding pub = (MapPublicBuilding)BuildingController.Instance.GetMapBuilding(1300);
			MapDragon dragon = DragonController.Instance.GetMapDragon(UserManager.USER.dragons[0].dIdx);
			BankInfo bank = UserManager.USER.bankInfo;
			int collects = bank.g_cnt;
			Open<MapUIBank>(BuildingController.Instance.GetMapBuilding(1008));

			for (int n = 0; n < 2; n++)
			{
				int coin = UserManager.USER.coin;
				// First the village's dragons walk in through the building's door; then one is sent in.
				if (n > 0)
				{
					pub.EnterDragon(dragon);
				}
				Assert.True(EngineLoop.RunUntil(() => bank.bCoin > 0, 30 * 180), "the bank doesn't fill");
				int filled = bank.bCoin;
				int cost = bank.g_cnt == 0 ? 0 : CfgBankGetCost.Get(bank.g_cnt).money_cnt;
				Tap<MapUIBank>("OnButtonCollect");
				Assert.Equal(coin + filled - cost, UserManager.USER.coin);
				Assert.Equal(0, bank.bCoin);
			}
			Assert.Equal(collects + 2, bank.g_cnt);

			int lv = bank.bLv;
			Tap<MapUIBank>("OnButtonUpgrade");
			Tap<UIUpgradeBuilding>("OnButtonOK");
			Assert.Equal(lv + 1, bank.bLv);

			// A dragon called out of the public building (as a delivery calls it) leaves the others
			// inside to come out on their own time.
			MapDragon other = DragonController.Instance.GetMapDragon(UserManager.USER.dragons[1].dIdx);
			pub.EnterDragon(dragon);
			pub.EnterDragon(other);
			pub.ForceExitDragon(dragon);
			Assert.True(EngineLoop.RunUntil(() => !other.IsInUsePublicBuilding, 30 * 10), "the other dragon stays inside");
			// Dragons of one kind share one portrait over the building, which may stay up after both are out.
			pub.GetMapUI<MapUIPublicBuilding>()?.Hide();
		}

		[Fact]
		public void EggMerchantTakesTheItemsOfHisOfferAndGivesHisEgg()
		{
			// The tutorial's trade sent the merchant to find his next egg: he flies back first.
			Assert.True(EngineLoop.RunUntil(() => null != NpcController.Instance.GetReadyEggMerchantInfo(), 600), "the merchant isn't back");
			MerchantInfo merchant = NpcController.Instance.GetReadyEggMerchantInfo();
			Assert.NotEmpty(merchant.need);
			int eggs = UserManager.USER.eggs.Count, wheat = Users.GetItemCount(101);

			UIManager.Instance.HideAll();
			Tap<MapUIEggMerchant>("OnButtonUI");
			// The deal screen fades in from nothing: its button is seen (and tapped) once it shows.
			EngineLoop.RunFrames(30);
			Tap<UIEggDeal>("OnButtonTrade");
			Assert.True(EngineLoop.RunUntil(() => UserManager.USER.eggs.Count > eggs, 300), "no egg");
			Assert.Equal(wheat - 1, Users.GetItemCount(101));
			// The egg's popup and the deal screen are closed as the player does before going on.
			GameFixture.CloseScreens();
		}
	}
}
