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
		public void TwoCropsArePlantedByDragAndHarvestedWhenGrownAndADearOneAsksForCoins()
		{
			// The fields at (46, 46) and (48, 46) come into view when the map is dragged there.
			Transform camera = MapManager.Instance.baseCamera.transform;
			Vector3 view = camera.position;
			GameFixture.Pan(46, 46);
			MapField first = (MapField)BuildingController.Instance.GetMapBuilding(10L);
			MapField second = (MapField)BuildingController.Instance.GetMapBuilding(11L);
			int coins = UserManager.USER.coin, wheat = Count(101);
			System.Func<int> sown = () => UserManager.USER.buildings.Count(b => b.qu.Count > 0 && b.qu[0].pNo == 101 && b.qu[0].rt > 2);

			Touch(10L);
			DragItem(Shown<UIField>(), 101, "46,46 48,46");
			// Every empty field the crop passes over is sown, at its price.
			Assert.Equal(101, first.Product.pNo);
			Assert.Equal(101, second.Product.pNo);
			Assert.Equal(coins - 5 * sown(), UserManager.USER.coin);
			coins = UserManager.USER.coin;

			WaitUntil(() => first.GrowComplete && second.GrowComplete);
			Touch(10L);
			System.Func<int> grown = () => UserManager.USER.buildings.Count(b => b.qu.Count > 0 && b.qu[0].pNo == 101);
			int before = grown();
			// The sickle's press (its button's press event), then a drag from the screen over both.
			Shown<UIField>().OnButtonDownHarvest();
			Do("drag UIField 46,46 48,46");
			Assert.True(first.EmptyField && second.EmptyField);
			Assert.Equal(wheat + 2 * (before - grown()), Count(101));

			Touch(10L);
			DragItem(Shown<UIField>(), 103, "46,46");
			Shown<UILackOfCoin>();
			Assert.Equal(coins, UserManager.USER.coin);
			camera.position = view;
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
	
		[Fact]
		public void StorageShowsItsTabsSellsUpgradesAndSaysWhenItIsFull()
		{
			Touch(32, 47);
			UIStorage storage = Shown<UIStorage>();
			Do("tap UIStorage/OnButtonCrops");
			Assert.Contains(storage.GetComponentsInChildren<UIStorageItem>(), row => row.item.no == 101);
			Do("tap UIStorage/OnButtonProducts");
			UIStorageItem milk = storage.GetComponentsInChildren<UIStorageItem>().First(row => row.item.no == 202);

			int coins = UserManager.USER.coin, count = Count(202);
			milk.OnButtonItem();
			Shown<UIStorageItemSell>();
			Do("tap UIStorageItemSell/OnButtonSell");
			int sold = count - Count(202);
			Assert.True(sold > 0);
			Assert.Equal(coins + 12 * sold, UserManager.USER.coin);

			int max = SingletoneObject<UserManager>.Instance.StorageMaxCount;
			Do("tap UIStorage/OnButtonUpgrade");
			Do("tap UIUpgrade/OnButtonOK");
			Assert.True(SingletoneObject<UserManager>.Instance.StorageMaxCount > max);

			// Full (a few stones more than the room), a finished milk doesn't fit.
			CloseScreens();
			Touch(36, 45);
			UIFarm farm = Shown<UIFarm>();
			DropItem(farm, 201, farm.ltSlot[1], "uiSelectedSlot", typeof(UIProductionFacility));
			WaitUntil(() => farm.ltSlot[1].IsProductionComplete);
			int room = SingletoneObject<UserManager>.Instance.StorageMaxCount - SingletoneObject<UserManager>.Instance.StorageCount;
			SingletoneObject<UserManager>.Instance.AddItem(401, room, true);
			Do("tap uifarmslot(Clone)[1]/OnButtonSlot");
			Shown<UIStorageFull>();
			SingletoneObject<UserManager>.Instance.RemoveItem(401, room);
		}
	}
}
