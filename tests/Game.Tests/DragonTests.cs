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

		private static void Do(string command, int frames = 60)
		{
			Player.Device.Execute(command);
			EngineLoop.RunFrames(frames);
		}

		/// <summary>
		/// Taps OK on the attendance board while it is up, as a player closes it before playing.
		/// </summary>
		private static void CloseAttendance()
		{
			EngineLoop.RunUntil(() => !UIManager.Instance.IsBlockEvent, 600);
			if (GameFixture.IsOpen<UIAttendance>())
			{
				Do("tap UIAttendance/OnButtonOK");
			}
		}

		/// <summary>
		/// Taps the management list's row of the dragon dNo (rows of one name are told apart by
		/// their place, as the player's paths name them).
		/// </summary>
		private static void TapDragonRow(int dNo)
		{
			UIDragon row = Object.FindObjectsOfType<UIDragon>().First(item => item.isActiveAndEnabled && item.UIDragonInfo.info.dNo == dNo);
			int place = 0;
			for (int i = 0; i < row.transform.GetSiblingIndex(); i++)
			{
				if (row.transform.parent.GetChild(i).name == row.name) place++;
			}
			Do("tap " + row.name + "[" + place + "]/OnButtonClick");
		}

		[Fact]
		public void EggsHatchANewDragonAndSpiritsThatTheManagementScreenFeedsToAnOwnedDragon()
		{
			CloseAttendance();
			MapDragonSummon hatchery = BuildingController.Instance.mapDragonSummon;
			int spirit = UserManager.USER.spirit[0];
			Do("touch " + hatchery.X + " " + hatchery.Y);
			Assert.True(GameFixture.IsOpen<UIDragonSummon>());

			// Egg 401 holds a dragon the user hasn't had, egg 402 the user's own dragon 1 (light).
			foreach (long egg in new long[] { 401, 402 })
			{
				int row = UserManager.USER.eggs.FindAll(e => e.et == -1).FindIndex(e => e.idx == egg);
				Do("tap uidragonegg(Clone)[" + row + "]/OnButtonClick");
				Do("tap UIDragonSummon/OnButtonHatchStart");
				Do("tap UIDragonSummon/OnButtonOpen", 300);
				Assert.True(GameFixture.IsOpen<UIHatchResult>());
				Do("tap UIHatchResult/OnButtonOK");
			}
			DragonInfo hatched = DragonController.Instance.GetDragonInfo(401L);
			Assert.Equal(2, hatched.dNo);
			Assert.Contains(hatched, UserManager.USER.dragons);
			Assert.NotNull(DragonController.Instance.GetMapDragon(401L));
			Assert.Equal(spirit + 5, UserManager.USER.spirit[0]);
			Do("tap UIDragonSummon/OnButtonClose");

			// The owned dragon takes a light spirit; the new dark one has none to take.
			Do("tap OnButtonDragonManagement");
			Assert.True(GameFixture.IsOpen<UIDragonManagement>());
			DragonInfo first = DragonController.Instance.GetDragonInfo(1L);
			int soul = first.soul;
			TapDragonRow(1);
			Do("tap UIDragonManagement/OnButtonSpirit", 120);
			Assert.Equal(soul + 1, first.soul);
			Assert.Equal(spirit + 4, UserManager.USER.spirit[0]);
			TapDragonRow(2);
			Do("tap UIDragonManagement/OnButtonSpirit");
			Assert.Equal(0, hatched.soul);
			Assert.Equal(0, UserManager.USER.spirit[1]);
			Do("tap UIDragonManagement/OnButtonClose");
		}
	}
}
