// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequest (the engine can't be had
// here): real HTTP through one shared HttpClient (honouring http_proxy/HTTP_PROXY), run as a task
// so the frame loop never blocks; isDone polls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>
	/// One HTTP request, as the engine's UnityWebRequest. http and https go through HttpClient;
	/// file URLs and plain paths are read from disk.
	/// </summary>
	public class UnityWebRequest : IDisposable
	{
		#region Constants

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbCREATE = "CREATE";
		public const string kHttpVerbDELETE = "DELETE";

		#endregion

		#region Fields

		/// <summary>
		/// The one client every request shares; its default handler reads the proxy from the
		/// standard http_proxy / HTTP_PROXY / no_proxy environment variables.
		/// </summary>
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			AllowAutoRedirect = true,
			MaxAutomaticRedirections = 32,
			UseProxy = true,
		})
		{
			Timeout = System.Threading.Timeout.InfiniteTimeSpan,
		};

		readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
		Dictionary<string, string> responseHeaders;
		CancellationTokenSource cts;
		Task task;
		UnityWebRequestAsyncOperation operation;

		volatile bool m_done;
		volatile bool m_aborted;
		volatile bool m_networkError;
		volatile string m_error;
		long m_responseCode;
		long m_downloaded;
		long m_expected = -1;

		#endregion

		#region Constructors

		public UnityWebRequest() : this(null, kHttpVerbGET) { }
		public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
		public UnityWebRequest(Uri uri) : this(uri == null ? null : uri.AbsoluteUri, kHttpVerbGET) { }

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
			: this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		#endregion

		#region Factories

		/// <summary>A GET whose body is kept in a DownloadHandlerBuffer.</summary>
		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		/// <summary>A POST of the form's bytes, with the form's Content-Type.</summary>
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
			if (formData != null)
			{
				byte[] body = formData.data;
				if (body.Length > 0)
				{
					UploadHandlerRaw upload = new UploadHandlerRaw(body);
					upload.contentType = formData.headers["Content-Type"];
					request.uploadHandler = upload;
				}
			}
			return request;
		}

		/// <summary>A PUT of raw bytes.</summary>
		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		}

		/// <summary>A PUT of UTF-8 text.</summary>
		public static UnityWebRequest Put(string uri, string bodyData)
		{
			return Put(uri, System.Text.Encoding.UTF8.GetBytes(bodyData ?? string.Empty));
		}

		/// <summary>A GET of an asset bundle, without the cache.</summary>
		public static UnityWebRequest GetAssetBundle(string uri, uint crc = 0)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
		}

		/// <summary>A GET of an asset bundle through the cache, keyed by URL and version.</summary>
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null);
		}

		#endregion

		#region Settings

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		/// <summary>Seconds before the request is given up (0: never).</summary>
		public int timeout { get; set; }

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			for (int i = 0; i < requestHeaders.Count; i++)
			{
				if (string.Equals(requestHeaders[i].Key, name, StringComparison.OrdinalIgnoreCase))
				{
					requestHeaders[i] = new KeyValuePair<string, string>(name, value);
					return;
				}
			}
			requestHeaders.Add(new KeyValuePair<string, string>(name, value));
		}

		public string GetRequestHeader(string name)
		{
			foreach (KeyValuePair<string, string> pair in requestHeaders)
				if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
					return pair.Value;
			return null;
		}

		#endregion

		#region State

		/// <summary>True once the request has finished, failed or been aborted.</summary>
		public bool isDone { get { return m_done; } }

		/// <summary>True when the request could not be carried (no connection, timeout, abort).</summary>
		public bool isNetworkError { get { return m_done && m_networkError; } }

		/// <summary>True when the server answered with a status of 400 or more.</summary>
		public bool isHttpError { get { return m_done && !m_networkError && responseCode >= 400; } }

		/// <summary>The engine's older name for isNetworkError.</summary>
		public bool isError { get { return isNetworkError; } }

		/// <summary>Text of the error, or null.</summary>
		public string error { get { return m_done ? m_error : null; } }

		/// <summary>HTTP status of the answer (0 before it or when none came).</summary>
		public long responseCode { get { return Interlocked.Read(ref m_responseCode); } }

		/// <summary>Bytes of the body received so far.</summary>
		public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_downloaded); } }

		/// <summary>Bytes of the body sent.</summary>
		public ulong uploadedBytes
		{
			get { return uploadHandler != null && uploadHandler.data != null && uploadProgress >= 1f ? (ulong)uploadHandler.data.Length : 0UL; }
		}

		/// <summary>Share of the body received: 1 when done, else received / length (0 when the length is unknown).</summary>
		public float downloadProgress
		{
			get
			{
				if (m_done)
					return 1f;
				long expected = Interlocked.Read(ref m_expected);
				if (expected <= 0)
					return 0f;
				return Math.Min(1f, (float)Interlocked.Read(ref m_downloaded) / expected);
			}
		}

		/// <summary>0 until the body has been sent, then 1.</summary>
		public float uploadProgress
		{
			get
			{
				if (m_done)
					return 1f;
				return uploadHandler != null ? uploadHandler.progress : 0f;
			}
		}

		public string GetResponseHeader(string name)
		{
			Dictionary<string, string> headers = m_done ? responseHeaders : null;
			string value;
			return headers != null && name != null && headers.TryGetValue(name, out value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			Dictionary<string, string> headers = m_done ? responseHeaders : null;
			return headers == null ? null : new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
		}

		#endregion

		#region Sending

		/// <summary>
		/// Starts the request; the operation's isDone follows the request's.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be modified");
			operation = new UnityWebRequestAsyncOperation(this);

			if (m_done)
				return operation;

			DownloadHandlerAssetBundle bundle = downloadHandler as DownloadHandlerAssetBundle;
			if (bundle != null && bundle.IsCached)
			{
				// Served from the bundle cache: no download.
				Interlocked.Exchange(ref m_responseCode, 200L);
				bundle.ReceiveBody(new byte[0], this, true);
				responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				m_done = true;
				return operation;
			}

			cts = new CancellationTokenSource();
			if (timeout > 0)
				cts.CancelAfter(TimeSpan.FromSeconds(timeout));
			CancellationToken token = cts.Token;
			task = Task.Run(() => RunAsync(token));
			// The frame loop waits for requests in flight, so game time doesn't run ahead of them.
			EngineLoop.TrackTask(task);
			return operation;
		}

		/// <summary>The engine's older name for SendWebRequest.</summary>
		public UnityWebRequestAsyncOperation Send()
		{
			return SendWebRequest();
		}

		/// <summary>
		/// Stops the request; it ends with the error "Request aborted".
		/// </summary>
		public void Abort()
		{
			if (m_done)
				return;
			m_aborted = true;
			if (cts != null)
			{
				try { cts.Cancel(); }
				catch (ObjectDisposedException) { }
			}
			else
			{
				Fail("Request aborted");
				m_done = true;
			}
		}

		public void Dispose()
		{
			if (!m_done)
				Abort();
			if (downloadHandler != null)
				downloadHandler.Dispose();
			if (uploadHandler != null)
				uploadHandler.Dispose();
		}

		#endregion

		#region Worker

		async Task RunAsync(CancellationToken token)
		{
			byte[] body = null;
			try
			{
				Uri uri = ParseUrl(url);
				if (uri == null)
				{
					Fail("Cannot resolve destination host");
				}
				else if (uri.IsFile)
				{
					body = ReadFile(uri.LocalPath);
				}
				else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
				{
					body = await SendHttpAsync(uri, token).ConfigureAwait(false);
				}
				else
				{
					Fail("Unsupported Protocol");
				}
			}
			catch (OperationCanceledException)
			{
				if (m_aborted)
					Fail("Request aborted");
				else
					Fail("Request timeout");
			}
			catch (HttpRequestException e)
			{
				Fail(e.HttpRequestError == HttpRequestError.NameResolutionError
					? "Cannot resolve destination host"
					: "Cannot connect to destination host");
			}
			catch (IOException)
			{
				Fail("Cannot connect to destination host");
			}
			catch (Exception e)
			{
				Fail("Unknown Error: " + e.Message);
			}
			finally
			{
				if (responseHeaders == null)
					responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (downloadHandler != null)
					downloadHandler.ReceiveBody(body ?? new byte[0], this, !m_networkError && m_error == null);
				CancellationTokenSource source = cts;
				m_done = true;
				if (source != null)
					source.Dispose();
			}
		}

		async Task<byte[]> SendHttpAsync(Uri uri, CancellationToken token)
		{
			using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), uri))
			{
				if (uploadHandler != null && uploadHandler.data != null)
				{
					ByteArrayContent content = new ByteArrayContent(uploadHandler.data);
					content.Headers.ContentType = MediaTypeHeaderValue.Parse(string.IsNullOrEmpty(uploadHandler.contentType) ? "application/octet-stream" : uploadHandler.contentType);
					message.Content = content;
				}
				foreach (KeyValuePair<string, string> header in requestHeaders)
				{
					if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						if (message.Content == null)
							continue;
						message.Content.Headers.Remove(header.Key);
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					else
					{
						message.Headers.Remove(header.Key);
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}

				using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
				{
					if (uploadHandler != null)
						uploadHandler.progress = 1f;

					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						headers[h.Key] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						headers[h.Key] = string.Join(", ", h.Value);
					responseHeaders = headers;

					int status = (int)response.StatusCode;
					Interlocked.Exchange(ref m_expected, response.Content.Headers.ContentLength ?? -1L);

					MemoryStream ms = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
					{
						byte[] buffer = new byte[16384];
						int read;
						while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
						{
							ms.Write(buffer, 0, read);
							Interlocked.Add(ref m_downloaded, read);
						}
					}

					Interlocked.Exchange(ref m_responseCode, status);
					if (status >= 400)
						m_error = "HTTP/" + response.Version.ToString(2) + " " + status + " " + response.ReasonPhrase;
					return ms.ToArray();
				}
			}
		}

		byte[] ReadFile(string path)
		{
			if (!File.Exists(path))
			{
				Fail("Cannot connect to destination host");
				return null;
			}
			byte[] bytes = File.ReadAllBytes(path);
			Interlocked.Exchange(ref m_expected, bytes.LongLength);
			Interlocked.Exchange(ref m_downloaded, bytes.LongLength);
			Interlocked.Exchange(ref m_responseCode, 200L);
			return bytes;
		}

		/// <summary>
		/// Reads the URL; one without a scheme is taken as http, as the engine does.
		/// </summary>
		static Uri ParseUrl(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			Uri uri;
			if (Uri.TryCreate(text, UriKind.Absolute, out uri))
				return uri;
			if (Uri.TryCreate("http://" + text, UriKind.Absolute, out uri))
				return uri;
			return null;
		}

		void Fail(string message)
		{
			m_networkError = true;
			m_error = message;
		}

		#endregion
	}

	/// <summary>
	/// The operation SendWebRequest gives back; a coroutine yielding it resumes when the request
	/// is done.
	/// </summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		/// <summary>The request this operation follows.</summary>
		public UnityWebRequest webRequest { get; internal set; }

		/// <summary>Download progress of the request (1 when done).</summary>
		public new float progress
		{
			get
			{
				base.progress = webRequest.downloadProgress;
				return base.progress;
			}
		}

		protected override bool IsDone()
		{
			bool done = webRequest.isDone;
			base.progress = webRequest.downloadProgress;
			return done;
		}
	}
}
