// Stand-in for the Unity engine's UnityEngine.SystemInfo (the engine can't be had here): facts about
// this machine, and a device id made once and kept under Application.persistentDataPath.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	/// <summary>
	/// Information about the device, as the engine's SystemInfo.
	/// </summary>
	public static class SystemInfo
	{
		#region Fields

		const string DeviceIdFile = "device-id";
		static readonly object sync = new object();
		static string cachedIdPath;
		static string cachedId;

		#endregion

		#region Properties

		/// <summary>
		/// A stable id of this device: 32 hex digits made once and kept in
		/// &lt;persistentDataPath&gt;/device-id.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				lock (sync)
				{
					string path = Path.Combine(Application.persistentDataPath, DeviceIdFile);
					if (cachedId != null && cachedIdPath == path)
						return cachedId;

					string id = File.Exists(path) ? File.ReadAllText(path).Trim() : null;
					if (string.IsNullOrEmpty(id))
					{
						id = Guid.NewGuid().ToString("N");
						File.WriteAllText(path, id);
					}
					cachedIdPath = path;
					cachedId = id;
					return id;
				}
			}
		}

		/// <summary>
		/// The machine's model, as its firmware names it, else "PC".
		/// </summary>
		public static string deviceModel
		{
			get
			{
				const string dmi = "/sys/devices/virtual/dmi/id/product_name";
				try
				{
					if (File.Exists(dmi))
					{
						string model = File.ReadAllText(dmi).Trim();
						if (model.Length > 0)
							return model;
					}
				}
				catch (IOException) { }
				catch (UnauthorizedAccessException) { }
				return "PC";
			}
		}

		/// <summary>The operating system's name and version.</summary>
		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription + " " + (Environment.Is64BitOperatingSystem ? "64bit" : "32bit"); }
		}

		#endregion
	}
}
