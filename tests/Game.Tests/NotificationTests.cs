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
			EggInfo egg = new EggInfo();
			egg.idx = 6000;
			egg.no = 1;
			egg.et = WebManager.ServerTime + 3600;
			UserManager.USER.eggs.Add(egg);

			Player.Device.Execute("pause");
			UserManager.USER.eggs.Remove(egg);
			LocalNotification.ScheduledNotification hatch = LocalNotification.Scheduled.Single(n => n.Id == (int)EPushType.PUSH_HATCH);
			LocalNotification.ScheduledNotification bank = LocalNotification.Scheduled.Single(n => n.Id == (int)EPushType.PUSH_BANK);
			Assert.Equal("An egg has hatched!", hatch.Message);
			Assert.InRange((hatch.FireTime - DateTime.UtcNow).TotalSeconds, 3600, 3610);
			Assert.Equal("A treasure chest is waiting at the bank.", bank.Message);
			Assert.True((bank.FireTime - DateTime.UtcNow).TotalHours > 1);

			Player.Device.Execute("resume");
			Assert.Empty(LocalNotification.Scheduled);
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
