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
				UIDragonEgg row = Object.FindObjectsOfType<UIDragonEgg>().First(item => item.isActiveAndEnabled && null != item.EggInfo && item.EggInfo.idx == egg);
				GameFixture.Tap(row.name + "[" + row.transform.GetSiblingIndex() + "]/OnButtonClick");
				EngineLoop.RunFrames(30);
				// A placed egg waits at 0 for its hatch to start; the open button shows once it hatched.
				if (UserManager.USER.eggs.Find(e => e.idx == egg).et == 0)
				{
					GameFixture.Tap("UIDragonSummon/OnButtonHatchStart");
				}
				Assert.True(EngineLoop.RunUntil(() => UserManager.USER.eggs.Find(e => e.idx == egg).et > 0, 600), "egg " + egg + " isn't hatching");
				GameFixture.Tap("UIDragonSummon/OnButtonOpen");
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

		/// <summary> Taps the shown list row of type T that fits, by its handler. </summary>
		private static void TapRow<T>(System.Func<T, bool> fits, string handler) where T : MonoBehaviour
		{
			T row = Object.FindObjectsOfType<T>().First(item => item.isActiveAndEnabled && fits(item));
			GameFixture.Tap(row.name + "[" + row.transform.GetSiblingIndex() + "]/" + handler);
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
