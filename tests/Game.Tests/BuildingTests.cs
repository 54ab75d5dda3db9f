using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Building from the HUD's shop: a building or a deco placed takes its coins; one too dear asks
	/// for coins; the placed one is rotated, stored, taken out and sold in the edit mode, and a deco
	/// is moved there by dragging it.
	/// </summary>
	[Collection("game")]
	public class BuildingTests
	{
		private readonly GameFixture game;

		public BuildingTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void ABuildingFromTheShopTakesItsCoinsAndOneTooDearAsksForCoins()
		{
			int coin = UserManager.USER.coin;
			BuildingInfo info = Build("UIConstruction/OnButtonSpecial", "Fountain House", 200);

			// The edit mode: rotated, stored, taken out from the shop, sold.
			GameFixture.Tap("OnButtonEditor", () => Shows("UIEditMap"));
			int rtt = info.rtt;
			Edit(info, "UIEditBuilding/OnButtonRotate", () => true);
			GameFixture.Tap("UIEditBuilding/OnButtonOK", () => !GameFixture.IsOpen<UIEditBuilding>());
			Assert.NotEqual(rtt, info.rtt);
			Edit(info, "UIEditBuilding/OnButtonStore", () => 1 == info.store);
			GameFixture.Tap("UIEditMap/OnButtonOK", () => !Shows("UIEditMap"));
			GameFixture.Tap("OnButtonShop", () => Shows("UIConstruction"));
			GameFixture.Tap("UIConstruction/OnButtonSpecial", () => null != Row("Fountain House"));
			GameFixture.Tap(Button(Row("Fountain House")), GameFixture.IsOpen<UIEditBuilding>);
			GameFixture.Tap("UIEditBuilding/OnButtonOK", () => 0 == info.store);
			GameFixture.Tap("OnButtonEditor", () => Shows("UIEditMap"));
			Edit(info, "UIEditBuilding/OnButtonSell", GameFixture.IsOpen<UIBuildingSell>);
			GameFixture.Tap("UIBuildingSell/OnButtonOK", () => !UserManager.USER.buildings.Contains(info));
			Assert.Equal(coin - 100, UserManager.USER.coin);
			GameFixture.Tap("UIEditMap/OnButtonOK", () => !Shows("UIEditMap"));

			GameFixture.Tap("OnButtonShop", () => Shows("UIConstruction"));
			GameFixture.Tap("UIConstruction/OnButtonPublic", () => null != Row("Grand Library"));
			GameFixture.Tap(Button(Row("Grand Library")), GameFixture.IsOpen<UIEditBuilding>);
			GameFixture.Tap("UIEditBuilding/OnButtonOK", GameFixture.IsOpen<UILackOfCoin>);
			Assert.Equal(coin - 100, UserManager.USER.coin);
			GameFixture.Tap("UILackOfCoin/OnButtonClose", () => !GameFixture.IsOpen<UILackOfCoin>());
			GameFixture.Tap("UIEditBuilding/OnButtonCancel", () => !GameFixture.IsOpen<UIEditBuilding>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ADecoFromTheShopTakesItsCoinsAndIsMovedByADrag()
		{
			BuildingInfo info = Build("UIConstruction/OnButtonDecoration", "Flower bed", 100);

			// The edit mode: the deco touched, pressed and dragged two tiles to the side, the move
			// confirmed.
			int px = info.px, moves = game.Server.Answered.FindAll(op => op == "Building_4").Count;
			GameFixture.Tap("OnButtonEditor", () => Shows("UIEditMap"));
			GameFixture.TouchUntil(SingletoneObject<BuildingController>.Instance.GetMapBuilding(info.bIdx), GameFixture.IsOpen<UIEditBuilding>);
			Player.Device.Execute(string.Format("drag {0},{3} {1},{3} {2},{3}", px, px - 1, px - 2, info.py));
			GameFixture.Tap("UIEditBuilding/OnButtonOK", () => game.Server.Answered.FindAll(op => op == "Building_4").Count == moves + 1);
			Assert.Equal(px - 2, info.px);
			GameFixture.Tap("UIEditMap/OnButtonOK", () => !Shows("UIEditMap"));
			Assert.Empty(EngineLoop.Exceptions);
		}

		private static MapManager Map { get { return SingletoneObject<MapManager>.Instance; } }

		/// <summary>
		/// From the HUD's shop, places the tab's row on a free spot: the shop puts it at the screen's
		/// centre, so the player drags one there first. Its price in coins is taken.
		/// </summary>
		private static BuildingInfo Build(string tab, string name, int price)
		{
			GameFixture.CloseScreens();
			// Zoomed in, as after a login the wide view can't centre the tile (the map springs back
			// from its edge).
			Player.Device.Execute("pinch 200");
			GameFixture.Pan(40, 36);
			int coin = UserManager.USER.coin;
			int built = UserManager.USER.buildings.Count;
			GameFixture.Tap("OnButtonShop", () => Shows("UIConstruction"));
			GameFixture.Tap(tab, () => null != Row(name));
			GameFixture.Tap(Button(Row(name)), GameFixture.IsOpen<UIEditBuilding>);
			GameFixture.Tap("UIEditBuilding/OnButtonOK", () => UserManager.USER.buildings.Count == built + 1);
			Assert.Equal(coin - price, UserManager.USER.coin);
			return UserManager.USER.buildings[built];
		}

		/// <summary>
		/// In the edit mode, touches the building and taps the edit panel's button.
		/// </summary>
		private static void Edit(BuildingInfo info, string button, Func<bool> then)
		{
			EngineLoop.RunUntil(() => !GameFixture.IsOpen<UIEditBuilding>(), 120);
			GameFixture.TouchUntil(SingletoneObject<BuildingController>.Instance.GetMapBuilding(info.bIdx), GameFixture.IsOpen<UIEditBuilding>);
			GameFixture.Tap(button, then);
		}

		private static bool Shows(string screen)
		{
			UIBehaviour top = SingletoneObject<UIManager>.Instance.OpenCurrUI;
			return null != top && top.GetType().Name == screen;
		}

		/// <summary>
		/// The construction menu's row that shows the building's name, or null.
		/// </summary>
		private static UIConstructionItem Row(string name)
		{
			foreach (UIConstructionItem row in UnityEngine.Object.FindObjectsOfType<UIConstructionItem>())
			{
				foreach (Text text in row.GetComponentsInChildren<Text>())
				{
					if (row.isActiveAndEnabled && text.text == name)
					{
						return row;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The path of the row's OnButton, as the player's screen names it.
		/// </summary>
		private static string Button(UIConstructionItem row)
		{
			return row.name + "[" + row.transform.GetSiblingIndex() + "]/OnButton";
		}
	}
}
