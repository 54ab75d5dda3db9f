using System;
using System.Diagnostics;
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
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + " -MapEditor");
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			using (Process player = Process.Start(start))
			{
				player.StandardInput.Write("wait 2\nscreen\ntouch 5 5\nwait 1\nquit\n");
				string output = player.StandardOutput.ReadToEnd();
				Assert.True(player.WaitForExit(60000));
				Console.WriteLine(output);
				Assert.Contains("scene -MapEditor", output);
				Assert.Contains("touched tile 5 5", output);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
