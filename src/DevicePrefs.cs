using System.Globalization;
using UnityEngine;

/// <summary>
/// Settings of the device (language, server, sound, quality, terms), kept in PlayerPrefs and shared
/// by every user who signs in on it. Each EDevicePrefs entry is stored under its own name, e.g.
/// EDevicePrefs.LANGUAGE_CODE under "LANGUAGE_CODE", so renumbering the enum keeps the values.
/// Types PlayerPrefs lacks are encoded: bool as int 1/0, double as invariant text.
/// </summary>
public static class DevicePrefs
{
	#region Key
	/// <summary>
	/// The PlayerPrefs key of an entry: its enum name.
	/// </summary>
	private static string Key(EDevicePrefs eKey)
	{
		return eKey.ToString();
	}
	#endregion

	#region Int
	public static int GetInt(EDevicePrefs eKey, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(Key(eKey), defaultValue);
	}

	public static void SetInt(EDevicePrefs eKey, int value)
	{
		PlayerPrefs.SetInt(Key(eKey), value);
	}
	#endregion

	#region Float
	public static float GetFloat(EDevicePrefs eKey, float defaultValue = 0f)
	{
		return PlayerPrefs.GetFloat(Key(eKey), defaultValue);
	}

	public static void SetFloat(EDevicePrefs eKey, float value)
	{
		PlayerPrefs.SetFloat(Key(eKey), value);
	}
	#endregion

	#region Double
	/// <summary>
	/// Reads a double kept as text; defaultValue when absent or unreadable.
	/// </summary>
	public static double GetDouble(EDevicePrefs eKey, double defaultValue = 0d)
	{
		string key = Key(eKey);
		double value;
		if (PlayerPrefs.HasKey(key) && double.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	/// <summary>
	/// Keeps a double as round-trip text, so no precision is lost (a float would drop the seconds
	/// of a Unix time).
	/// </summary>
	public static void SetDouble(EDevicePrefs eKey, double value)
	{
		PlayerPrefs.SetString(Key(eKey), value.ToString("R", CultureInfo.InvariantCulture));
	}
	#endregion

	#region String
	public static string GetString(EDevicePrefs eKey, string defaultValue = "")
	{
		return PlayerPrefs.GetString(Key(eKey), defaultValue);
	}

	public static void SetString(EDevicePrefs eKey, string value)
	{
		PlayerPrefs.SetString(Key(eKey), value);
	}
	#endregion

	#region Bool
	/// <summary>
	/// Reads a bool kept as int (non-zero is true); defaultValue when absent.
	/// </summary>
	public static bool GetBool(EDevicePrefs eKey, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(Key(eKey), defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(EDevicePrefs eKey, bool value)
	{
		PlayerPrefs.SetInt(Key(eKey), value ? 1 : 0);
	}
	#endregion
}
