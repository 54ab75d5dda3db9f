using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map: a touch on a building opens its screen, a drag pans the camera and a pinch zooms it.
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
			TouchUntil(buildings.GetMapBuilding(1005), GameFixture.IsOpen<UIStorage>);
			TouchUntil(buildings.GetMapBuilding<MapField>(3001), GameFixture.IsOpen<UIField>);

			MapManager map = SingletoneObject<MapManager>.Instance;
			Vector3 position = map.baseCamera.transform.position;
			Player.Device.Execute("drag 44,46 43,45 42,44");
			Assert.NotEqual(position, map.baseCamera.transform.position);

			float size = map.baseCamera.orthographicSize;
			Player.Device.Execute("pinch 200");
			EngineLoop.RunUntil(() => map.baseCamera.orthographicSize != size, 60);
			Assert.NotEqual(size, map.baseCamera.orthographicSize);
			Assert.Empty(EngineLoop.Exceptions);
		}

		/// <summary>
		/// Touches the building's tiles, each dragged into view (after the back key closes a dimmed
		/// screen), until its screen shows.
		/// </summary>
		private static void TouchUntil(MapObject building, System.Func<bool> shown)
		{
			for (int i = 0; i < building.Tiles.Count + 2 && !shown(); i++)
			{
				// A walker in front takes the touch on a tile: the next try touches the next tile.
				MapTile tile = building.Tiles[i % building.Tiles.Count];
				GameFixture.WaitForTouch();
				GameFixture.Pan(tile.X, tile.Y);
				string touch = GameFixture.Touch(building);
				Player.Device.Execute(touch.StartsWith("touch") ? "touch " + tile.X + " " + tile.Y : touch);
				EngineLoop.RunUntil(shown, 60);
			}
			Assert.True(shown(), "no screen for " + building.name);
		}
	}
}
