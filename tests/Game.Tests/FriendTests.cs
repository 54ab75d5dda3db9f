using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friends: a second guest on the same server is found, asked (the request taken back), visited,
	/// and shows as a helper.
	/// </summary>
	[Collection("game")]
	public class FriendTests
	{
		private readonly GameFixture game;

		public FriendTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>
		/// A new guest made by a second device on the fixture's server.
		/// </summary>
		private void StartSecondGuest()
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Player.dll"));
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(game.DataPath, "second");
			start.Environment["http_proxy"] = game.Proxy;
			using (Process player = Process.Start(start))
			{
				player.StandardInput.Write("wait 15\ntap serverselectionitem(Clone)[1]/OnButtonServer\nwait 5\ntap UIBundleDownloadConfirm/OnButtonOK\nwait 15\ntap OnButtonGuest\nwait 20\nquit\n");
				player.StandardOutput.ReadToEnd();
				Assert.True(player.WaitForExit(120000));
			}
		}

		private static UIFriend Row(FriendInfo friend, EUIFriendManagementTab tab)
		{
			UIFriend row = Object.Instantiate(ResourceManager.Instance.Load<GameObject>("Base/UI/Depth2/UIFriendManagement/UIFriend")).GetComponent<UIFriend>();
			friend.tab = (int)tab;
			row.OnSetting(friend);
			return row;
		}

		[Fact]
		public void ASecondGuestIsFoundAskedTakenBackVisitedAndLeft()
		{
			StartSecondGuest();
			// The HUD's friend button opens the screen on the search tab.
			UIFriendManagement.Show((int)EUIFriendManagementTab.SEARCH_FRIEND);
			UIFriendManagement screen = UIManager.Instance.GetUI<UIFriendManagement>();
			Assert.True(EngineLoop.RunUntil(() => screen.reuseScroller.Count > 0, 300), "nobody found");
			FriendInfo friend = (FriendInfo)screen.reuseScroller[0];
			Assert.NotEqual(UserManager.USER.uNo, friend.uNo);

			screen.reuseScroller.FocusIndex(0);
			screen.reuseScroller.GetObject<UIFriend>(0).OnButtonRequest();
			EngineLoop.RunFrames(30);
			Assert.Contains("Social_11", game.Server.Answered);

			// The sent request is listed until it is taken back (the blank prefab has tab buttons 0-3).
			screen.OnButtonTab((int)EUIFriendManagementTab.REQUEST_FRIEND);
			Assert.True(EngineLoop.RunUntil(() => game.Server.Answered.Contains("Social_5"), 300), "no sent list");
			EngineLoop.RunFrames(5);
			Assert.Equal(friend.uNo, ((FriendInfo)screen.reuseScroller[0]).uNo);
			screen.reuseScroller.FocusIndex(0);
			screen.reuseScroller.GetObject<UIFriend>(0).OnButtonCancel();
			Assert.True(EngineLoop.RunUntil(() => game.Server.Answered.Contains("Social_13"), 300), "not taken back");
			EngineLoop.RunFrames(5);
			Assert.Equal(0, screen.reuseScroller.Count);

			Row(friend, EUIFriendManagementTab.FRIENDS).OnButtonVisit();
			Assert.True(EngineLoop.RunUntil(() => UserManager.IsVisitingFriendVillage && UserManager.OTHER_USER.uNo == friend.uNo, 600), "no visit");
			UserManager.Instance.OnButtonGoMyHome();
			Assert.True(EngineLoop.RunUntil(() => !UserManager.IsVisitingFriendVillage && UserManager.Instance.goUser.activeSelf, 600), "not home");

			UIManager.Instance.Show<UIFriendHelpedMe>().SetData(friend);
			EngineLoop.RunFrames(5);
			Assert.Contains("txtNick: \"" + friend.nick + "\"", Player.Device.ShowScreen());
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);
		}
	}
}
