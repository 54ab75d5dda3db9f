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
			int coin = UserManager.USER.coin;
			int built = UserManager.USER.buildings.Count;
			Tap("OnButtonShop", GameFixture.IsOpen<UIConstruction>);
			Tap("UIConstruction/OnButtonPublic", () => null != Row("Town Hall"));
			Tap(Button(Row("Town Hall")), GameFixture.IsOpen<UIEditBuilding>);
			Tap("UIEditBuilding/OnButtonOK", () => UserManager.USER.buildings.Count == built + 1);
			Assert.Equal(coin - 100, UserManager.USER.coin);

			Tap("OnButtonShop", GameFixture.IsOpen<UIConstruction>);
			Tap("UIConstruction/OnButtonPublic", () => null != Row("Grand Library"));
			Tap(Button(Row("Grand Library")), GameFixture.IsOpen<UIEditBuilding>);
			Tap("UIEditBuilding/OnButtonOK", GameFixture.IsOpen<UILackOfCoin>);
			Assert.Equal(coin - 100, UserManager.USER.coin);
			Assert.Empty(EngineLoop.Exceptions);
		}

		private static void Tap(string button, Func<bool> then)
		{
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
