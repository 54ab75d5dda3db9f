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
		public DragonTests(GameFixture game)
		{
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
				if (UserManager.USER.eggs.Find(e => e.idx == egg).et == -1)
				{
					GameFixture.Tap("UIDragonSummon/OnButtonHatchStart");
				}
				Assert.True(EngineLoop.RunUntil(() => UserManager.USER.eggs.Find(e => e.idx == egg).et != -1, 600), "egg " + egg + " isn't hatching");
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
	}
}
