using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mailbox: gifts taken, a letter read, an expired mail refused; taken mail doesn't come back.
	/// </summary>
	[Collection("game")]
	public class MailTests
	{
		private readonly GameFixture game;

		public MailTests(GameFixture game)
		{
			this.game = game;
		}

		private static UIPostCell Cell(string title)
		{
			return Object.FindObjectsOfType<UIPostCell>().FirstOrDefault(cell => cell.isActiveAndEnabled && cell.txtPostTitle.text == title);
		}

		[Fact]
		public void GiftsAreTakenALetterReadAndAnExpiredMailRefused()
		{
			GameFixture.Tap("OnButtonPost");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIPost>, 300), "no mailbox");
			Assert.True(EngineLoop.RunUntil(() => Cell("Welcome gift") != null, 300), "no mail rows");

			int coin = UserManager.USER.coin;
			int cash = UserManager.USER.cash;
			Cell("Welcome gift").OnButtonGet();
			Cell("Cash gift").OnButtonGet();
			EngineLoop.RunFrames(60);
			Assert.Equal(coin + 100, UserManager.USER.coin);
			Assert.Equal(cash + 5, UserManager.USER.cash);
			Assert.Contains("Post_2", game.Server.Answered);

			// Special coins go to their own balance, not to the coins.
			coin = UserManager.USER.coin;
			int sCoin = UserManager.USER.sCoin;
			Cell("Special coin gift").OnButtonGet();
			EngineLoop.RunFrames(60);
			Assert.Equal(sCoin + 3, UserManager.USER.sCoin);
			Assert.Equal(coin, UserManager.USER.coin);

			Cell("Hello").OnButtonGet();
			EngineLoop.RunFrames(5);
			Assert.Equal("Welcome to the village!", UIManager.Instance.GetUI<UIPostMsgPopup>().txtMsg.text);
			GameFixture.Tap("UIPostMsgPopup/OnButtonDelete");
			EngineLoop.RunFrames(30);

			coin = UserManager.USER.coin;
			Cell("Old gift").OnButtonGet();
			EngineLoop.RunFrames(5);
			Assert.True(GameFixture.IsOpen<UIAlert>());
			Assert.Equal(coin, UserManager.USER.coin);
			GameFixture.Tap("UIAlert/OnButtonOK");
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);

			// Opened again, the mailbox holds no mail taken or deleted.
			GameFixture.Tap("OnButtonPost");
			Assert.True(EngineLoop.RunUntil(() => Cell("Old gift") != null || Cell("Welcome gift") != null, 300), "no mail rows again");
			Assert.Null(Cell("Welcome gift"));
			Assert.Null(Cell("Hello"));
			UIManager.Instance.HideAll();
			EngineLoop.RunFrames(30);
		}
	}
}
