/*
 * Builds screens and widgets directly inside the running game and checks their state without going
 * through the server. Each test undoes whatever it adds to the shared game: the alert is closed,
 * and the product is removed from the first building's queue.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Screens and widgets as the game opens them in 03.Game.
	/// </summary>
	[Collection("game")]
	public class ScreenTests
	{
		public ScreenTests(GameFixture game)
		{
		}

		[Fact]
		public void AnAlertRunsItsCallerCallbackOnceWhenItsButtonIsPressed()
		{
			int called = 0;
			// The callback only counts how often it runs, so the assert below catches a double
			// call as well as a missed one.
			UIAlert.Show("TXT_ALARM", "MSG_TEST", "BTN_OK", () => called++);
			GameFixture.TapWhen(GameFixture.IsOpen<UIAlert>, "UIAlert/OnButtonOK");
			EngineLoop.RunFrames(30);

			Assert.Equal(1, called);
			Assert.False(GameFixture.IsOpen<UIAlert>());
		}

		[Fact]
		public void AProductionSlotWhoseTimeHasRunOutHoldsAFinishedProduct()
		{
			MapBuilding building = BuildingController.Instance.GetMapBuilding(UserManager.USER.buildings[0].bIdx);
			Product product = new Product();
			product.slot = 0;
			product.qNo = 1;
			product.pNo = 1;
			// Both start and end lie in the past, with et one second before ServerTime. The slot
			// should therefore see the product as finished and no longer in production.
			product.rt = WebManager.ServerTime - 100;
			product.et = WebManager.ServerTime - 1;
			building.BuildingInfo.qu.Add(product);

			// The slot is created under a fresh RectTransform parent so that it needs no open
			// screen.
			UIProductionFacilitySlot slot = UIProductionFacilitySlot.Create(new GameObject("slots").AddComponent<RectTransform>(), EBuildingType.FARM);
			slot.SetData(building, 0, false);

			Assert.True(slot.IsProductionComplete);
			Assert.False(slot.IsProduction);
			Assert.Same(product, slot.product);
			building.BuildingInfo.qu.Remove(product);
		}
	}
}
