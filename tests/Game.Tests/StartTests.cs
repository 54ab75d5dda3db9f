using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start: a new guest reaches 03.Game with the island drawn and its goods on the HUD, and a
	/// second start of the player on the same device logs straight in, with no attendance that day.
	/// </summary>
	[Collection("game")]
	public class StartTests
	{
		private readonly GameFixture game;

		public StartTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void ANewGuestReachesTheGameWithTheIslandDrawn()
		{
			Assert.Equal("03.Game", SceneManager.GetActiveScene().name);
			Assert.True(TouchManager.IsGameStartState);
			Assert.NotEmpty(UserManager.USER.buildings);
			foreach (BuildingInfo building in UserManager.USER.buildings)
			{
				MapBuilding mapBuilding = BuildingController.Instance.GetMapBuilding(building.bIdx);
				Assert.True(mapBuilding != null && mapBuilding.isActiveAndEnabled, "building " + building.bIdx + " is not on the map");
			}
			// The HUD shows the guest's goods once their effects land (its first run loaded the
			// tables after its scene).
			UserManager hud = UserManager.Instance;
			Assert.True(EngineLoop.RunUntil(() => hud.txtCoin.text == CommonHelper.GetThousandCommaText(UserManager.USER.coin) && hud.txtCash.text == CommonHelper.GetThousandCommaText(UserManager.USER.cash), 300), "the HUD shows " + hud.txtCoin.text + " coins, " + hud.txtCash.text + " cash");
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void ASecondStartLogsInWithTheStoredUserAndDownloadsNoTable()
		{
			game.Server.Answered.Clear();

			string output = game.RunPlayer(game.DataPath, "wait 40\nscreen\nquit\n");

			Assert.Contains("scene 03.Game", output);
			// The day's attendance, taken in the first run, doesn't come back the same day.
			Assert.DoesNotContain("UIAttendance", output);
			Assert.DoesNotContain("Exception", output);
			Assert.Contains("Account_2", game.Server.Answered);
			Assert.DoesNotContain("Account_1", game.Server.Answered);
			Assert.DoesNotContain("Initialize_2", game.Server.Answered);
		}
	}
}
