using System;
using System.Collections.Generic;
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
			PlayNewGuest();
			// Then the day's attendance, which stands over the HUD until it is taken.
			CashBeforeAttendance = UserManager.USER.cash;
			TakeAttendance();
			Assert.True(EngineLoop.RunUntil(() => Server.Answered.Contains("Daily_2"), 600), "the attendance isn't sent");
			CashAfterAttendance = UserManager.USER.cash;
		}

		/// <summary>
		/// A new guest's start: the prologue skipped and the tutorial played to its end.
		/// </summary>
		private void PlayNewGuest()
		{
			int sent = Server.Answered.Count;
			TapWhen(IsOpen<UIPrologue>, "UIPrologue/OnButtonSkip");
			PlayTutorial();
			// The game sends its requests while frames run: its last ones (the end saved) first.
			Assert.True(EngineLoop.RunUntil(() => Server.Answered.LastIndexOf("Tutorial_2") >= sent, 600), "the tutorial's end isn't sent");
		}

		/// <summary>
		/// Logs out from the options and back in as the guest of another device folder, as the
		/// player does on a second phone (the engine runs one game a process): the guest is taken
		/// again when the server knows it; a new one plays its prologue and tutorial first.
		/// </summary>
		public void LogInOn(string device)
		{
			CloseScreens();
			Tap("OnButtonSetting", IsOpen<UIOption>);
			Tap("UIOption/OnButtonLogout", IsOpen<UIAlert>);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", device);
			PlayerPrefs.Reload();
			Tap("UIAlert/OnButtonOK");
			TapWhen(IsOpen<UserLogin>, "OnButtonGuest");
			TapWhen(IsOpen<ConnectUserPopup>, "ConnectUserPopup/OnButtonOK");
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "03.Game" && 0 != UserManager.USER.uNo && null != UserManager.USER.tutorial, 3000), "no village after the login:\n" + Player.Device.ShowScreen());
			if (0 == UserManager.USER.tutorial.complete.Count)
			{
				PlayNewGuest();
			}
			Assert.True(EngineLoop.RunUntil(() => TouchManager.IsGameStartState && UserManager.Instance.goUser.activeSelf && !GameManager.Instance.WatingForResponseData, 3000), "no HUD after the login");
			// A new guest's first day: its attendance is taken (a guest that took it today has none).
			if (UserManager.USER.IsDailyReward)
			{
				TakeAttendance();
			}
			WaitForTouch();
		}

		/// <summary>
		/// Takes the day's attendance. After the tutorial it pops up once a screen closes: when it
		/// isn't up, the player opens the options and closes them.
		/// </summary>
		private static void TakeAttendance()
		{
			WaitForTouch();
			if (!IsOpen<UIAttendance>())
			{
				Tap("OnButtonSetting", IsOpen<UIOption>);
				WaitForTouch();
				Player.Device.Execute("back");
			}
			TapWhen(IsOpen<UIAttendance>, "UIAttendance/OnButtonOK");
		}

		public readonly int CashBeforeAttendance;
		public readonly int CashAfterAttendance;

		/// <summary>
		/// The player's part of each tutorial step that a tap on the speech box doesn't move on, by
		/// step number: the next command, from what the screen shows now (null: wait).
		/// </summary>
		private static readonly Dictionary<int, Func<string>> TutorialActions = new Dictionary<int, Func<string>>
		{
			{ 13, () => Touch(SingletoneObject<NpcController>.Instance.GetMapNpc(201)) },
			{ 14, () => "tap MapUIEggMerchant/OnButtonUI" },
			{ 18, () => IsOpen<UIGetEggPopup>() ? "tap UIGetEggPopup/OnButtonOK" : "tap UIEggDeal/OnButtonTrade" },
			// The egg traded for (the user's others stay for the dragon test).
			{ 19, () => { TradedEgg = UnityEngine.Object.FindObjectOfType<UIGetEggPopup>().EggInfo.idx; return "tap UIDialog/OnButtonNext"; } },
			{ 20, () => null },
			{ 21, () => null },
			{ 23, () => Touch(SingletoneObject<BuildingController>.Instance.mapDragonSummon) },
			{ 24, () => TapRow<UIDragonEgg>(egg => null != egg.EggInfo && egg.EggInfo.idx == TradedEgg, "OnButtonClick") },
			{ 28, () => "tap UIDragonSummon/OnButtonHatchStart" },
			{ 31, OpenEgg },
			{ 42, () => Touch(Field(3001)) },
			{ 44, Harvest }, { 45, Harvest }, { 46, Harvest }, { 47, Harvest }, { 48, Harvest }, { 49, Harvest },
			{ 53, () => Touch(Field(3001)) },
			{ 55, Plant }, { 56, Plant }, { 57, Plant }, { 58, Plant }, { 59, Plant }, { 60, Plant },
			{ 64, () => "tap OnButtonShop" },
			{ 66, () => "tap UIConstruction/OnButtonFactory" },
			{ 68, () => TapRow<UIConstructionItem>(row => row.GetComponentsInChildren<UnityEngine.UI.Text>().Any(text => text.text == "Capsule House"), "OnButton") },
			// The house placed where the tutorial put it, then the box.
			{ 69, () => IsOpen<UIEditBuilding>() ? "tap UIEditBuilding/OnButtonOK" : "tap UIDialog/OnButtonNext" },
			{ 72, () => Touch(House) },
			{ 75, () => "tap MapUIProgressInfo/OnButtonUI" },
			{ 77, () => IsOpen<UIUpgrade>() ? "tap UIUpgrade/OnButtonOK" : Touch(House) },
		};

		private static long TradedEgg;

		private static MapBuilding House
		{
			get { return SingletoneObject<BuildingController>.Instance.GetMapBuilding((int)EMapBuildingType.CapsuleHouse); }
		}

		private static MapField Field(int no)
		{
			return SingletoneObject<BuildingController>.Instance.GetMapBuilding<MapField>(no);
		}

		/// <summary> The tap on the shown row of type T that fits (its path alone for a null handler). </summary>
		private static string TapRow<T>(Func<T, bool> fits, string handler) where T : MonoBehaviour
		{
			string path = RowPath(fits);
			return null == handler ? path : "tap " + path + "/" + handler;
		}

		/// <summary> The path of the shown list row of type T that fits. </summary>
		public static string RowPath<T>(Func<T, bool> fits) where T : MonoBehaviour
		{
			T row = UnityEngine.Object.FindObjectsOfType<T>().First(item => item.isActiveAndEnabled && fits(item));
			return row.name + "[" + row.transform.GetSiblingIndex() + "]";
		}

		/// <summary> The sickle dragged over the ripe fields, a crop over the empty ones. </summary>
		private static string Harvest()
		{
			return DragOverFields("UIField/OnButtonDownHarvest", field => field.GrowComplete);
		}

		private static string Plant()
		{
			return DragOverFields(TapRow<UIItem>(item => item.ItemNo == 101, null), field => field.EmptyField);
		}

		/// <summary>
		/// A drag from the element through the tiles of the island's six fields that fit (a
		/// neighbour in front takes the touch on some tiles).
		/// </summary>
		private static string DragOverFields(string from, Func<MapField, bool> fits)
		{
			IEnumerable<MapField> fields = Enumerable.Range(3001, 6).Select(Field).Where(fits);
			return "drag " + from.Replace("tap ", string.Empty) + " " + string.Join(" ", fields.SelectMany(field => field.Tiles).Select(tile => tile.X + "," + tile.Y));
		}

		/// <summary>
		/// The hatched egg opened: for free once its time has run, else for cash when the user has
		/// it, else the player waits.
		/// </summary>
		private static string OpenEgg()
		{
			int left = UserManager.USER.AttachEgg.et - WebManager.ServerTime;
			if (left <= 0)
			{
				return "tap UIDragonSummon/OnButtonOpen";
			}
			return UserManager.USER.cash >= GameHelper.CashPerSecond(left) ? "tap UIDragonSummon/OnButtonCashOpen" : null;
		}

		/// <summary>
		/// Plays the new user's tutorial to its end as the player does: taps the box on a talk
		/// step, does the step's action on the others, and waits for the game to move on.
		/// </summary>
		private static void PlayTutorial()
		{
			Func<bool> done = () => TouchManager.IsGameStartState && !TutorialManager.IsPlaying && SingletoneObject<TutorialManager>.Instance.IsCompletedTutorial(10000);
			Assert.True(EngineLoop.RunUntil(() => done() || TutorialManager.IsPlaying, 6000), "no tutorial started");
			int last = -1, tries = 0;
			while (!done())
			{
				int seq = TutorialManager.TutorialSequence;
				UIDialog dialog = UnityEngine.Object.FindObjectOfType<UIDialog>();
				Func<string> action;
				string command = null;
				if (TutorialActions.TryGetValue(seq, out action) && null != (command = action()))
				{
					Player.Device.Execute(command);
				}
				else if (null == action && null != dialog && dialog.IsTapToNext)
				{
					Player.Device.Execute(command = "tap UIDialog/OnButtonNext");
				}
				tries = seq == last ? tries + 1 : 0;
				last = seq;
				Assert.True(tries < 40, "the tutorial stays at step " + seq + ":\n" + Player.Device.ShowScreen() + string.Join("\n", EngineLoop.Exceptions));
				EngineLoop.RunUntil(() => { if (null == command) System.Threading.Thread.Sleep(10); return done() || TutorialManager.TutorialSequence != seq || (null != action && action() != command); }, 300);
			}
		}

		/// <summary>
		/// The player's touch on the map object's tile.
		/// </summary>
		public static string Touch(MapObject mapObject)
		{
			// A dimmed screen on top keeps the map from touches: the back key closes it first.
			UIBehaviour top = SingletoneObject<UIManager>.Instance.OpenCurrUI;
			if (null != top && top.Attribute.UseDim)
			{
				return "back";
			}
			return "touch " + mapObject.StandardTile.X + " " + mapObject.StandardTile.Y;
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
		/// Runs frames until the screen is shown and takes touches, then taps the button as the
		/// player's tap does.
		/// </summary>
		public static void TapWhen(Func<bool> shown, string button)
		{
			Assert.True(EngineLoop.RunUntil(() => shown() && !SingletoneObject<UIManager>.Instance.IsBlockEvent, 3000), "not shown before tapping " + button + ":\n" + Player.Device.ShowScreen());
			WaitForTouch();
			Player.Device.Execute("tap " + button);
		}

		public static bool IsOpen<T>() where T : MonoBehaviour
		{
			T ui = UnityEngine.Object.FindObjectOfType<T>();
			return ui != null && ui.isActiveAndEnabled;
		}

		/// <summary>
		/// Taps the button once the screens take touches again (after a screen's opening).
		/// </summary>
		public static void Tap(string button)
		{
			TapWhen(() => true, button);
		}

		/// <summary>
		/// Taps the button once a screen that closed has faded out (two of a kind show for a
		/// moment) and the screens take touches, then waits for what it does.
		/// </summary>
		public static void Tap(string button, Func<bool> then)
		{
			EngineLoop.RunFrames(20);
			Tap(button);
			Assert.True(EngineLoop.RunUntil(then, 600), "nothing came of tapping " + button + ":\n" + Player.Device.ShowScreen());
		}

		/// <summary>
		/// Closes the open screens with the back key, as the player does before going on (the
		/// day's attendance, which pops up once a screen closes after the tutorial, is taken).
		/// </summary>
		public static void CloseScreens()
		{
			UIManager ui = SingletoneObject<UIManager>.Instance;
			for (int i = 0; i < 5 && null != ui.OpenCurrUI; i++)
			{
				UIBehaviour top = ui.OpenCurrUI;
				WaitForTouch();
				// The attendance is taken, else it comes back.
				Player.Device.Execute(top is UIAttendance ? "tap UIAttendance/OnButtonOK" : "back");
				EngineLoop.RunUntil(() => ui.OpenCurrUI != top && !top.isActiveAndEnabled, 120);
			}
		}

		/// <summary>
		/// Runs frames while a request blocks touches or its loading mark shows (the back key
		/// waits too).
		/// </summary>
		public static void WaitForTouch()
		{
			UIManager ui = SingletoneObject<UIManager>.Instance;
			EngineLoop.RunUntil(() => !ui.IsBlockEvent && !ui.IsShowLoading && (null == ui.OpenCurrUI || FadedIn(ui.OpenCurrUI)), 600);
		}

		/// <summary> The screen is drawn: its fade-in has begun (the device shows nothing at alpha 0). </summary>
		private static bool FadedIn(Component screen)
		{
			CanvasGroup group = screen.GetComponent<CanvasGroup>();
			return null == group || group.alpha > 0f;
		}

		/// <summary>
		/// A new player process on the device folder, with this game's server: the commands typed,
		/// what it printed back.
		/// </summary>
		public string RunPlayer(string device, string commands)
		{
			return RunPlayer(device, commands, Proxy, string.Empty);
		}

		/// <summary>
		/// A new player process on the device folder, with its arguments (a scene's name) and the
		/// server the proxy names (none when null): the commands typed, what it printed back.
		/// </summary>
		public static string RunPlayer(string device, string commands, string proxy, string arguments)
		{
			System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("dotnet", (Path.Combine(AppContext.BaseDirectory, "Player.dll") + " " + arguments).Trim());
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.Environment["UNITY_PERSISTENT_DATA_PATH"] = device;
			if (null != proxy)
			{
				start.Environment["http_proxy"] = proxy;
			}
			using (System.Diagnostics.Process player = System.Diagnostics.Process.Start(start))
			{
				player.StandardInput.Write(commands);
				string output = player.StandardOutput.ReadToEnd();
				Assert.True(player.WaitForExit(180000));
				return output;
			}
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Server.Dispose();
			Directory.Delete(DataPath, true);
		}

		/// <summary>
		/// Drags the map as the player does, from where it is now, until the tile is in the middle
		/// of the screen (or as near as the map's edge lets it).
		/// </summary>
		public static void Pan(int x, int y)
		{
			MapManager map = SingletoneObject<MapManager>.Instance;
			Vector2 middle = new Vector2(Screen.width / 2, Screen.height / 2);
			for (int i = 0; i < 10 && (map.CenterTile.X != x || map.CenterTile.Y != y); i++)
			{
				Vector2 move = Offset(x, y);
				float distance = move.magnitude;
				MapTile centre = map.CenterTile;
				// The map moves twice as far as the finger: a finger from the tile halfway to the
				// middle brings the tile there.
				string from = x + "," + y, to = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", (x + centre.X) / 2f, (y + centre.Y) / 2f);
				if (move.magnitude > Screen.height / 3)
				{
					// Off the screen or near its edge: a long drag towards it first.
					move = Vector2.ClampMagnitude(move, Screen.height / 3);
					MapTile a = map.GetTilePos(map.baseCamera.ScreenToWorldPoint(middle - move / 2)), b = map.GetTilePos(map.baseCamera.ScreenToWorldPoint(middle + move / 2));
					from = a.X + "," + a.Y;
					to = b.X + "," + b.Y;
				}
				// The finger stops on the last point before it lifts: the map doesn't fling on.
				Player.Device.Execute("drag " + from + " " + to + " " + to);
				EngineLoop.RunFrames(30);
				if (Offset(x, y).magnitude >= distance - 1f)
				{
					// The map's edge: the camera brings it no nearer.
					break;
				}
			}
		}

		/// <summary> The screen move, in pixels, that brings the tile to the middle of the screen. </summary>
		private static Vector2 Offset(int x, int y)
		{
			MapManager map = SingletoneObject<MapManager>.Instance;
			return new Vector2(Screen.width / 2, Screen.height / 2) - (Vector2)map.baseCamera.WorldToScreenPoint(map.GetTile(x, y).transform.position);
		}

		/// <summary>
		/// Touches the map object's tiles, each dragged into view (after the back key closes a
		/// dimmed screen), until its screen shows: a walker or a bigger neighbour in front takes the
		/// touch on a tile, so the next try touches the next tile.
		/// </summary>
		public static void TouchUntil(MapObject target, Func<bool> shown)
		{
			for (int i = 0; i < target.Tiles.Count + 2 && !shown(); i++)
			{
				MapTile tile = target.Tiles[i % target.Tiles.Count];
				WaitForTouch();
				Pan(tile.X, tile.Y);
				string touch = Touch(target);
				Player.Device.Execute(touch.StartsWith("touch") ? "touch " + tile.X + " " + tile.Y : touch);
				EngineLoop.RunUntil(shown, 60);
			}
			Assert.True(shown(), "no screen for " + target.name);
			// The screen's opening (its rows, its show animation) before the player goes on.
			EngineLoop.RunFrames(30);
			WaitForTouch();
		}

		/// <summary>
		/// Taps the open hatchery's row of the egg, which puts the egg in.
		/// </summary>
		public static void TapEgg(long idx)
		{
			Tap(RowPath<UIDragonEgg>(egg => null != egg.EggInfo && egg.EggInfo.idx == idx) + "/OnButtonClick");
			EngineLoop.RunFrames(30);
		}
	}

	[CollectionDefinition("game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}
}
