using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The map editor scene, started from the player as the editor starts a scene.
	/// </summary>
	public class MapEditorTests
	{
		[Fact]
		public void TheMapEditorDrawsTheMapAndTakesATouch()
		{
			string device = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			string output = GameFixture.RunPlayer(device, "wait 2\nscreen\ntouch 5 5\nwait 1\nquit\n", null, "-MapEditor");
			Console.WriteLine(output);
			Assert.Contains("scene -MapEditor", output);
			Assert.Contains("touched tile 5 5", output);
			Assert.DoesNotContain("Exception", output);
		}
	}
}
