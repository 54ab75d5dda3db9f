using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The production jobs of the new island as the player does them: fields, the farm, the factory
	/// and the mine, and the storage.
	/// </summary>
	[Collection("game")]
	public class ProductionTests
	{
		public ProductionTests(GameFixture game)
		{
			CloseScreens();
		}

		/// <summary>
		/// Whatever screen is open closes, and the day's attendance that then shows is taken.
		/// </summary>
		private static void CloseScreens()
		{
			SingletoneObject<UIManager>.Instance.HideAll();
			Do("wait 1");
			if (GameFixture.IsOpen<UIAttendance>())
			{
				Do("tap UIAttendance/OnButtonOK");
			}
		}

		/// <summary> The player's touch on the tile, once the map is dragged to show it. </summary>
		private static void Touch(int x, int y)
		{
			GameFixture.Pan(x, y);
			Do("touch " + x + " " + y);
		}

		/// <summary>
		/// The player's touches on the building's tiles until one picks it (a walker or a bigger
		/// neighbour in front takes the others).
		/// </summary>
		private static void Touch(long bIdx)
		{
			MapBuilding building = BuildingController.Instance.GetMapBuilding(bIdx);
			foreach (MapTile tile in building.Tiles)
			{
				Touch(tile.X, tile.Y);
				if (MapManager.Instance.SelectObject == building)
				{
					return;
				}
				CloseScreens();
			}
		}

		private static void Do(string command)
		{
			Player.Device.Execute(command);
			EngineLoop.RunFrames(30);
		}

		private static T Shown<T>() where T : MonoBehaviour
		{
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<T>, 300), typeof(T).Name + " not shown");
			return Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// Presses the item in the screen's list (its button's press event, UIItem.OnPointerDown)
		/// and drags it through the tiles or onto the named element.
		/// </summary>
		private static void DragItem(Component screen, int itemNo, string to)
		{
			UIItem item = screen.GetComponentsInChildren<UIItem>().First(i => i.ItemNo == itemNo);
			item.OnPointerDown();
			Do("drag " + item.name + "[" + item.transform.GetSiblingIndex() + "] " + to);
		}

		/// <summary>
		/// Presses the item in the list and drops it on the slot, as a finger's move over the slot
		/// does (the stand-in's UI raycast doesn't find the blank slots yet): the screen's selected
		/// slot is set and its production runs.
		/// </summary>
		private static void DropItem(Component screen, int itemNo, Component slot, string field, System.Type owner)
		{
			UIItem item = screen.GetComponentsInChildren<UIItem>().First(i => i.ItemNo == itemNo);
			item.OnPointerDown();
			screen.GetType().GetMethod("OnButtonProduct").Invoke(screen, new object[] { item });
			owner.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(screen, slot);
			screen.GetType().GetMethod("Production").Invoke(screen, null);
			EngineLoop.RunFrames(30);
			SingletoneObject<TouchManager>.Instance.SetCursorMode(ECursorMode.NORMAL);
			SingletoneObject<TouchManager>.Instance.CursorFollowGameObjectClear();
		}

		private static int Count(int itemNo)
		{
			return SingletoneObject<UserManager>.Instance.GetItemCount(itemNo);
		}

		/// <summary> Waits the real seconds a production takes (the server's clock). </summary>
		private static void WaitUntil(System.Func<bool> done)
		{
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(20); return done(); }, 400), "not done in time");
		}

		[Fact]
		public void AFarmIsFedAndAFactoryAndAMineProduceByDragAndAreCollected()
		{
			int feed = Count(201), milk = Count(202), wheat = Count(101), bread = Count(301), stone = Count(401), coins = UserManager.USER.coin;

			Touch(36, 45);
			UIFarm farm = Shown<UIFarm>();
			DropItem(farm, 201, farm.ltSlot[0], "uiSelectedSlot", typeof(UIProductionFacility));
			Assert.Equal(feed - 1, Count(201));
			WaitUntil(() => farm.ltSlot[0].IsProductionComplete);
			Do("tap uifarmslot(Clone)[0]/OnButtonSlot");
			Assert.Equal(milk + 1, Count(202));

			CloseScreens();
			Touch(201L);
			UIFactory factory = Shown<UIFactory>();
			UIFactoryBox box = factory.GetComponentsInChildren<UIFactoryBox>().First(b => b.SlotIndex == 0);
			DropItem(factory, 302, box, "uiSelectedBox", typeof(UIFactory));
			Shown<UILackOfItem>();
			Do("tap UILackOfItem/OnButtonClose");
			Assert.Empty(BuildingController.Instance.GetMapBuilding(201L).BuildingInfo.qu);
			DropItem(factory, 301, box, "uiSelectedBox", typeof(UIFactory));
			Assert.Equal(wheat - 2, Count(101));
			WaitUntil(() => box.PosibleAcquisition);
			box.Acquisition();
			Assert.Equal(bread + 1, Count(301));

			CloseScreens();
			Touch(35, 47);
			UIMine mine = Shown<UIMine>();
			DropItem(mine, 401, mine.ltSlot[0], "uiSelectedSlot", typeof(UIProductionFacility));
			Assert.Equal(coins - 20, UserManager.USER.coin);
			WaitUntil(() => mine.ltSlot[0].IsProductionComplete);
			Do("tap uimineslot(Clone)[0]/OnButtonSlot");
			Assert.Equal(stone + 1, Count(401));
		}
	
	}
}
