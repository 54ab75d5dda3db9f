using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Settings of the signed-in user, kept in PlayerPrefs beside DevicePrefs.
/// - The account entries (USER_NO, USER_REGIST_TIME, USER_TOKEN, USER_AT) say who is signed in on
///   this device and are stored under their own names, e.g. "USER_NO".
/// - Every other entry belongs to that user: it is stored under the user number held in USER_NO,
///   e.g. PUSH_NIGHT of user 1234 under "U1234_PUSH_NIGHT". A second user signing in on the same
///   device reads his own values (or the defaults), never the first user's.
/// DeleteAll forgets the signed-in user: the account entries and that user's own entries.
/// Types PlayerPrefs lacks are encoded: bool as int 1/0, long as invariant text.
/// </summary>
public static class UserPrefs
{
	#region Key
	/// <summary>
	/// Whether the entry names the signed-in account rather than belonging to it.
	/// </summary>
	private static bool IsAccount(EUserPrefs eKey)
	{
		return eKey == EUserPrefs.USER_NO || eKey == EUserPrefs.USER_REGIST_TIME || eKey == EUserPrefs.USER_TOKEN || eKey == EUserPrefs.USER_AT;
	}

	/// <summary>
	/// The PlayerPrefs key of an entry for the user now signed in.
	/// </summary>
	private static string Key(EUserPrefs eKey)
	{
		return Key(eKey, PlayerPrefs.GetInt(EUserPrefs.USER_NO.ToString(), 0));
	}

	/// <summary>
	/// The PlayerPrefs key of an entry for user nUserNo: the bare name for account entries,
	/// "U{nUserNo}_{name}" for the others.
	/// </summary>
	private static string Key(EUserPrefs eKey, int nUserNo)
	{
		if (IsAccount(eKey))
		{
			return eKey.ToString();
		}
		return string.Format("U{0}_{1}", nUserNo, eKey);
	}
	#endregion

	#region Int
	public static int GetInt(EUserPrefs eKey, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(Key(eKey), defaultValue);
	}

	public static void SetInt(EUserPrefs eKey, int value)
	{
		PlayerPrefs.SetInt(Key(eKey), value);
	}
	#endregion

	#region Long
	/// <summary>
	/// Reads a long kept as text; defaultValue when absent or unreadable.
	/// </summary>
	public static long GetLong(EUserPrefs eKey, long defaultValue = 0L)
	{
		string key = Key(eKey);
		long value;
		if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	/// <summary>
	/// Keeps a long as text, since PlayerPrefs holds only 32-bit ints.
	/// </summary>
	public static void SetLong(EUserPrefs eKey, long value)
	{
		PlayerPrefs.SetString(Key(eKey), value.ToString(CultureInfo.InvariantCulture));
	}
	#endregion

	#region String
	public static string GetString(EUserPrefs eKey, string defaultValue = "")
	{
		return PlayerPrefs.GetString(Key(eKey), defaultValue);
	}

	public static void SetString(EUserPrefs eKey, string value)
	{
		PlayerPrefs.SetString(Key(eKey), value);
	}
	#endregion

	#region Bool
	/// <summary>
	/// Reads a bool kept as int (non-zero is true); defaultValue when absent.
	/// </summary>
	public static bool GetBool(EUserPrefs eKey, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(Key(eKey), defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(EUserPrefs eKey, bool value)
	{
		PlayerPrefs.SetInt(Key(eKey), value ? 1 : 0);
	}
	#endregion

	#region Achievement
	/// <summary>
	/// Whether the completion toast of achievement acNo at rank was already shown to this user.
	/// The shown pairs are kept in ACHIEVEMENT_COMPLETE_NOTICE as "acNo_rank" items separated by
	/// commas, e.g. "1000_1,1000_2,1003_1".
	/// </summary>
	public static bool isAchievementComplete(int acNo, int rank)
	{
		string item = AchievementItem(acNo, rank);
		string[] items = GetString(EUserPrefs.ACHIEVEMENT_COMPLETE_NOTICE).Split(',');
		return Array.IndexOf(items, item) >= 0;
	}

	/// <summary>
	/// Records that the completion toast of achievement acNo at rank was shown to this user.
	/// </summary>
	public static void AchievementComplete(int acNo, int rank)
	{
		if (isAchievementComplete(acNo, rank))
		{
			return;
		}

		string items = GetString(EUserPrefs.ACHIEVEMENT_COMPLETE_NOTICE);
		string item = AchievementItem(acNo, rank);
		SetString(EUserPrefs.ACHIEVEMENT_COMPLETE_NOTICE, string.IsNullOrEmpty(items) ? item : items + "," + item);
	}

	private static string AchievementItem(int acNo, int rank)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", acNo, rank);
	}
	#endregion

	#region Delete
	/// <summary>
	/// Forgets the signed-in user: deletes that user's own entries and then the account entries,
	/// so USER_NO reads 0 again (no account). Other users' entries and DevicePrefs stay.
	/// </summary>
	public static void DeleteAll()
	{
		int nUserNo = PlayerPrefs.GetInt(EUserPrefs.USER_NO.ToString(), 0);
		for (EUserPrefs eKey = 0; eKey < EUserPrefs.MAX; eKey++)
		{
			PlayerPrefs.DeleteKey(Key(eKey, nUserNo));
		}
	}
	#endregion
}
