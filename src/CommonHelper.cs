using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Game-independent helpers: colours, number and time text, dates, enums, shuffles, downloads,
/// UI hits and plain-tree to type conversion.
/// </summary>
public static class CommonHelper
{
	#region Color
	/// <summary>
	/// The colour table (EColorTable) as RRGGBB hex. Colors 10 to 21 and 100/111 are the dragon
	/// attribute pairs of GameHelper.GetDragonAttributeOutlineColor (fill, then text outline),
	/// taken from the tints of GameHelper.GetDragonAttributeColor (kind 0 and kind 2); 103 is the
	/// brown and 105 the red that the item counts use elsewhere as 703600 and CE0606. The others
	/// are the outline colours of the states their callers name (106 on, 110 off, ...).
	/// </summary>
	private static readonly Dictionary<int, string> g_dtColorTable = new Dictionary<int, string>
	{
		{ 10, "B37A2F" }, { 11, "603700" },
		{ 12, "A0B830" }, { 13, "333C00" },
		{ 14, "B33636" }, { 15, "520000" },
		{ 16, "48ADC9" }, { 17, "1E476F" },
		{ 18, "9D4A93" }, { 19, "5A0E51" },
		{ 20, "FFD93F" }, { 21, "9D5311" },
		{ 100, "C3A58A" }, { 111, "4D3729" },
		{ 101, "5A3200" },
		{ 102, "7A4A00" },
		{ 103, "703600" },
		{ 105, "CE0606" },
		{ 106, "995500" },
		{ 107, "2E6B1F" },
		{ 109, "1E5A8C" },
		{ 110, "5A5A5A" },
		{ 112, "4A2A0A" },
		{ 114, "3C1E5A" },
		{ 200, "404040" },
	};

