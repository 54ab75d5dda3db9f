using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map objects the controllers made for the new island: its lock areas and its dragon.
	/// </summary>
	[Collection("game")]
	public class MapObjectTests
	{
		public MapObjectTests(GameFixture game)
		{
		}

		[Fact]
		public void LockAreasHoldTheirTilesSoNothingWalksOrBuildsThere()
		{
			// The layout's area at "20_40" covers 10 x 10 tiles from (20, 40).
			MapTile corner = MapManager.Instance.GetTile(20, 40);
			MapTile inside = MapManager.Instance.GetTile(29, 49);
			MapTile outside = MapManager.Instance.GetTile(30, 40);

			Assert.Equal(ETileState.LOCK, corner.EState);
			Assert.Equal(ETileState.LOCK, inside.EState);
			Assert.NotEqual(ETileState.LOCK, outside.EState);
			Assert.DoesNotContain(corner, MapManager.Instance.MovableTiles);
			Assert.DoesNotContain(inside, MapManager.Instance.ConstructableTiles);
		}

		[Fact]
		public void TheUsersDragonIsOnTheMapWithItsInfo()
		{
			DragonInfo dragonInfo = UserManager.USER.dragons.First();
			MapDragon mapDragon = DragonController.Instance.GetMapDragon(dragonInfo.dIdx);

			Assert.NotNull(mapDragon);
			Assert.True(mapDragon.isActiveAndEnabled);
			Assert.Equal(dragonInfo.dNo, mapDragon.DragonInfo.dNo);
			Assert.NotNull(mapDragon.StandardTile);
		}
	}
}
