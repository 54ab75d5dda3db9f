using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LitJson;

/// <summary>
/// Holds the config and language tables the server hands out. MainScene asks CheckDB which tables
/// changed and UpdateDB for each downloaded one; the Cfg* and Lang* classes read their rows through
/// GetCfgList and GetCfgDictionary. The tables and DBUpdateTime are kept in the file Define.DB
/// names, so a second start downloads only what changed.
/// </summary>
public class DataManager : SingletoneObject<DataManager>
{
	#region DefineVariable
	/// <summary>
	/// One table as kept: the server's stamp for it and its rows as JSON text.
	/// </summary>
	private class TableData
	{
		public int stamp;
		public string rows;
	}

	/// <summary>
	/// The kept file: the time of the last complete update and every table.
	/// </summary>
	private class DBFile
	{
		public int last;
		public Dictionary<string, TableData> tables = new Dictionary<string, TableData>();
	}
	#endregion

	#region Variable
	private static DBFile g_db = null;
	// Table name to the class whose DataAttribute names it, found once.
	private static Dictionary<string, Type> g_dtTableType = null;
	// Rows turned into their classes, made on first read and dropped when the table changes.
	private static Dictionary<Type, IList> g_dtList = new Dictionary<Type, IList>();
	private static Dictionary<Type, IDictionary> g_dtDictionary = new Dictionary<Type, IDictionary>();
	// Tables already reported missing, so each is logged once.
	private static HashSet<Type> g_hsMissingTable = new HashSet<Type>();
	#endregion

	#region Properties
	private static string DB_PATH
	{
		get { return Path.Combine(Application.persistentDataPath, Define.DB.DB_DIR, Define.DB.DB_NAME); }
	}

	private static DBFile DB
	{
		get
		{
			if (g_db == null)
			{
				g_db = Load();
			}
			return g_db;
		}
	}

	/// <summary>
	/// Server time of the last complete table update; Operation.CfgCheck sends it. Setting it saves
	/// the file.
	/// </summary>
	public static int DBUpdateTime
	{
		get { return DB.last; }
		set
		{
			DB.last = value;
			Save();
		}
	}
	#endregion

	#region Check / Update
	/// <summary>
	/// Puts into dtDownloadCfg (name to stamp) every listed table whose stamp differs from the kept
	/// one. False when the list names a table that is neither an ECfgType nor an ELangType.
	/// </summary>
	public static bool CheckDB(List<CheckDB> list, ref Dictionary<string, int> dtDownloadCfg)
	{
		foreach (CheckDB info in list)
		{
			if (!IsKnownTable(info.name))
			{
				Debug.LogError("DataManager.CheckDB: unknown table " + info.name);
				return false;
			}

			TableData table;
			if (DB.tables.TryGetValue(info.name, out table) && table.stamp == info.drop)
			{
				continue;
			}
			dtDownloadCfg[info.name] = info.drop;
		}
		return true;
	}

	/// <summary>
	/// Keeps one downloaded table (data: name, its rows in "data") and takes it off dtDownloadCfg.
	/// False when the table is unknown or its rows don't fit its class.
	/// </summary>
	public static bool UpdateDB(Dictionary<string, object> data, ref Dictionary<string, int> dtDownloadCfg)
	{
		string name = data["name"] as string;
		if (string.IsNullOrEmpty(name) || !IsKnownTable(name))
		{
			Debug.LogError("DataManager.UpdateDB: unknown table " + name);
			return false;
		}

		object rowsObject;
		string rows = JsonMapper.ToJson(data.TryGetValue("data", out rowsObject) && rowsObject != null ? rowsObject : new List<object>());
		Type type = TableType(name);
		if (type != null)
		{
			try
			{
				ToList(type, rows);
			}
			catch (Exception e)
			{
				Debug.LogError("DataManager.UpdateDB: " + name + " can't be read: " + e.Message);
				return false;
			}
			g_dtList.Remove(type);
			g_dtDictionary.Remove(type);
		}

		int stamp;
		if (!dtDownloadCfg.TryGetValue(name, out stamp))
		{
			stamp = DB.tables.ContainsKey(name) ? DB.tables[name].stamp : 0;
		}
		DB.tables[name] = new TableData { stamp = stamp, rows = rows };
		dtDownloadCfg.Remove(name);
		Save();
		return true;
	}
	#endregion

