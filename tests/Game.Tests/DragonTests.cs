using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The dragons job as a new user plays it: eggs hatched in the hatchery and the dragon
	/// management screen from the HUD.
	/// </summary>
	[Collection("game")]
	public class DragonTests
	{
		private readonly GameFixture game;

		public DragonTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>
		/// Taps the button once the screen takes touches, and again while it isn't shown yet (a
		/// result's button comes after its animation), until what it does is done.
		/// </summary>
		private static void TapAgainUntil(string button, System.Func<bool> then)
		{
			for (int i = 0; i < 10 && !then(); i++)
			{
				GameFixture.Tap(button);
				EngineLoop.RunUntil(then, 60);
			}
			Assert.True(then(), "nothing came of tapping " + button);
		}

		/// <summary> Taps the management list's row of the dragon dNo. </summary>
		private static DragonInfo TapDragonRow(int dNo)
		{
			UIDragon row = Object.FindObjectsOfType<UIDragon>().First(item => item.isActiveAndEnabled && item.UIDragonInfo.info.dNo == dNo);
			GameFixture.Tap(row.name + "[" + row.transform.GetSiblingIndex() + "]/OnButtonClick");
			return row.UIDragonInfo.info;
		}

		[Fact]
		public void EggsHatchANewDragonAndSpiritsThatTheManagementScreenFeedsToAnOwnedDragon()
		{
			GameFixture.CloseScreens();
			int spirit = UserManager.USER.spirit[0];
			GameFixture.TouchUntil(BuildingController.Instance.mapDragonSummon, UIManager.Instance.IsOpenUI<UIDragonSummon>);

			// Egg 401 holds a dragon the user hasn't had, egg 402 the user's own dragon 1 (light).
			foreach (long egg in new long[] { 401, 402 })
			{
				GameFixture.TapEgg(egg);
				// The tapped egg is put in (et 0), then its hatching is started.
				System.Func<int> end = () => UserManager.USER.eggs.Find(e => e.idx == egg).et;
				if (end() <= 0)
				{
					GameFixture.Tap("UIDragonSummon/OnButtonHatchStart");
				}
				Assert.True(EngineLoop.RunUntil(() => end() > WebManager.ServerTime, 600), "egg " + egg + " isn't hatching");
				// The first is finished with cash; the second hatches when its time (the server's clock) is up.
				int cash = UserManager.USER.cash;
				if (401 == egg)
				{
					// The tap takes the price that the countdown shows: once it shows this egg's.
					UIDragonSummon summon = Object.FindObjectOfType<UIDragonSummon>();
					Assert.True(EngineLoop.RunUntil(() => "1" == summon.txtCashPrice.text, 600), "no price for egg " + egg);
					GameFixture.Tap("UIDragonSummon/OnButtonCashOpen");
					Assert.Equal(cash - 1, UserManager.USER.cash);
				}
				else
				{
					Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(20); return end() <= WebManager.ServerTime; }, 1000), "egg " + egg + " doesn't hatch");
					GameFixture.Tap("UIDragonSummon/OnButtonOpen");
				}
				Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIHatchResult>, 600), "no result for egg " + egg);
				TapAgainUntil("UIHatchResult/OnButtonOK", () => !GameFixture.IsOpen<UIHatchResult>());
			}
			DragonInfo hatched = DragonController.Instance.GetDragonInfo(401L);
			Assert.Equal(2, hatched.dNo);
			Assert.Contains(hatched, UserManager.USER.dragons);
			Assert.NotNull(DragonController.Instance.GetMapDragon(401L));
			Assert.Equal(spirit + 5, UserManager.USER.spirit[0]);
			GameFixture.CloseScreens();

			// The owned dragon takes a light spirit; the new dark one has none to take.
			TapAgainUntil("OnButtonDragonManagement", GameFixture.IsOpen<UIDragonManagement>);
			DragonInfo first = TapDragonRow(1);
			int soul = first.soul;
			TapAgainUntil("UIDragonManagement/OnButtonSpirit", () => soul + 1 == first.soul);
			Assert.Equal(spirit + 4, UserManager.USER.spirit[0]);
			TapDragonRow(2);
			GameFixture.Tap("UIDragonManagement/OnButtonSpirit");
			EngineLoop.RunFrames(60);
			Assert.Equal(0, hatched.soul);
			Assert.Equal(0, UserManager.USER.spirit[1]);
			GameFixture.CloseScreens();
		}

		[Fact]
		public void ADragonOnAnActionShowsItsIconAndIsFinishedWithCashForItsReward()
		{
			GameFixture.CloseScreens();
			// The new user's dragon 301 is on action 1 for an hour.
			MapDragon dragon = DragonController.Instance.GetMapDragon(301L);
			Assert.True(EngineLoop.RunUntil(() => null != dragon.GetMapUI<MapUIDragonActionIcon>() && dragon.GetMapUI<MapUIDragonActionIcon>().isActiveAndEnabled, 300), "no action icon");
			int coins = UserManager.USER.coin, cash = UserManager.USER.cash;
			GameFixture.Tap("MapUIDragonActionIcon/OnButtonUI", GameFixture.IsOpen<MapUIImmediatelyComplete>);
			int price = int.Parse(Object.FindObjectOfType<MapUIImmediatelyComplete>().txtPrice.text);
			GameFixture.Tap("MapUIImmediatelyComplete/OnButtonUI", () => game.Server.Answered.Contains("Dragon_4"));
			Assert.Equal(cash - price, UserManager.USER.cash);
			Assert.Equal(coins + 20, UserManager.USER.coin);
			Assert.Equal(0, dragon.DragonInfo.aNo);
		}

		/// <summary> Taps the shown list row of type T that fits, by its handler. </summary>
		private static void TapRow<T>(System.Func<T, bool> fits, string handler) where T : MonoBehaviour
		{
			GameFixture.Tap(GameFixture.RowPath(fits) + "/" + handler);
		}

		[Fact]
		public void TheManagementScreenChangesASkinAndADecorationAndTakesAnEpisodeRewardButNotARefusedOne()
		{
			GameFixture.CloseScreens();
			TapAgainUntil("OnButtonDragonManagement", GameFixture.IsOpen<UIDragonManagement>);
			Assert.Equal(2, Object.FindObjectsOfType<UIDragon>().Count(item => item.isActiveAndEnabled));
			DragonInfo first = TapDragonRow(1);

			// Skin 101 (owned by the new user) and decoration 1, each put on with the change button.
			GameFixture.Tap("UIDragonManagement/OnButtonTab(1)");
			TapRow<UIDragonSkin>(item => item.cfgDragonSkin.no == 101, "OnButtonDragonSkin");
			GameFixture.Tap("UIDragonManagement/OnButtonChange", () => game.Server.Answered.Contains("Dragon_9"));
			Assert.Equal(101, first.skinNo);
			GameFixture.Tap("UIDragonManagement/OnButtonTab(2)");
			TapRow<UIDragonDecoSkin>(item => item.cfgDeco.no == 1, "OnButtonDecoSkin");
			GameFixture.Tap("UIDragonManagement/OnButtonChange", () => game.Server.Answered.Contains("Dragon_10"));
			Assert.Equal(1, first.decoNo);

			// Episode 2 needs episode 1 read first: its row offers the conditions, not the play button.
			// The list is sorted again (the new skin's rarity first) with the selection's place kept:
			// the left arrow goes back to the dragon.
			GameFixture.Tap("UIDragonManagement/OnButtonTab(0)");
			GameFixture.Tap("UIDragonManagement/OnButtonLeft");
			GameFixture.Tap("UIDragonManagement/OnButtonEpisode", () => Object.FindObjectsOfType<UIDragonEpisode>().Count(item => item.isActiveAndEnabled) == 2);
			UIDragonEpisode refused = Object.FindObjectsOfType<UIDragonEpisode>().First(item => item.isActiveAndEnabled && item.txtTitle.text == Localize.GetValue("EPISODE_TITLE_2"));
			Assert.False(refused.btnPlay.gameObject.activeSelf);
			MapTile centre = SingletoneObject<MapManager>.Instance.CenterTile;
			Player.Device.Execute("drag " + refused.name + "[" + refused.transform.GetSiblingIndex() + "]/OnButtonDownCondition " + centre.X + "," + centre.Y);
			Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.isActiveAndEnabled && text.text.StartsWith("Read "));

			// Episode 1 is read to its end, then its reward is paid.
			int cash = UserManager.USER.cash;
			TapRow<UIDragonEpisode>(item => item.btnPlay.gameObject.activeSelf, "OnButtonPlayEpisode");
			Assert.True(EngineLoop.RunUntil(GameFixture.IsOpen<UIDialog>, 300), "episode 1 isn't told");
			for (int i = 0; i < 5 && GameFixture.IsOpen<UIDialog>(); i++)
			{
				GameFixture.Tap("UIDialog/OnButtonNext");
				EngineLoop.RunFrames(30);
			}
			Assert.True(EngineLoop.RunUntil(() => game.Server.Answered.Contains("Dragon_11"), 600), "no episode reward sent");
			Assert.Equal(cash + 5, UserManager.USER.cash);
			Assert.True(DragonController.Instance.IsEpisodeRewarded(1));
			GameFixture.CloseScreens();
		}
	}
}
