// Stand-in for the Unity engine's UnityEngine.Application (the engine can't be had here): build
// settings from environment variables, real folders on this machine, quit as a flag the host reads.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	/// <summary>
	/// Run-time data about the application, as the engine's Application.
	/// </summary>
	public static class Application
	{
		#region Build settings

		/// <summary>Company name of the build (Unity's default).</summary>
		public static string companyName { get { return "DefaultCompany"; } }

		/// <summary>Product name of the build; names the default persistent data folder.</summary>
		public static string productName { get { return "Game"; } }

		/// <summary>Application identifier (the package name the project's store link names).</summary>
		public static string identifier { get { return "com.example.games.sampleapp"; } }

		/// <summary>
		/// Build version: environment variable UNITY_APP_VERSION, else "1.0.0".
		/// </summary>
		public static string version
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("UNITY_APP_VERSION");
				return string.IsNullOrEmpty(v) ? "1.0.0" : v;
			}
		}

		#endregion

		#region Paths

		/// <summary>
		/// Folder for files kept between runs: environment variable UNITY_PERSISTENT_DATA_PATH, else
		/// ~/.local/share/&lt;productName&gt;. Created on read.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
					if (string.IsNullOrEmpty(root))
						root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
					path = Path.Combine(root, productName);
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The player's data folder: environment variable UNITY_DATA_PATH, else
		/// &lt;program folder&gt;/&lt;productName&gt;_Data, as a standalone player lays it out.
		/// </summary>
		public static string dataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, productName + "_Data");
				return Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/');
			}
		}

		/// <summary>The StreamingAssets folder inside dataPath.</summary>
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		#endregion

		#region Platform and state

		/// <summary>The platform the player runs on (a standalone player on this machine's OS).</summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>Always true in a player.</summary>
		public static bool isPlaying { get { return true; } }

		/// <summary>Always false: this is a player, not the editor.</summary>
		public static bool isEditor { get { return false; } }

		/// <summary>Frame rate the game asks for; the stand-in frame loop keeps its own fixed step.</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Set by Quit. Stand-in only: the host reads it and stops its frame loop.
		/// </summary>
		public static bool quitRequested { get; set; }

		/// <summary>
		/// The machine's language, from the current UI culture.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get { return LanguageOf(System.Globalization.CultureInfo.CurrentUICulture); }
		}

		#endregion

		#region Network

		static NetworkReachability cachedReachability;
		static DateTime reachabilityCheckedAt = DateTime.MinValue;

		/// <summary>
		/// What kind of network the device has (not whether a host answers, as in the engine).
		/// Environment variable UNITY_INTERNET_REACHABILITY (NotReachable,
		/// ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork) overrides it; otherwise any
		/// interface that is up (loopback included, since the game server stand-in lives there) counts
		/// as a local area network. Checked at most once a second.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY");
				NetworkReachability forced;
				if (!string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out forced))
					return forced;

				DateTime now = DateTime.UtcNow;
				if ((now - reachabilityCheckedAt).TotalSeconds >= 1.0)
				{
					cachedReachability = NetworkReachability.NotReachable;
					try
					{
						foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
						{
							if (ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
							{
								cachedReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
								break;
							}
						}
					}
					catch (NetworkInformationException)
					{
						cachedReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
					}
					reachabilityCheckedAt = now;
				}
				return cachedReachability;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens a URL in the device's browser: here there is none, so the URL is logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("[Application] OpenURL: " + url);
		}

		/// <summary>
		/// Asks the player to quit: sets quitRequested for the host and logs it.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("[Application] Quit requested");
		}

		/// <summary>Answer to RequestAdvertisingIdentifierAsync.</summary>
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		/// <summary>
		/// Asks for the advertising id. This machine has none and tracks nothing: the callback is
		/// answered on the next frame with an empty id, tracking off and an error text.
		/// </summary>
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			if (delegateMethod == null)
				return false;
			EngineLoop.NextFrame(() => delegateMethod(string.Empty, false, "Advertising identifier is not available on this device"));
			return true;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Maps a culture to the engine's language list.
		/// </summary>
		static SystemLanguage LanguageOf(System.Globalization.CultureInfo culture)
		{
			switch (culture.TwoLetterISOLanguageName)
			{
				case "af": return SystemLanguage.Afrikaans;
				case "ar": return SystemLanguage.Arabic;
				case "eu": return SystemLanguage.Basque;
				case "be": return SystemLanguage.Belarusian;
				case "bg": return SystemLanguage.Bulgarian;
				case "ca": return SystemLanguage.Catalan;
				case "zh":
					return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO")
						? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				case "cs": return SystemLanguage.Czech;
				case "da": return SystemLanguage.Danish;
				case "nl": return SystemLanguage.Dutch;
				case "en": return SystemLanguage.English;
				case "et": return SystemLanguage.Estonian;
				case "fo": return SystemLanguage.Faroese;
				case "fi": return SystemLanguage.Finnish;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "el": return SystemLanguage.Greek;
				case "he": return SystemLanguage.Hebrew;
				case "hu": return SystemLanguage.Hungarian;
				case "is": return SystemLanguage.Icelandic;
				case "id": return SystemLanguage.Indonesian;
				case "it": return SystemLanguage.Italian;
				case "ja": return SystemLanguage.Japanese;
				case "ko": return SystemLanguage.Korean;
				case "lv": return SystemLanguage.Latvian;
				case "lt": return SystemLanguage.Lithuanian;
				case "nb":
				case "nn":
				case "no": return SystemLanguage.Norwegian;
				case "pl": return SystemLanguage.Polish;
				case "pt": return SystemLanguage.Portuguese;
				case "ro": return SystemLanguage.Romanian;
				case "ru": return SystemLanguage.Russian;
				case "sr":
				case "hr":
				case "bs": return SystemLanguage.SerboCroatian;
				case "sk": return SystemLanguage.Slovak;
				case "sl": return SystemLanguage.Slovenian;
				case "es": return SystemLanguage.Spanish;
				case "sv": return SystemLanguage.Swedish;
				case "th": return SystemLanguage.Thai;
				case "tr": return SystemLanguage.Turkish;
				case "uk": return SystemLanguage.Ukrainian;
				case "vi": return SystemLanguage.Vietnamese;
				default: return SystemLanguage.Unknown;
			}
		}

		#endregion
	}
}
