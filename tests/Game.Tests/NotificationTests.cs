using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// What the game schedules on going to the background and cancels on coming back, and a
	/// rewarded-ad offer when no ad fills.
	/// </summary>
	[Collection("game")]
	public class NotificationTests
	{
		public NotificationTests(GameFixture game)
		{
		}

		[Fact]
		public void GoingToTheBackgroundSchedulesTheHatchAndBankRemindersAndComingBackCancelsThem()
		{
			// An egg of the tutorial's merchant starts hatching in the hatchery (the dragon test hatches 401 and 402).
			GameFixture.CloseScreens();
			GameFixture.TouchUntil(BuildingController.Instance.mapDragonSummon, UIManager.Instance.IsOpenUI<UIDragonSummon>);
			EggInfo egg = UserManager.USER.eggs.First(item => item.idx > 402);
			GameFixture.TapEgg(egg.idx);
			GameFixture.Tap("UIDragonSummon/OnButtonHatchStart");
			Assert.True(EngineLoop.RunUntil(() => egg.et > WebManager.ServerTime, 600), "the egg isn't hatching");

			Player.Device.Execute("pause");
			LocalNotification.ScheduledNotification hatch = LocalNotification.Scheduled.Single(n => n.Id == (int)EPushType.PUSH_HATCH);
			LocalNotification.ScheduledNotification bank = LocalNotification.Scheduled.Single(n => n.Id == (int)EPushType.PUSH_BANK);
			Assert.Equal("An egg has hatched!", hatch.Message);
			// At the end of its hatch time, and the 5 seconds the game adds.
			Assert.InRange((hatch.FireTime - DateTime.UtcNow).TotalSeconds, 5, CfgEgg.Get(egg.no).min_hatch_time + 5);
			Assert.Equal("A treasure chest is waiting at the bank.", bank.Message);
			Assert.True((bank.FireTime - DateTime.UtcNow).TotalHours > 1);

			Player.Device.Execute("resume");
			Assert.Empty(LocalNotification.Scheduled);
			// The egg is finished with cash, so the hatchery is free again.
			GameFixture.Tap("UIDragonSummon/OnButtonCashOpen");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIHatchResult>, 600), "no hatch result");
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);
		}

		[Fact]
		public void ARewardedAdOfferGivesTheNormalRewardWhenNoAdFills()
		{
			int normal = 0, ad = 0;
			UIManager.Instance.Show<AdRewardAskPopup>().SetInfo(() => ad++, () => normal++);
			Player.Device.Execute("tap AdRewardAskPopup/OnButtonOK");
			EngineLoop.RunFrames(30);

			Assert.Equal(1, normal);
			Assert.Equal(0, ad);
			Assert.False(GameFixture.IsOpen<AdRewardAskPopup>());
		}
	}
}
