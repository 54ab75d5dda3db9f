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
			GameFixture.CloseScreens();
		}

		/// <summary> The player's touches on the building until its screen shows. </summary>
		private static T Open<T>(long bIdx) where T : MonoBehaviour
		{
			GameFixture.CloseScreens();
			GameFixture.TouchUntil(BuildingController.Instance.GetMapBuilding(bIdx), GameFixture.IsOpen<T>);
			return Object.FindObjectOfType<T>();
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
		/// Drags the item from the screen's list (its press starts the cursor) through the tiles or
		/// onto a slot.
		/// </summary>
		private static void DragItem(Component screen, int itemNo, string to)
		{
			UIItem item = screen.GetComponentsInChildren<UIItem>().First(i => i.ItemNo == itemNo);
			Do("drag " + item.name + "[" + item.transform.GetSiblingIndex() + "]/buttonItem " + to);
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
		public void CropsAreHarvestedWhenGrownADearOneAsksForTheShortfallAndTwoArePlantedByDrag()
		{
			MapField first = (MapField)BuildingController.Instance.GetMapBuilding(10L);
			MapField second = (MapField)BuildingController.Instance.GetMapBuilding(11L);
			int wheat = Count(101);
			System.Func<int> sown = () => UserManager.USER.buildings.Count(b => b.qu.Count > 0 && b.qu[0].pNo == 101 && b.qu[0].rt > 2);

			// The tutorial's wheat on both fields, grown: the sickle pressed and dragged over both.
			GameFixture.Pan(47, 46);
			WaitUntil(() => first.GrowComplete && second.GrowComplete);
			Open<UIField>(10L);
			System.Func<int> grown = () => UserManager.USER.buildings.Count(b => b.qu.Count > 0 && b.qu[0].pNo == 101);
			int before = grown();
			Do("drag UIField/OnButtonDownHarvest 46,46 48,46");
			Assert.True(first.EmptyField && second.EmptyField);
			Assert.Equal(wheat + 2 * (before - grown()), Count(101));

			// It asks for the shortfall, not the price.
			int coins = UserManager.USER.coin;
			DragItem(Open<UIField>(10L), 103, "46,46");
			Assert.Equal((2000 - coins).ToString(), Shown<UILackOfCoin>().txtNeedCoin.text);
			Assert.Equal(coins, UserManager.USER.coin);

			// Every empty field the crop passes over is sown, at its price.
			int sownBefore = sown();
			DragItem(Open<UIField>(10L), 101, "46,46 48,46");
			Assert.Equal(101, first.Product.pNo);
			Assert.Equal(101, second.Product.pNo);
			Assert.Equal(coins - 5 * (sown() - sownBefore), UserManager.USER.coin);
		}

		[Fact]
		public void AFarmIsFedAndAFactoryAndAMineProduceByDragAndAreCollected()
		{
			int feed = Count(201), milk = Count(202), wheat = Count(101), bread = Count(301), stone = Count(401), coins = UserManager.USER.coin;

			UIFarm farm = Open<UIFarm>(200L);
			DragItem(farm, 201, "uifarmslot(Clone)[0]");
			Assert.Equal(feed - 1, Count(201));
			WaitUntil(() => farm.ltSlot[0].IsProductionComplete);
			Do("tap uifarmslot(Clone)[0]/OnButtonSlot");
			Assert.Equal(milk + 1, Count(202));

			UIFactory factory = Open<UIFactory>(201L);
			UIFactoryBox box = factory.GetComponentsInChildren<UIFactoryBox>().First(b => b.SlotIndex == 0);
			string boxPath = box.name + "[" + box.transform.GetSiblingIndex() + "]";
			DragItem(factory, 302, boxPath);
			Shown<UILackOfItem>();
			Do("tap UILackOfItem/OnButtonClose");
			Assert.Empty(BuildingController.Instance.GetMapBuilding(201L).BuildingInfo.qu);
			DragItem(factory, 301, boxPath);
			Assert.Equal(wheat - 2, Count(101));
			WaitUntil(() => box.PosibleAcquisition);
			Do("touch " + boxPath);
			Assert.Equal(bread + 1, Count(301));

			UIMine mine = Open<UIMine>(202L);
			DragItem(mine, 401, "uimineslot(Clone)[0]");
			Assert.Equal(coins - 20, UserManager.USER.coin);
			WaitUntil(() => mine.ltSlot[0].IsProductionComplete);
			Do("tap uimineslot(Clone)[0]/OnButtonSlot");
			Assert.Equal(stone + 1, Count(401));
		}
	
		[Fact]
		public void StorageShowsItsTabsSellsUpgradesAndSaysWhenItIsFull()
		{
			UIStorage storage = Open<UIStorage>(5L);
			Do("tap UIStorage/OnButtonCrops");
			Assert.Contains(storage.GetComponentsInChildren<UIStorageItem>(), row => row.item.no == 101);
			Do("tap UIStorage/OnButtonProducts");
			UIStorageItem milk = storage.GetComponentsInChildren<UIStorageItem>().First(row => row.item.no == 202);

			int coins = UserManager.USER.coin, count = Count(202);
			Do("tap " + milk.name + "[" + milk.transform.GetSiblingIndex() + "]/OnButtonItem");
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
			UIFarm farm = Open<UIFarm>(200L);
			DragItem(farm, 201, "uifarmslot(Clone)[1]");
			WaitUntil(() => farm.ltSlot[1].IsProductionComplete);
			int room = SingletoneObject<UserManager>.Instance.StorageMaxCount - SingletoneObject<UserManager>.Instance.StorageCount;
			SingletoneObject<UserManager>.Instance.AddItem(401, room, true);
			Do("tap uifarmslot(Clone)[1]/OnButtonSlot");
			Shown<UIStorageFull>();
			SingletoneObject<UserManager>.Instance.RemoveItem(401, room);
		}
	}
}
