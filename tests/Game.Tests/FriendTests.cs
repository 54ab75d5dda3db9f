using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friends: a second guest on the same server is found, asked (the request taken back) and
	/// visited, from the HUD's friend button.
	/// </summary>
	[Collection("game")]
	public class FriendTests
	{
		private readonly GameFixture game;

		public FriendTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary> The list's first row, as the player's screen names it. </summary>
		private static string FirstRow(UIFriendManagement screen)
		{
			screen.reuseScroller.FocusIndex(0);
			UIFriend row = screen.reuseScroller.GetObject<UIFriend>(0);
			return row.name + "[" + row.transform.GetSiblingIndex() + "]";
		}

		[Fact]
		public void ASecondGuestIsFoundAskedTakenBackVisitedAndLeft()
		{
			// A new guest made by a second device on the fixture's server.
			game.RunPlayer(Path.Combine(game.DataPath, "second"), "wait 15\ntap serverselectionitem(Clone)[1]/OnButtonServer\nwait 5\ntap UIBundleDownloadConfirm/OnButtonOK\nwait 15\ntap OnButtonGuest\nwait 20\nquit\n");
			GameFixture.CloseScreens();
			GameFixture.Tap("OnButtonFriend", UIManager.Instance.IsOpenUI<UIFriendManagement>);
			UIFriendManagement screen = UIManager.Instance.GetUI<UIFriendManagement>();
			GameFixture.Tap("UIFriendManagement/OnButtonTab(1)", () => game.Server.Answered.Contains("Social_2") && screen.reuseScroller.Count > 0 && 0 != ((FriendInfo)screen.reuseScroller[0]).uNo);
			// The row's number, taken once the found user is listed.
			int friend = ((FriendInfo)screen.reuseScroller[0]).uNo;
			Assert.NotEqual(UserManager.USER.uNo, friend);
			GameFixture.Tap(FirstRow(screen) + "/OnButtonRequest", () => game.Server.Answered.Contains("Social_11"));
			// The sent request's toast, as the player's screen shows it while it is up.
			Assert.True(EngineLoop.RunUntil(() => Player.Device.ShowScreen().Contains("text txtMessage: \"Friend request sent.\""), 60), Player.Device.ShowScreen());

			// The sent request is listed until it is taken back.
			GameFixture.Tap("UIFriendManagement/OnButtonTab(4)", () => game.Server.Answered.Contains("Social_5") && screen.reuseScroller.Count > 0);
			Assert.Equal(friend, ((FriendInfo)screen.reuseScroller[0]).uNo);
			GameFixture.Tap(FirstRow(screen) + "/OnButtonCancel", () => game.Server.Answered.Contains("Social_13") && 0 == screen.reuseScroller.Count);

			GameFixture.Tap("UIFriendManagement/OnButtonTab(1)", () => screen.reuseScroller.Count > 0);
			// Each move ends when the village is drawn (the screen stays black and takes no touch
			// until then).
			GameFixture.Tap(FirstRow(screen) + "/OnButtonVisit", () => UserManager.IsVisitingFriendVillage && UserManager.OTHER_USER.uNo == friend && !GameManager.Instance.WatingForResponseData);
			GameFixture.Tap("OnButtonGoMyHome", () => !UserManager.IsVisitingFriendVillage && UserManager.Instance.goUser.activeSelf && !GameManager.Instance.WatingForResponseData);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
