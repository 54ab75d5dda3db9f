using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game as a new guest starts it on the server stand-in: from 00.Splash with empty
	/// preferences through the server list, the data download and the guest button, to 03.Game. The
	/// tests of the collection "game" share it.
	/// </summary>
	public class GameFixture : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		public readonly string Proxy = "http://127.0.0.1:" + FreePort();
		public readonly GameServer.Host.Running Server;

		public GameFixture()
		{
			// The engine's web requests reach the server's name through this setting, as the
			// player's do.
			Environment.SetEnvironmentVariable("http_proxy", Proxy);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
			EngineLoop.Reset();
			PlayerPrefs.Reload();
			Server = GameServer.Host.Start(Proxy, Path.Combine(DataPath, "server"));

			Player.Scenes.Register();
			SceneManager.LoadScene(0);
			TapWhen(IsOpen<UIServerSelection>, "serverselectionitem(Clone)[1]/OnButtonServer");
			TapWhen(IsOpen<UIBundleDownloadConfirm>, "UIBundleDownloadConfirm/OnButtonOK");
			TapWhen(IsOpen<UserLogin>, "OnButtonGuest");
			EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "03.Game" && TouchManager.IsGameStartState, 6000);
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Runs frames until the screen is shown, then taps the button as the player's tap does.
		/// </summary>
		public static void TapWhen(Func<bool> shown, string button)
		{
			Assert.True(EngineLoop.RunUntil(shown, 3000), "not shown before tapping " + button);
			Player.Device.Execute("tap " + button);
		}

		public static bool IsOpen<T>() where T : MonoBehaviour
		{
			T ui = UnityEngine.Object.FindObjectOfType<T>();
			return ui != null && ui.isActiveAndEnabled;
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Server.Dispose();
			Directory.Delete(DataPath, true);
		}
	}

	[CollectionDefinition("game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}
}
