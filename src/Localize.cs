using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, read by key from the text table (LangText, ELangType.t_lang_text)
/// that DataManager holds for that language. A key the table lacks shows the key itself, as
/// Localization.VALUE does for a row without a value, so a missing text is visible rather than
/// empty. The dialog tables (LangEpisodeDialog, LangTutorialDialog) are keyed by number and
/// sequence, not by a text key, and are read through DataManager by their users.
/// </summary>
public static class Localize
{
	#region Variable
	/// <summary>
	/// Keys already reported missing, so each is logged once.
	/// </summary>
	private static HashSet<string> g_hsMissingKey = new HashSet<string>();
	#endregion

	#region Language
	/// <summary>
	/// The language of the texts, an ELanguageCode name ("KO", "EN", ...), kept in DevicePrefs
	/// (LANGUAGE_CODE, set on first run by BaseScene). Korean until one is chosen. Changing it
	/// marks LANGUAGE_CODE_CHANGED, so the text tables of the new language are loaded again; the
	/// caller then reloads from the splash scene.
	/// </summary>
	public static string LanguageCode
	{
		get
		{
			return DevicePrefs.GetString(EDevicePrefs.LANGUAGE_CODE, ELanguageCode.KO.ToString());
		}
		set
		{
			if (value == LanguageCode)
			{
				return;
			}

			DevicePrefs.SetString(EDevicePrefs.LANGUAGE_CODE, value);
			DevicePrefs.SetBool(EDevicePrefs.LANGUAGE_CODE_CHANGED, true);
		}
	}
	#endregion

	#region Value
	/// <summary>
	/// The text of key; the key itself when the table lacks it (logged once as a warning).
	/// </summary>
	public static string GetValue(string key)
	{
		return GetValue(key, true);
	}

	/// <summary>
	/// The text of key; the key itself when the table lacks it. bLogMissing false keeps a missing
	/// key quiet, for keys that may legitimately have no text.
	/// </summary>
	public static string GetValue(string key, bool bLogMissing)
	{
		LangText langText = Find(key);
		if (langText == null)
		{
			if (bLogMissing && !string.IsNullOrEmpty(key) && g_hsMissingKey.Add(key))
			{
				Debug.LogWarning(string.Format("Localize: no text for key \"{0}\" ({1})", key, LanguageCode));
			}
			return key;
		}
		return langText.VALUE;
	}

	/// <summary>
	/// The text of the key made from format and args, e.g. GetValue("ITEM_{0}", 12) reads the text
	/// of "ITEM_12".
	/// </summary>
	public static string GetValue(string format, params object[] args)
	{
		return GetValue(string.Format(format, args));
	}

	/// <summary>
	/// The text of key used as a format for args, e.g. "Level {0} needed" with 5 gives
	/// "Level 5 needed".
	/// </summary>
	public static string GetValueFormat(string key, params object[] args)
	{
		return string.Format(GetValue(key), args);
	}

	/// <summary>
	/// Whether the table has a text for key.
	/// </summary>
	public static bool ContainsKey(string key)
	{
		return Find(key) != null;
	}
	#endregion

	#region Table
	/// <summary>
	/// The row of key in the text table, or null.
	/// </summary>
	private static LangText Find(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}

		var dtLangText = DataManager.GetCfgDictionary<LangText>();
		if (dtLangText == null)
		{
			return null;
		}

		LangText langText;
		if (dtLangText.TryGetValue(new CKey(key), out langText))
		{
			return langText;
		}
		return null;
	}
	#endregion
}
