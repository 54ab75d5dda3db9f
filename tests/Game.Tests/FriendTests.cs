using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friends: a second guest on the same server is found and asked from the HUD's friend button;
	/// on its own phone it accepts and asks for help, which the first fills in its village; the
	/// helped guest sees who helped. The test ends logged in on the first phone again.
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
			return Row(screen, 0);
		}

		/// <summary> The list's row, as the player's screen names it. </summary>
		private static string Row(UIFriendManagement screen, int index)
		{
			screen.reuseScroller.FocusIndex(index);
			UIFriend row = screen.reuseScroller.GetObject<UIFriend>(index);
			return row.name + "[" + row.transform.GetSiblingIndex() + "]";
		}

		/// <summary>
		/// The egg merchant's deal, from his mark, which is up once the village is drawn, or by a
		/// touch on the merchant (the bank's mark may stand in place of his).
		/// </summary>
		private static void OpenEggDeal()
		{
			if (EngineLoop.RunUntil(() => Player.Device.ShowScreen().Contains("MapUIEggMerchant"), 120))
			{
				GameFixture.Tap("MapUIEggMerchant/OnButtonUI", GameFixture.IsOpen<UIEggDeal>);
				return;
			}
			GameFixture.TouchUntil(NpcController.Instance.GetMapNpc(201), GameFixture.IsOpen<UIEggDeal>);
		}

		[Fact]
		public void ASecondGuestIsFoundAskedAcceptsAndIsHelpedInItsVillage()
		{
			// A new guest made by a second device on the fixture's server.
			string second = Path.Combine(game.DataPath, "second");
			game.RunPlayer(second, "wait 15\ntap serverselectionitem(Clone)[1]/OnButtonServer\nwait 5\ntap UIBundleDownloadConfirm/OnButtonOK\nwait 15\ntap OnButtonGuest\nwait 20\nquit\n");
			GameFixture.CloseScreens();
			GameFixture.Tap("OnButtonFriend", UIManager.Instance.IsOpenUI<UIFriendManagement>);
			UIFriendManagement screen = UIManager.Instance.GetUI<UIFriendManagement>();
			GameFixture.Tap("UIFriendManagement/OnButtonTab(1)", () => game.Server.Answered.Contains("Social_2") && screen.reuseScroller.Count > 0 && 0 != ((FriendInfo)screen.reuseScroller[0]).uNo);
			// The newest user found is the guest just made (other tests make guests too).
			int found = 0;
			for (int i = 1; i < screen.reuseScroller.Count; i++)
			{
				found = ((FriendInfo)screen.reuseScroller[i]).uNo > ((FriendInfo)screen.reuseScroller[found]).uNo ? i : found;
			}
			int friend = ((FriendInfo)screen.reuseScroller[found]).uNo;
			Assert.NotEqual(UserManager.USER.uNo, friend);
			GameFixture.Tap(Row(screen, found) + "/OnButtonRequest", () => game.Server.Answered.Contains("Social_11"));
			// The sent request's toast, as the player's screen shows it while it is up.
			Assert.True(EngineLoop.RunUntil(() => Player.Device.ShowScreen().Contains("text txtMessage: \"Friend request sent.\""), 60), Player.Device.ShowScreen());

			// The sent request is listed until it is taken back; then it is sent again.
			// (Until the answer is drawn, the list still holds the found users.)
			GameFixture.Tap("UIFriendManagement/OnButtonTab(4)", () => game.Server.Answered.Contains("Social_5") && screen.reuseScroller.Count > 0 && (int)EUIFriendManagementTab.REQUEST_FRIEND == ((FriendInfo)screen.reuseScroller[0]).tab);
			Assert.Equal(friend, ((FriendInfo)screen.reuseScroller[0]).uNo);
			GameFixture.Tap(FirstRow(screen) + "/OnButtonCancel", () => game.Server.Answered.Contains("Social_13") && 0 == screen.reuseScroller.Count);
			GameFixture.Tap("UIFriendManagement/OnButtonTab(1)", () => screen.reuseScroller.Count > found);
			int asked = game.Server.Answered.Count;
			GameFixture.Tap(Row(screen, found) + "/OnButtonRequest", () => game.Server.Answered.LastIndexOf("Social_11") >= asked);

			// On the second phone the new guest plays its tutorial, accepts the request and asks its
			// friends' help on the egg merchant's first need.
			string name = UserManager.USER.nick;
			int first = UserManager.USER.uNo;
			game.LogInOn(second);
			Assert.Equal(friend, UserManager.USER.uNo);
			GameFixture.Tap("OnButtonFriend", UIManager.Instance.IsOpenUI<UIFriendManagement>);
			screen = UIManager.Instance.GetUI<UIFriendManagement>();
			asked = game.Server.Answered.Count;
			GameFixture.Tap("UIFriendManagement/OnButtonTab(3)", () => game.Server.Answered.LastIndexOf("Social_4") >= asked && screen.reuseScroller.Count > 0 && first == ((FriendInfo)screen.reuseScroller[0]).uNo);
			GameFixture.Tap(FirstRow(screen) + "/OnButtonAccept", () => game.Server.Answered.LastIndexOf("Social_12") >= asked);
			GameFixture.CloseScreens();
			// The tutorial's trade sent the merchant to find his next egg: he flies back first.
			Assert.True(EngineLoop.RunUntil(() => null != NpcController.Instance.GetReadyEggMerchantInfo(), 600), "the merchant isn't back");
			OpenEggDeal();
			GameFixture.Tap("UIEggDeal/OnButtonSlot(0)", GameFixture.IsOpen<UIEggInsertItem>);
			GameFixture.Tap("UIEggInsertItem/ClickHelp", () => game.Server.Answered.LastIndexOf("Social_6") >= asked);

			// Back on the first phone, the friend's village is visited from the friend list and the
			// need filled there with the player's own items; then home.
			game.LogInOn(game.DataPath);
			Assert.Equal(first, UserManager.USER.uNo);
			GameFixture.Tap("OnButtonFriend", UIManager.Instance.IsOpenUI<UIFriendManagement>);
			screen = UIManager.Instance.GetUI<UIFriendManagement>();
			// The friend list opens first, under its invite row.
			Assert.True(EngineLoop.RunUntil(() => screen.reuseScroller.Count > 1 && friend == ((FriendInfo)screen.reuseScroller[1]).uNo, 300), "the friend isn't listed");
			// Each move ends when the village is drawn (the screen stays black and takes no touch
			// until then).
			GameFixture.Tap(Row(screen, 1) + "/OnButtonVisit", () => UserManager.IsVisitingFriendVillage && UserManager.OTHER_USER.uNo == friend && !GameManager.Instance.WatingForResponseData);
			asked = game.Server.Answered.Count;
			OpenEggDeal();
			GameFixture.Tap("UIEggDeal/OnButtonSlot(0)", GameFixture.IsOpen<UIEggInsertItem>);
			GameFixture.Tap("UIEggInsertItem/ClickInsert", () => game.Server.Answered.LastIndexOf("Social_7") >= asked);
			GameFixture.CloseScreens();
			GameFixture.Tap("OnButtonGoMyHome", () => !UserManager.IsVisitingFriendVillage && UserManager.Instance.goUser.activeSelf && !GameManager.Instance.WatingForResponseData);

			// The friend sees who helped on the filled slot; then the first phone again.
			game.LogInOn(second);
			OpenEggDeal();
			GameFixture.Tap("UIEggDeal/OnButtonSlot(0)", GameFixture.IsOpen<UIFriendHelpedMe>);
			Assert.Equal(first, NpcController.Instance.GetReadyEggMerchantInfo().need[0].friend.uNo);
			Assert.Contains("text txtNick: \"" + name + "\"", Player.Device.ShowScreen());
			game.LogInOn(game.DataPath);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
