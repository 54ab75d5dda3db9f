using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial: the fixture's new guest skipped the prologue and played every step to the
	/// end (GameFixture.PlayTutorial); a second new guest leaves the prologue with the back key,
	/// and its shop takes no tap before the tutorial's step asks for it.
	/// </summary>
	[Collection("game")]
	public class TutorialTests
	{
		private readonly GameFixture game;

		public TutorialTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void TheEndIsSavedAndASecondNewGuestLeavesThePrologueWithBack()
		{
			string[] users = Directory.GetFiles(Path.Combine(game.DataPath, "server", "users"), "*.json");
			Assert.True(EngineLoop.RunUntil(() => Regex.IsMatch(File.ReadAllText(users[0]), "\"complete\":\\s*\\[\\s*\"?10000"), 300), "the end isn't saved");
			Assert.False(TutorialManager.IsPlaying);

			string device = Path.Combine(game.DataPath, "second-guest");
			string output = game.RunPlayer(device, "wait 15\ntap serverselectionitem(Clone)[1]/OnButtonServer\nwait 5\ntap UIBundleDownloadConfirm/OnButtonOK\nwait 15\ntap OnButtonGuest\nwait 40\nscreen\nback\nwait 5\nscreen\ntap OnButtonShop\nwait 3\nscreen\nquit\n");

			int back = output.IndexOf("> back", StringComparison.Ordinal);
			Assert.Contains("[UIManager/Canvas_BACK/UIPrologue]", output.Substring(0, back));
			Assert.DoesNotContain("UIPrologue]", output.Substring(back));
			Assert.Contains("[UIManager/Canvas_MIDDLE/UIDialog]", output.Substring(back));
			Assert.DoesNotContain("UIConstruction]", output.Substring(output.IndexOf("> tap OnButtonShop", StringComparison.Ordinal)));
			// The prologue plays its music at half volume and leaves the player's own (the default 0.7).
			Assert.Matches("\"SOUND_BGM_VOLUME\":\\s*\\{\\s*\"float\":\\s*0\\.7", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
		}

	}
}
