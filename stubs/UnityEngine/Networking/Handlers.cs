// Stand-in for the Unity engine's UnityEngine.Networking upload and download handlers (the engine
// can't be had here): they hold the real bytes sent and received.
using System;
using System.Text;

namespace UnityEngine.Networking
{
	#region Upload

	/// <summary>
	/// Body sent with a request.
	/// </summary>
	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;

		/// <summary>The bytes to send.</summary>
		public byte[] data { get { return m_data; } }

		/// <summary>Content-Type of the body (application/octet-stream when null).</summary>
		public string contentType { get; set; }

		/// <summary>0 until the body is sent, then 1.</summary>
		public float progress { get; internal set; }

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Sends a byte array as it is.
	/// </summary>
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_data = data;
		}
	}

	#endregion

	#region Download

	/// <summary>
	/// Receives a response body.
	/// </summary>
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_data;

		/// <summary>True once the body has been received.</summary>
		public bool isDone { get; internal set; }

		/// <summary>The body bytes.</summary>
		public byte[] data { get { return GetData(); } }

		/// <summary>The body as UTF-8 text.</summary>
		public string text { get { return GetText(); } }

		protected virtual byte[] GetData()
		{
			return m_data;
		}

		protected virtual string GetText()
		{
			byte[] bytes = GetData();
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// Takes the finished body (called once, from the request's worker, before it is done).
		/// </summary>
		internal virtual void ReceiveBody(byte[] body, UnityWebRequest request, bool success)
		{
			m_data = body;
			isDone = true;
		}

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Keeps the body in memory.
	/// </summary>
	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		/// <summary>The body text of a finished request.</summary>
		public static string GetContent(UnityWebRequest www)
		{
			return www.downloadHandler == null ? null : www.downloadHandler.text;
		}
	}

	/// <summary>
	/// Receives an asset bundle. A successful download with a version is kept in Caching; a bundle
	/// served from the cache gets the kept bytes.
	/// </summary>
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		readonly string m_url;
		readonly uint m_version;
		readonly bool m_useCache;
		volatile bool m_success;
		AssetBundle m_bundle;
		byte[] m_body;

		public DownloadHandlerAssetBundle(string url, uint crc)
		{
			m_url = url;
		}

		public DownloadHandlerAssetBundle(string url, uint version, uint crc)
		{
			m_url = url;
			m_version = version;
			m_useCache = true;
		}

		/// <summary>True when this handler may be served from and recorded in the cache.</summary>
		internal bool IsCached { get { return m_useCache && Caching.IsVersionCached(m_url, (int)m_version); } }

		/// <summary>The loaded bundle, or null when the download failed or is not done.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_success)
					return null;
				if (m_bundle == null)
					m_bundle = AssetBundle.LoadFromMemory(m_body);
				return m_bundle;
			}
		}

		protected override byte[] GetData()
		{
			throw new NotSupportedException("Raw data access is not supported for asset bundles");
		}

		protected override string GetText()
		{
			throw new NotSupportedException("String access is not supported for asset bundles");
		}

		internal override void ReceiveBody(byte[] body, UnityWebRequest request, bool success)
		{
			if (success && m_useCache)
			{
				if (body.Length == 0 && Caching.Content(m_url, (int)m_version) != null)
					body = Caching.Content(m_url, (int)m_version);
				else
					Caching.Add(m_url, (int)m_version, body);
			}
			m_body = body;
			m_success = success;
			isDone = true;
		}

		/// <summary>The bundle of a finished request.</summary>
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
			return handler == null ? null : handler.assetBundle;
		}
	}

	#endregion
}
