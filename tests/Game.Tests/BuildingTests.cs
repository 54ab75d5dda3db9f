using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Building from the HUD's shop: a building placed takes its coins; one too dear asks for
	/// coins; the placed one is rotated, stored, taken out and sold in the edit mode.
	/// </summary>
	[Collection("game")]
	public class BuildingTests
	{
		public BuildingTests(GameFixture game)
		{
		}

		[Fact]
		public void ABuildingFromTheShopTakesItsCoinsAndOneTooDearAsksForCoins()
		{
			GameFixture.CloseScreens();
			// The shop places a building at the screen's centre: the player drags a free spot there.
			GameFixture.Pan(40, 36);
			int coin = UserManager.USER.coin;
			int built = UserManager.USER.buildings.Count;
			Tap("OnButtonShop", () => Shows("UIConstruction"));
			Tap("UIConstruction/OnButtonPublic", () => null != Row("Town Hall"));
			Tap(Button(Row("Town Hall")), GameFixture.IsOpen<UIEditBuilding>);
			Tap("UIEditBuilding/OnButtonOK", () => UserManager.USER.buildings.Count == built + 1);
			Assert.Equal(coin - 100, UserManager.USER.coin);

			// The edit mode: rotated, stored, taken out from the shop, sold.
			BuildingInfo info = UserManager.USER.buildings[built];
			Tap("OnButtonEditor", () => Shows("UIEditMap"));
			int rtt = info.rtt;
			Edit(info, "UIEditBuilding/OnButtonRotate", () => true);
			Tap("UIEditBuilding/OnButtonOK", () => !GameFixture.IsOpen<UIEditBuilding>());
			Assert.NotEqual(rtt, info.rtt);
			Edit(info, "UIEditBuilding/OnButtonStore", () => 1 == info.store);
			Tap("UIEditMap/OnButtonOK", () => !Shows("UIEditMap"));
			Tap("OnButtonShop", () => Shows("UIConstruction"));
			Tap("UIConstruction/OnButtonPublic", () => null != Row("Town Hall"));
			Tap(Button(Row("Town Hall")), GameFixture.IsOpen<UIEditBuilding>);
			Tap("UIEditBuilding/OnButtonOK", () => 0 == info.store);
			Tap("OnButtonEditor", () => Shows("UIEditMap"));
			Edit(info, "UIEditBuilding/OnButtonSell", GameFixture.IsOpen<UIBuildingSell>);
			Tap("UIBuildingSell/OnButtonOK", () => !UserManager.USER.buildings.Contains(info));
			Assert.Equal(coin - 50, UserManager.USER.coin);
			Tap("UIEditMap/OnButtonOK", () => !Shows("UIEditMap"));

			Tap("OnButtonShop", () => Shows("UIConstruction"));
			Tap("UIConstruction/OnButtonPublic", () => null != Row("Grand Library"));
			Tap(Button(Row("Grand Library")), GameFixture.IsOpen<UIEditBuilding>);
			Tap("UIEditBuilding/OnButtonOK", GameFixture.IsOpen<UILackOfCoin>);
			Assert.Equal(coin - 50, UserManager.USER.coin);
			Tap("UILackOfCoin/OnButtonClose", () => !GameFixture.IsOpen<UILackOfCoin>());
			Tap("UIEditBuilding/OnButtonCancel", () => !GameFixture.IsOpen<UIEditBuilding>());
			Assert.Empty(EngineLoop.Exceptions);
		}

		private static MapManager Map { get { return SingletoneObject<MapManager>.Instance; } }

		/// <summary>
		/// In the edit mode, touches the building and taps the edit panel's button.
		/// </summary>
		private static void Edit(BuildingInfo info, string button, Func<bool> then)
		{
			EngineLoop.RunUntil(() => !GameFixture.IsOpen<UIEditBuilding>(), 120);
			GameFixture.TouchUntil(SingletoneObject<BuildingController>.Instance.GetMapBuilding(info.bIdx), GameFixture.IsOpen<UIEditBuilding>);
			Tap(button, then);
		}

		private static bool Shows(string screen)
		{
			UIBehaviour top = SingletoneObject<UIManager>.Instance.OpenCurrUI;
			return null != top && top.GetType().Name == screen;
		}

		private static void Tap(string button, Func<bool> then)
		{
			// A screen that closed fades out first (two edit panels show for a moment).
			EngineLoop.RunFrames(20);
			GameFixture.WaitForTouch();
			Player.Device.Execute("tap " + button);
			Assert.True(EngineLoop.RunUntil(then, 300), "nothing came of tapping " + button);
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
			Button button = Array.Find(row.GetComponentsInChildren<Button>(), b => b.name == "OnButton");
			string path = null;
			for (Transform t = button.transform; null != t; t = t.parent)
			{
				string name = t.name;
				for (int i = 0; null != t.parent && i < t.parent.childCount; i++)
				{
					if (t.parent.GetChild(i) != t && t.parent.GetChild(i).name == name)
					{
						name += "[" + t.GetSiblingIndex() + "]";
						break;
					}
				}
				path = null == path ? name : name + "/" + path;
			}
			return path;
		}
	}
}