	#region Read
	/// <summary>
	/// The rows of T's table, or null while the table is not loaded (logged unless bLogMissing is
	/// false, for callers that check for null themselves).
	/// </summary>
	public static List<T> GetCfgList<T>(bool bLogMissing = true) where T : DataBase
	{
		IList list;
		if (!g_dtList.TryGetValue(typeof(T), out list))
		{
			TableData table;
			DataAttribute attribute = (DataAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(DataAttribute));
			if (attribute == null || !DB.tables.TryGetValue(attribute.TableName, out table))
			{
				if (bLogMissing && g_hsMissingTable.Add(typeof(T)))
				{
					Debug.LogWarning("DataManager: table of " + typeof(T).Name + " is not loaded");
				}
				return null;
			}
			list = ToList(typeof(T), table.rows);
			g_dtList[typeof(T)] = list;
		}
		return (List<T>)list;
	}

	/// <summary>
	/// The rows of T's table keyed by their Key, or null while the table is not loaded. A later row
	/// with the same key replaces an earlier one.
	/// </summary>
	public static Dictionary<CKey, T> GetCfgDictionary<T>(bool bLogMissing = true) where T : DataBase
	{
		IDictionary dictionary;
		if (!g_dtDictionary.TryGetValue(typeof(T), out dictionary))
		{
			List<T> list = GetCfgList<T>(bLogMissing);
			if (list == null)
			{
				return null;
			}
			Dictionary<CKey, T> dtRows = new Dictionary<CKey, T>(new CKeyCompare());
			foreach (T row in list)
			{
				dtRows[row.Key] = row;
			}
			dictionary = dtRows;
			g_dtDictionary[typeof(T)] = dictionary;
		}
		return (Dictionary<CKey, T>)dictionary;
	}
	#endregion

	#region Table types
	private static bool IsKnownTable(string name)
	{
		return Enum.IsDefined(typeof(ECfgType), name) || Enum.IsDefined(typeof(ELangType), name);
	}

	private static Type TableType(string name)
	{
		if (g_dtTableType == null)
		{
			g_dtTableType = new Dictionary<string, Type>();
			foreach (Type type in typeof(DataManager).Assembly.GetTypes())
			{
				DataAttribute attribute = (DataAttribute)Attribute.GetCustomAttribute(type, typeof(DataAttribute), false);
				if (attribute != null && attribute.Table != null)
				{
					g_dtTableType[attribute.TableName] = type;
				}
			}
		}
		Type found;
		return g_dtTableType.TryGetValue(name, out found) ? found : null;
	}

	/// <summary>
	/// The rows (JSON text) as a List of the table's class, mapped by JsonHelper as every server
	/// answer is. Throws when a row doesn't fit the class.
	/// </summary>
	private static IList ToList(Type type, string rows)
	{
		MethodInfo toObject = typeof(JsonHelper).GetMethod("ToObject").MakeGenericMethod(typeof(List<>).MakeGenericType(type));
		try
		{
			return (IList)toObject.Invoke(null, new object[] { JsonHelper.Deserialize<object>(rows) });
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}
	#endregion

	#region File
	private static DBFile Load()
	{
		string path = DB_PATH;
		if (!File.Exists(path))
		{
			return new DBFile();
		}
		try
		{
			return JsonMapper.ToObject<DBFile>(File.ReadAllText(path)) ?? new DBFile();
		}
		catch (Exception e)
		{
			// An unreadable file is started again: every table is downloaded anew.
			Debug.LogError("DataManager: " + path + " can't be read: " + e.Message);
			return new DBFile();
		}
	}

	private static void Save()
	{
		string path = DB_PATH;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonMapper.ToJson(DB));
	}

	/// <summary>
	/// Forgets what is held in memory (the file stays), so the next read loads the file again.
	/// </summary>
	public override void OnDestroyObject()
	{
		g_db = null;
		g_dtList.Clear();
		g_dtDictionary.Clear();
		g_hsMissingTable.Clear();
		base.OnDestroyObject();
	}
	#endregion
}
