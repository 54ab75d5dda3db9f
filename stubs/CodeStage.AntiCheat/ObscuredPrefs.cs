// Stand-in for Code Stage Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs (the plug-in can't be had here): keeps values through UnityEngine.PlayerPrefs, unencrypted.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// The toolkit's protected PlayerPrefs. The stand-in stores each value under its own key in
	/// PlayerPrefs without encryption, so what is set here is read back here.
	/// </summary>
	public static class ObscuredPrefs
	{
		#region String
		/// <summary>Stores a string under the key.</summary>
		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}
		/// <summary>Reads the string under the key, or "" when it has none.</summary>
		public static string GetString(string key)
		{
			return GetString(key, "");
		}
		/// <summary>Reads the string under the key, or defaultValue when it has none.</summary>
		public static string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}
		#endregion

		#region Keys
		/// <summary>Whether a value is kept under the key.</summary>
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}
		/// <summary>Removes the value under the key.</summary>
		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}
		#endregion
	}
}
