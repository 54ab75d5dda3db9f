using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map: a touch on a building opens its screen, a drag pans the camera and a pinch zooms it;
	/// a touch on a monster throws nothing.
	/// </summary>
	[Collection("game")]
	public class MapTests
	{
		public MapTests(GameFixture game)
		{
		}

		[Fact]
		public void TouchesOpenBuildingsScreensADragPansAndAPinchZooms()
		{
			GameFixture.CloseScreens();
			BuildingController buildings = SingletoneObject<BuildingController>.Instance;
			GameFixture.TouchUntil(buildings.GetMapBuilding(1005), GameFixture.IsOpen<UIStorage>);
			GameFixture.TouchUntil(buildings.GetMapBuilding<MapField>(3001), GameFixture.IsOpen<UIField>);

			GameFixture.CloseScreens();
			MapManager map = SingletoneObject<MapManager>.Instance;
			Vector3 position = map.baseCamera.transform.position;
			MapTile c = map.CenterTile;
			Player.Device.Execute(string.Format("drag {0},{1} {2},{3}", c.X, c.Y, c.X + 1, c.Y + 1));
			Assert.NotEqual(position, map.baseCamera.transform.position);

			float size = map.baseCamera.orthographicSize;
			Player.Device.Execute("pinch 200");
			EngineLoop.RunUntil(() => map.baseCamera.orthographicSize != size, 60);
			Assert.NotEqual(size, map.baseCamera.orthographicSize);

			// Touches on a walking monster pick the monster, which the code leaves quiet.
			MapMonster monster = Object.FindObjectOfType<MapMonster>();
			for (int i = 0; i < 5; i++)
			{
				MapTile tile = map.GetTilePos(monster.transform.position);
				GameFixture.Pan(tile.X, tile.Y);
				tile = map.GetTilePos(monster.transform.position);
				Player.Device.Execute("touch " + tile.X + " " + tile.Y);
				EngineLoop.RunFrames(30);
			}
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