	/// <summary>
	/// A colour from 0-255 channel values.
	/// </summary>
	public static Color Color255(float r, float g, float b, float a = 255f)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// A colour from "RRGGBB" or "RRGGBBAA" hex (a leading '#' is allowed); alpha is 1 without AA.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = (hex.Length >= 8) ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return Color255(r, g, b, a);
	}

	/// <summary>
	/// The colour of a colour table entry; white for a number the table lacks (and for None).
	/// </summary>
	public static Color NumberToColor(EColorTable eColor)
	{
		return NumberToColor((int)eColor);
	}

	/// <summary>
	/// The colour of colour table number nColor; white for a number the table lacks.
	/// </summary>
	public static Color NumberToColor(int nColor)
	{
		string hex;
		if (g_dtColorTable.TryGetValue(nColor, out hex))
		{
			return HexToColor(hex);
		}
		return Color.white;
	}
	#endregion

	#region Text
	/// <summary>
	/// The number with thousands separators, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string GetThousandCommaText(long value)
	{
		return value.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A byte count as text in the largest fitting unit, e.g. 1536 gives "1.5 KB" and 5242880
	/// gives "5 MB".
	/// </summary>
	public static string GetFileSize(double dBytes)
	{
		string[] units = { "B", "KB", "MB", "GB", "TB" };
		int unit = 0;
		while (dBytes >= 1024d && unit < units.Length - 1)
		{
			dBytes /= 1024d;
			unit++;
		}
		return string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1}", dBytes, units[unit]);
	}

	/// <summary>
	/// A duration in seconds as its two largest units, e.g. 93784 gives "1d 2h", 3725 gives
	/// "1h 2m", 65 gives "1m 5s" and 40 gives "40s". A zero second unit is left out ("2h"). A
	/// negative duration counts as 0.
	/// </summary>
	public static string ConvertTimeToString(int nSeconds)
	{
		if (nSeconds < 0)
		{
			nSeconds = 0;
		}

		int nDay = nSeconds / 86400;
		int nHour = nSeconds % 86400 / 3600;
		int nMinute = nSeconds % 3600 / 60;
		int nSecond = nSeconds % 60;

		if (nDay > 0)
		{
			return (nHour > 0) ? string.Format("{0}d {1}h", nDay, nHour) : string.Format("{0}d", nDay);
		}
		if (nHour > 0)
		{
			return (nMinute > 0) ? string.Format("{0}h {1}m", nHour, nMinute) : string.Format("{0}h", nHour);
		}
		if (nMinute > 0)
		{
			return (nSecond > 0) ? string.Format("{0}m {1}s", nMinute, nSecond) : string.Format("{0}m", nMinute);
		}
		return string.Format("{0}s", nSecond);
	}

	/// <summary>
	/// A duration in seconds put into format as hours {0}, minutes {1} and seconds {2}, each as
	/// two-digit text, e.g. "{0}:{1}:{2}" with 3725 gives "01:02:05". Hours are not wrapped at a
	/// day (90000 gives "25:00:00"). A negative duration counts as 0.
	/// </summary>
	public static string ConvertTimeToClock(string format, int nSeconds)
	{
		if (nSeconds < 0)
		{
			nSeconds = 0;
		}

		return string.Format(format,
			(nSeconds / 3600).ToString("00"),
			(nSeconds % 3600 / 60).ToString("00"),
			(nSeconds % 60).ToString("00"));
	}
	#endregion

	#region Date
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// The UTC time of a Unix timestamp in seconds.
	/// </summary>
	public static DateTime ConvertFromUnixTimestamp(double dTimestamp)
	{
		return UNIX_EPOCH.AddSeconds(dTimestamp);
	}

	/// <summary>
	/// The Unix timestamp in seconds of a time (a local time is turned into UTC first).
	/// </summary>
	public static double ConvertToUnixTimestamp(DateTime date)
	{
		return (date.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	/// <summary>
	/// Whether strDate reads as a server date, e.g. "2020-05-06 11:18:00.643" (UTC).
	/// </summary>
	public static bool CheckDateType(string strDate)
	{
		DateTime date;
		return TryParseDate(strDate, out date);
	}

	/// <summary>
	/// Seconds from date to the server date strDate: positive while strDate is still ahead, e.g.
	/// one hour ahead gives 3600. Null when strDate does not read as a date.
	/// </summary>
	public static long? GetDiffSecondDateTime(DateTime date, string strDate)
	{
		DateTime target;
		if (!TryParseDate(strDate, out target))
		{
			return null;
		}
		return (long)(target - date.ToUniversalTime()).TotalSeconds;
	}

	/// <summary>
	/// Whole units (days, hours, minutes, seconds or milliseconds) from date to the server date
	/// strDate, cut toward zero: 1 day 23 hours ahead gives 1 in DAYS and 47 in HOURS. 0 when
	/// strDate does not read as a date.
	/// </summary>
	public static int GetSelectDiffDateTime(ETimeTable eTime, DateTime date, string strDate)
	{
		DateTime target;
		if (!TryParseDate(strDate, out target))
		{
			return 0;
		}

		TimeSpan diff = target - date.ToUniversalTime();
		switch (eTime)
		{
			case ETimeTable.DAYS:
				return (int)diff.TotalDays;
			case ETimeTable.HOURS:
				return (int)diff.TotalHours;
			case ETimeTable.MINUTES:
				return (int)diff.TotalMinutes;
			case ETimeTable.MILLISECONDS:
				return (int)diff.TotalMilliseconds;
			default:
				return (int)diff.TotalSeconds;
		}
	}

	/// <summary>
	/// Reads a server date (UTC, invariant culture) as a UTC time.
	/// </summary>
	private static bool TryParseDate(string strDate, out DateTime date)
	{
		if (string.IsNullOrEmpty(strDate))
		{
			date = DateTime.MinValue;
			return false;
		}
		return DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date);
	}
	#endregion

	#region Enum
	/// <summary>
	/// The enum value named strValue (case ignored), or defaultValue when there is none.
	/// </summary>
	public static T ParseEnumByString<T>(string strValue, T defaultValue) where T : struct
	{
		T value;
		if (!string.IsNullOrEmpty(strValue) && Enum.TryParse<T>(strValue, true, out value) && Enum.IsDefined(typeof(T), value))
		{
			return value;
		}
		return defaultValue;
	}
	#endregion

	#region Random
	/// <summary>
	/// The numbers nStart to nStart + nCount - 1 in a random order, e.g. (0, 4) may give 2, 0, 3, 1.
	/// </summary>
	public static List<int> RandomShuffle(int nStart, int nCount)
	{
		List<int> ltValue = new List<int>(Math.Max(nCount, 0));
		for (int i = 0; i < nCount; i++)
		{
			ltValue.Add(nStart + i);
		}

		for (int i = ltValue.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int temp = ltValue[i];
			ltValue[i] = ltValue[j];
			ltValue[j] = temp;
		}
		return ltValue;
	}
	#endregion

	#region Convert
	/// <summary>
	/// A value of a parsed response (a Dictionary&lt;string, object&gt; tree, a list or a plain
	/// value, as WebResponseAPI.Data holds) as a T, mapped by JsonHelper's rules.
	/// </summary>
	public static T ObjectToGenericType<T>(object obj)
	{
		return JsonHelper.ToObject<T>(obj);
	}
	#endregion

	#region Download
	/// <summary>
	/// Downloads the image at url and hands a width x height sprite of it to onSuccess, or calls
	/// onFail (if any) when the download fails. Run it as a coroutine.
	/// </summary>
	public static IEnumerator DownloadImage(string url, int width, int height, Action<Sprite> onSuccess, Action onFail)
	{
		using (UnityWebRequest request = UnityWebRequest.Get(url))
		{
			yield return request.Send();

			if (request.isError || request.responseCode != 200L)
			{
				if (onFail != null)
				{
					onFail();
				}
				yield break;
			}

			Texture2D texture = new Texture2D(width, height);
			texture.LoadImage(request.downloadHandler.data);
			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			if (onSuccess != null)
			{
				onSuccess(sprite);
			}
		}
	}
	#endregion

	#region UI
	/// <summary>
	/// The T components found from each UI graphic under the screen position pos, upward through
	/// its parents, once each, front-most first. Empty when nothing is hit or there is no
	/// EventSystem.
	/// </summary>
	public static List<T> GetGraphicRayCastHitComponentsInParent<T>(Vector3 pos) where T : Component
	{
		List<T> ltComponent = new List<T>();
		if (EventSystem.current == null)
		{
			return ltComponent;
		}

		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = pos;
		List<RaycastResult> ltResult = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, ltResult);

		for (int i = 0; i < ltResult.Count; i++)
		{
			if (ltResult[i].gameObject == null)
			{
				continue;
			}

			T component = ltResult[i].gameObject.GetComponentInParent<T>();
			if (component != null && !ltComponent.Contains(component))
			{
				ltComponent.Add(component);
			}
		}
		return ltComponent;
	}
	#endregion
}
