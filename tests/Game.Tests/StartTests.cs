using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start, as the player runs it on the server stand-in: a new guest from 00.Splash to
	/// 03.Game, then a second start of the player on the same device.
	/// </summary>
	public class StartTests : EngineTest
	{
		private static readonly string Proxy = "http://127.0.0.1:" + FreePort();

		static StartTests()
		{
			// The engine's web requests reach the server's name through this setting, as the
			// player's do.
			Environment.SetEnvironmentVariable("http_proxy", Proxy);
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static void TapWhen(Func<bool> shown, string button)
		{
			Assert.True(EngineLoop.RunUntil(shown, 3000), "not shown before tapping " + button);
			Player.Device.Execute("tap " + button);
		}

		private static bool IsOpen<T>() where T : MonoBehaviour
		{
			T ui = UnityEngine.Object.FindObjectOfType<T>();
			return ui != null && ui.isActiveAndEnabled;
		}

		[Fact]
		public void ANewGuestReachesTheGameAndASecondStartLogsStraightIn()
		{
			using (GameServer.Host.Running server = GameServer.Host.Start(Proxy, Path.Combine(DataPath, "server")))
			{
				Player.Scenes.Register();
				SceneManager.LoadScene(0);

				TapWhen(IsOpen<UIServerSelection>, "serverselectionitem(Clone)[1]/OnButtonServer");
				TapWhen(IsOpen<UIBundleDownloadConfirm>, "UIBundleDownloadConfirm/OnButtonOK");
				TapWhen(IsOpen<UserLogin>, "OnButtonGuest");
				Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "03.Game" && TouchManager.IsGameStartState, 6000));

				Assert.NotEmpty(UserManager.USER.buildings);
				foreach (BuildingInfo building in UserManager.USER.buildings)
				{
					MapBuilding mapBuilding = BuildingController.Instance.GetMapBuilding(building.bIdx);
					Assert.True(mapBuilding != null && mapBuilding.isActiveAndEnabled, "building " + building.bIdx + " is not on the map");
				}
				Assert.Empty(EngineLoop.Exceptions);
				Assert.Contains("Account_1", server.Answered);
				Assert.Contains("Initialize_2", server.Answered);

				// The second start is a new player process on the same preferences.
				server.Answered.Clear();
				string output = RunPlayer("wait 40\nscreen\nquit\n");
				Assert.Contains("scene 03.Game", output);
				Assert.DoesNotContain("Exception", output);
				Assert.Contains("Account_2", server.Answered);
				Assert.DoesNotContain("Account_1", server.Answered);
				Assert.DoesNotContain("Initialize_2", server.Answered);
			}
		}

		private string RunPlayer(string commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
			start.Environment["http_proxy"] = Proxy;
			using (Process player = Process.Start(start))
			{
				player.StandardInput.Write(commands);
				string output = player.StandardOutput.ReadToEnd();
				Assert.True(player.WaitForExit(120000));
				return output;
			}
		}
	}
}
