/*
 * Steps through the option screens and the profile with device commands, the way a player would.
 * Do waits until touch is accepted, executes one command, then runs ten frames so the screen can
 * react. Every setting the test changes is changed back before it ends: mute and the push checkbox
 * are tapped twice, quality is reset to item 0 and the nickname is retyped. This leaves the shared
 * game as the other tests expect.
 */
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

		private static void Do(string command)
		{
			GameFixture.WaitForTouch();
			Player.Device.Execute(command);
			EngineLoop.RunFrames(10);
		}

		[Fact]
		public void TheOptionsChangeSoundPushQualityHelpAndTheProfile()
		{
			GameFixture.CloseScreens();
			bool mute = SoundManager.BGM_MUTE;
			Do("tap OnButtonSetting");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIOption>, 60));
			UIOption option = UIManager.Instance.GetUI<UIOption>();
			Do("tap UIOption/OnButtonBGMMute");
			Assert.Equal(!mute, SoundManager.BGM_MUTE);
			Do("tap UIOption/OnButtonBGMMute");
			// The music's volume slider moved, and kept.
			Do("drag slBGMVolume 0.3");
			// The volume is compared to within 0.05 of the slider position, because a drag may not
			// land exactly on 0.3.
			Assert.Equal(0.3, SoundManager.BGM_VOLUME, 0.05);

			Do("tap UIOption/OnButtonPush");
			// The push list is expected to hold 8 rows, and the item at index 1 is expected to
			// toggle PUSH_HARVEST.
			Assert.Equal(8, option.reuseScrollPush.Count);
			bool harvest = LocalNotificationManager.Instance.GetLocalNotificationState(EPushType.PUSH_HARVEST);
			Do("tap UIOptionPushItem(Clone)[1]/OnButtonCheckBox");
			Assert.Equal(!harvest, LocalNotificationManager.Instance.GetLocalNotificationState(EPushType.PUSH_HARVEST));
			Do("tap UIOptionPushItem(Clone)[1]/OnButtonCheckBox");
			// Back leaves the push page and returns to the main option panel, not out of the
			// screen.
			Do("back");
			Assert.True(option.goMain.activeSelf);

			Do("tap UIOption/OnButtonQaulity");
			Do("tap UIOptionQualityItem(Clone)/OnButtonItem(2)");
			// Picking quality item 2 sets SkeletonAnimationQuality to 5.
			Assert.Equal(5, GameManager.Instance.SkeletonAnimationQuality);
			Do("tap UIOptionQualityItem(Clone)/OnButtonItem(0)");
			Do("back");

			Do("tap UIOption/OnButtonHelp");
			Do("tap OnButtonHelpTab(1)");
			Assert.Equal("Airfield", UIManager.Instance.GetUI<UIOptionHelp>().txtTitle.text);
			GameFixture.CloseScreens();

			Do("tap OnButtonReputationInfo");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIReputation>, 60));
			GameFixture.CloseScreens();

			// The profile, from the dragon hall: the nickname typed, then a picture picked.
			GameFixture.TouchUntil(BuildingController.Instance.GetMapBuilding(1L), GameFixture.IsOpen<UIDragonHall>);
			string nick = UserManager.USER.nick;
			// The loop renames the user to Rose and then back to the original nick. Each pass
			// waits until the server's answer has updated USER.nick before it goes on.
			foreach (string name in new[] { "Rose", nick })
			{
				Do("tap UIDragonHall/OnButtonEditName");
				Do("type inputName " + name);
				Do("tap UIEditName/OnButtonOK");
				Assert.True(EngineLoop.RunUntil(() => name == UserManager.USER.nick, 300), "the name isn't " + name);
			}
			Do("tap UIDragonHall/OnButtonEditThumbnail");
			Assert.Equal(2, UIManager.Instance.GetUI<UISelectThumbnail>().reuseableScroller.Count);
			Do("tap UISelectThumbnailCell(Clone)[1]/OnButtonThumbnail");
			Do("tap UISelectThumbnail/OnButtonOK");
			// Choosing the cell at index 1 is expected to set the thumbnail to "02".
			Assert.True(EngineLoop.RunUntil(() => "02" == UserManager.USER.thumbnail, 300));
			GameFixture.CloseScreens();
		}
	}
}
