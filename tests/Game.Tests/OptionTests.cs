using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The options screen and the profile, as the player opens them from the HUD and the dragon hall.
	/// </summary>
	[Collection("game")]
	public class OptionTests
	{
		public OptionTests(GameFixture game)
		{
		}

		[Fact]
		public void TheOptionsChangeSoundPushQualityHelpAndTheProfile()
		{
			bool mute = SoundManager.BGM_MUTE;
			GameFixture.TapWhen(() => !UIManager.Instance.IsBlockEvent, "OnButtonSetting");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIOption>, 60));
			UIOption option = UIManager.Instance.GetUI<UIOption>();
			Player.Device.Execute("tap UIOption/OnButtonBGMMute");
			Assert.Equal(!mute, SoundManager.BGM_MUTE);
			Player.Device.Execute("tap UIOption/OnButtonBGMMute");

			Player.Device.Execute("tap UIOption/OnButtonPush");
			Assert.Equal(8, option.reuseScrollPush.Count);
			bool harvest = LocalNotificationManager.Instance.GetLocalNotificationState(EPushType.PUSH_HARVEST);
			Player.Device.Execute("tap UIOptionPushItem(Clone)[1]/OnButtonCheckBox");
			Assert.Equal(!harvest, LocalNotificationManager.Instance.GetLocalNotificationState(EPushType.PUSH_HARVEST));
			Player.Device.Execute("tap UIOptionPushItem(Clone)[1]/OnButtonCheckBox");
			Player.Device.Execute("back");
			EngineLoop.RunFrames(2);
			Assert.True(option.goMain.activeSelf);

			Player.Device.Execute("tap UIOption/OnButtonQaulity");
			Player.Device.Execute("tap UIOptionQualityItem(Clone)/OnButtonItem(2)");
			Assert.Equal(5, GameManager.Instance.SkeletonAnimationQuality);
			Player.Device.Execute("tap UIOptionQualityItem(Clone)/OnButtonItem(0)");
			Player.Device.Execute("back");
			EngineLoop.RunFrames(2);

			Player.Device.Execute("tap UIOption/OnButtonHelp");
			Player.Device.Execute("tap OnButtonHelpTab(1)");
			Assert.Equal("Airfield", UIManager.Instance.GetUI<UIOptionHelp>().txtTitle.text);
			UIManager.Instance.HideAll();

			Player.Device.Execute("tap OnButtonReputationInfo");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIReputation>, 60));
			UIManager.Instance.HideAll();

			BuildingController.Instance.GetMapBuilding(1001).ShowUI();
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIDragonHall>, 60));
			string nick = UserManager.USER.nick;
			Player.Device.Execute("tap UIDragonHall/OnButtonEditName");
			UIManager.Instance.GetUI<UIEditName>().inputName.text = "Rose";
			Player.Device.Execute("tap UIEditName/OnButtonOK");
			Assert.Equal("Rose", UserManager.USER.nick);
			// The shared user's name back, as the screen sends it.
			Operation.UserInfoChangeName(nick);
			UserManager.USER.nick = nick;
			Player.Device.Execute("tap UIDragonHall/OnButtonEditThumbnail");
			Assert.Equal(2, UIManager.Instance.GetUI<UISelectThumbnail>().reuseableScroller.Count);
			Player.Device.Execute("tap UISelectThumbnailCell(Clone)[1]/OnButtonThumbnail");
			Player.Device.Execute("tap UISelectThumbnail/OnButtonOK");
			Assert.Equal("02", UserManager.USER.thumbnail);
			System.Console.WriteLine(Player.Device.ShowScreen());
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(120);
		}
	}
}
