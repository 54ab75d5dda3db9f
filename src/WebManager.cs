using LitJson;
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

#region Packet data.

public class WebRequest
{
	public long RequestKey { get { return _rk; } }
	public string Motion { get { return _mt; } }
	public string Version { get { return _vr; } }
	public int UserNumber { get { return _un; } }
	public long lastTime { get { return _lt; } }
	public bool IsValid { get { return encryptPostData != null && encryptPostData.Length > 0; } }
	public byte[] wwwForm
	{
		get
		{
			if (this.encryptPostData == null)
			{
				WWWForm tempForm = new WWWForm();
				var tempData = new List<byte>();

				tempForm.AddField("_rk", _rk.ToString());
				tempForm.AddField("_un", _un.ToString());
				tempForm.AddField("_lt", _lt.ToString());
				tempForm.AddField("_mt", _mt);
				tempForm.AddField("_vr", _vr);
				tempData.AddRange(tempForm.data);
				tempData.AddRange(Encoding.UTF8.GetBytes("&&&"));

				for (int i = 0; i < data.Count; i++)
				{
					if (i > 0) tempData.AddRange(Encoding.UTF8.GetBytes("&&"));
					WebRequestBody reqBody = data.Peek(i);
					tempData.AddRange(reqBody.wwwForm);
				}

				byte[] obj = tempData.ToArray();
				EncryptPacket(obj);

				if (Application.isPlaying)
				{
					string requestURL = useSymbolURL ? Define.SERVER.SYMBOL_BASE_URL : Define.SERVER.BASE_URL;
				}
			}

			return this.encryptPostData;
		}
	}

	private void EncryptPacket(byte[] data)
	{
		var key_length = Define.SERVER.ENCRYPT_FIX_KEY.Length;
		var key = new byte[key_length];
		RandomNumberGenerator rng = RandomNumberGenerator.Create();
		rng.GetBytes(key);
		encryptPostData = new byte[(data.Length + (key_length * 2))];

		int i;
		int sum = 0;

		for (i = 0; i < key_length; i++)
		{
			encryptPostData[i + key_length] = (byte)(key[i] ^ (byte)Define.SERVER.ENCRYPT_FIX_KEY[i]);
		}

		for (i = 0; i < data.Length; i++)
		{
			encryptPostData[(i + (key_length * 2))] = (byte)(data[i] ^ key[i % key_length]);
			if (sum > 2000000000) sum = 0; // int.MaxValue 안남도록...
			sum += data[i];
		}

		byte[] sumForm = BitConverter.GetBytes(sum);
		if (BitConverter.IsLittleEndian) Array.Reverse(sumForm);

		for (i = 0; i < key_length; i++)
		{
			encryptPostData[i] = (byte)(sumForm[i] ^ (byte)Define.SERVER.ENCRYPT_FIX_KEY[i]);
		}
	}

	public int RetryCount
	{
		get { return retryCount; }
		set { retryCount = value; }
	}




	public bool Equals(WebRequest x, WebRequest y)
	{
		return (x._rk == y._rk && x._un == y._un && x._lt == y._lt);
	}

	public int GetHashCode(WebRequest obj)
	{
		return 1;
	}

	public void AddBody(WebRequestBody body)
	{
		data.Push(body);
	}

	#region Fields

	long _rk;
	string _mt;
	string _vr;
	int _un;
	long _lt;

	[System.NonSerialized]
	private byte[] encryptPostData;
	[System.NonSerialized]
	private int retryCount;
	[System.NonSerialized]
	public ListQueue<WebRequestBody> data = new ListQueue<WebRequestBody>();
	public bool blockUntilResponse = false;
	public bool useSymbolURL = false;

	#endregion

	public WebRequest(EOpCode opCode)
	{
		_rk = DateTime.Now.Ticks / 100L * 100L + UnityEngine.Random.Range(1, 100);
		_mt = Define.DEVICE.MARTKET_TYPE;
		_vr = Application.version;

		if (opCode > EOpCode.CHECK_VERSION)
		{
			_un = UserPrefs.GetInt(EUserPrefs.USER_NO);
			_lt = UserPrefs.GetLong(EUserPrefs.USER_TOKEN);
		}
	}
}

public class WebRequestBody
{
	public long APIKey { get { return _ak; } }
	public EOpCode OpCode { get { return (EOpCode)_op; } }
	public int SubKey { get { return _sk; } }
	public int RequestTime { get { return _rt; } }

	public byte[] wwwForm
	{
		get
		{
			WWWForm form = new WWWForm();
			form.AddField("_ak", _ak.ToString());
			form.AddField("_op", _op.ToString());
			form.AddField("_sk", _sk.ToString());
			form.AddField("_rt", _rt.ToString());
			foreach (var e in data) form.AddField(e.Key, e.Value.ToString());

			return form.data;
		}
	}

	#region Fields

	long _ak;
	int _op;
	int _sk;
	int _rt;
	Dictionary<string, object> data = new Dictionary<string, object>();

	#endregion

	public WebRequestBody(EOpCode opCode, int subKey)
	{
		_ak = DateTime.Now.Ticks / 100L * 100L + UnityEngine.Random.Range(1, 100);
		_op = (byte)opCode;
		_sk = subKey;
		_rt = Application.isPlaying ? WebManager.ServerTime : 0;
	}

	public void Add(string key, object value)
	{
		data[key] = value;
	}
}

[System.Serializable]
public class WebResponse
{
	public int rs; // return_code
	public long rk; // request_key
	public int st; // server_time
	public WebResponseAPI[] api;
	public string eMsg;

	public EReturnCode ReturnCode { get { return (EReturnCode)rs; } }
	public long RequestKey { get { return rk; } }
	public int ServerTime { get { return st; } }
}

[System.Serializable]
public class WebResponseAPI
{
	public long ak; // api_key
	public int op; // op_code
	public int sk; // sub_key
	public string rd; // response_data

	private Dictionary<string, object> data;

	public long APIKey { get { return ak; } }
	public EOpCode OpCode { get { return (EOpCode)op; } }
	public int SubKey { get { return sk; } }
	public Dictionary<string, object> Data
	{
		get
		{
			if (data != null) return data;

			data = JsonHelper.Deserialize<Dictionary<string, object>>(rd);
			return data;
		}
	}

	public T ToGeneric<T>()
	{
		return JsonHelper.Deserialize<T>(rd);
	}
}

#endregion

public class WebManager : SingletoneObject<WebManager>
{
	private const int TIME_OUT = 10;
	private const int TIME_OUT_RETRY_COUNT = 1;
	private const float REQUEST_BUNDLING_TIME = 0.5f;
	private float fShowLoadingDelay = 0.5f;

	public delegate void WebResponseDelegate(long _apiKey, WebResponseAPI api);
	event WebResponseDelegate OnWebResponse;

	ListQueue<WebRequest> g_qRequest = new ListQueue<WebRequest>();
	ListQueue<WebRequest> g_qRequestBundling = new ListQueue<WebRequest>();
	WebResponseAPI api;

	public ServerData serverData;

	readonly DateTime UtcZero = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	double startTimeStamp;

	bool bApplicationResume;

	int nUserRetryCount;

	double dServerMicroTime;
	double dServerMicroGapTime;

	#region Properties.

	#region Server

	public static EServer ConnectedServer
	{
		get
		{
			EServer eServer = EServer.NONE;

			string serverName = CONNECTED_SERVER_NAME;
			if (!string.IsNullOrEmpty(serverName))
			{
				switch (serverName)
				{
					case "DEV":
						eServer = EServer.DEV;
						break;
					case "QA":
						eServer = EServer.QA;
						break;
					case "ASIA":
						eServer = EServer.ASIA;
						break;
					case "NORTH AMERICA":
						eServer = EServer.NA;
						break;
					default:
						break;
				}
			}

			return eServer;
		}
	}

	public static string CONNECTED_SERVER_NAME
	{
		get { return DevicePrefs.GetString(EDevicePrefs.SERVER, null); }
		set { DevicePrefs.SetString(EDevicePrefs.SERVER, value); }
	}
	public static string CONNECTED_SERVER_URL
	{
		get { return DevicePrefs.GetString(EDevicePrefs.SERVER_URL, null); }
		set { DevicePrefs.SetString(EDevicePrefs.SERVER_URL, value); }
	}
	public static double CONNECTED_SERVER_INITIALIZE_TIME
	{
		get { return DevicePrefs.GetDouble(EDevicePrefs.SERVER_INITIALIZE_TIME, 0); }
		set { DevicePrefs.SetDouble(EDevicePrefs.SERVER_INITIALIZE_TIME, value); }
	}
	public static bool ChangedServer
	{
		get;
		private set;
	}

	#endregion

	public static int ServerTime
	{
		get
		{
			if (WebManager.Instance == null) return 0;
			return Convert.ToInt32(WebManager.Instance.dServerMicroTime);
		}
	}
	public static int ServerTimeGap
	{
		get
		{
			if (WebManager.Instance == null) return 0;
			return (int)WebManager.Instance.dServerMicroGapTime;
		}
	}
	public static double ServerTimeForPregress
	{
		get
		{
			if (WebManager.Instance == null) return 0;
			return WebManager.Instance.dServerMicroTime;
		}
	}
	public int UserRetryCount
	{
		get { return WebManager.Instance.nUserRetryCount; }
	}
	public bool ConnectedInternet
	{
		get
		{
			NetworkReachability nullableNetworkReachability = Application.internetReachability;
			switch (nullableNetworkReachability)
			{
				case NetworkReachability.NotReachable:
					return false;
				default:
					return true;
			}
		}
	}
	public bool ConnectedDeviceInternet
	{
		get
		{
			NetworkReachability nullableNetworkReachability = Application.internetReachability;
			switch (nullableNetworkReachability)
			{
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					return true;
				default:
					return false;
			}
		}
	}
	public bool ConnectedWifi
	{
		get
		{
			NetworkReachability nullableNetworkReachability = Application.internetReachability;
			switch (nullableNetworkReachability)
			{
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					return true;
				default:
					return false;
			}
		}
	}

	#endregion

	public override void Awake()
	{
		base.Awake();

		TimeSpan epochTicks = DateTime.UtcNow - UtcZero;

		startTimeStamp = epochTicks.TotalSeconds - Time.realtimeSinceStartup;
	}
	void Update()
	{
		UpdateServerTime();
	}

	protected override void SceneLoadedEvent(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode SceneMode)
	{
		base.SceneLoadedEvent(scene, SceneMode);

		switch (scene.name)
		{
			case "02.Main":
				fShowLoadingDelay = 1.0f;
				break;
			default:
				fShowLoadingDelay = 0.5f;
				break;
		}
	}

	void UpdateServerTime()
	{
		if (bApplicationResume)
		{
			bApplicationResume = false;
			return;
		}

		TimeSpan epochTicks = DateTime.UtcNow - UtcZero;

		dServerMicroTime = epochTicks.TotalSeconds + ServerTimeGap;
	}

	//-서버 변경 사항 발생(서버 선택, 팝업으로 인한 강제 서버 변경)
	public void ChagneServer(ServerInfo serverInfo)
	{
		string prevServerName = CONNECTED_SERVER_NAME;

		if (string.IsNullOrEmpty(prevServerName) || prevServerName != serverInfo.name)
		{
			Caching.CleanCache();
			DataManager.DBUpdateTime = 0;
			ChangedServer = true;
		}
		else
		{
			ChangedServer = false;
		}

		CONNECTED_SERVER_NAME = serverInfo.name;
		if (CONNECTED_SERVER_NAME.Equals("ASIA"))
		{
			Define.SERVER.BASE_URL = serverInfo.url;
		}
		else if (CONNECTED_SERVER_NAME.Equals("NORTH AMERICA"))
		{
			Define.SERVER.BASE_URL = serverInfo.url;
		}
		else if (CONNECTED_SERVER_NAME.Equals("QA"))
		{
			Define.SERVER.BASE_URL = serverInfo.url;
		}
		else if (CONNECTED_SERVER_NAME.Equals("DEV"))
		{
			Define.SERVER.BASE_URL = serverInfo.url;
		}

		MessageManager.NotifyObservers<string>("CHANGE_SERVER");
	}

	public void RetryRequest()
	{
		if (g_qRequest.Count == 0) return;

		nUserRetryCount++;
		g_qRequest.Peek(0).RetryCount = 0;

		StartCoroutine(_Request(g_qRequest.Peek(0)));
	}

	IEnumerator BunblingRequest(WebRequest request)
	{
		if (request == null || g_qRequestBundling.Contains(request))
		{
			yield break;
		}

		g_qRequestBundling.Push(request);

		yield return new WaitForSeconds(REQUEST_BUNDLING_TIME);

		request = g_qRequestBundling.Pop();
		g_qRequest.Push(request);

		if (g_qRequest.Count == 1)
		{
			StartCoroutine(_Request(request));
		}
	}

	IEnumerator _Request(WebRequest packet, ProgressDelegate progressDelegate = null)
	{
		string uri = packet.useSymbolURL ? Define.SERVER.SYMBOL_BASE_URL : Define.SERVER.BASE_URL;

		using (UnityWebRequest request = UnityWebRequest.Put(uri, packet.wwwForm))
		{
			request.timeout = TIME_OUT;
			request.Send();
			float time = 0f;

			while (request.isDone == false)
			{
				time += Time.deltaTime;
				if (!ConnectedInternet || (time > fShowLoadingDelay && !UIManager.Instance.IsShowLoading))
				{
					UIManager.Instance.ShowLoading();
				}

				yield return null;
			}

			if (UIManager.Instance.IsBlockEvent)
			{
				UIManager.Instance.UnblockEvent();
			}

			if (request.isError || request.responseCode != 200L)
			{
				UnityCustomDebug.HDebug.LogError("Error : {0}, Response Code : {1}", request.error, request.responseCode);

				packet.RetryCount++;
				if (packet.RetryCount >= TIME_OUT_RETRY_COUNT)
				{
					UIManager.Instance.HideLoading();
#if _DEBUG_
					UIDebugNotification.Show(EDebugNotificationType.SERVER, new System.Diagnostics.StackTrace(true));
#else
					UIServerPopup.Show(0);
#endif
				}
				else
				{
					StartCoroutine(_Request(packet));
				}

				yield break;
			}

			UIManager.Instance.HideLoading();
			nUserRetryCount = 0;
			g_qRequest.Pop();

			{
				WebResponse response = JsonHelper.Deserialize<WebResponse>(request.downloadHandler.text);

				if(response == null)
				{
#if _DEBUG_
					UIDebugNotification.Show(EDebugNotificationType.SERVER, new System.Diagnostics.StackTrace(true));
#else
					UIServerPopup.Show(0);
#endif
					if (g_qRequest.Count >= 1 && !g_qRequest.Peek(0).IsValid) StartCoroutine(_Request(g_qRequest.Peek(0)));
					yield break;
				}

				if (response.ReturnCode != EReturnCode.Ok)
				{
					string errMsg = string.Empty;

					UIServerPopup.Show(response.rs, response.eMsg);
					if (g_qRequest.Count >= 1 && !g_qRequest.Peek(0).IsValid) StartCoroutine(_Request(g_qRequest.Peek(0)));
					yield break;
				}
				else
				{ 
					dServerMicroGapTime = response.ServerTime - (DateTime.UtcNow - UtcZero).TotalSeconds;
				}
				for (int i = 0; i < response.api.Length; i++)
				{
					api = response.api[i];
					if (OnWebResponse != null)
						OnWebResponse(api.APIKey, api);
				}
			}

			if (g_qRequest.Count >= 1 && !g_qRequest.Peek(0).IsValid)
			{
				StartCoroutine(_Request(g_qRequest.Peek(0)));
			}
		}
	}

    public WebRequest Request(WebRequestBody data, bool useBundling = false, bool blockUntilResponse = false, bool useSymbolURL = false , ProgressDelegate progressDelegate = null)
	{
		if (data == null) return null;

		WebRequest request = null;

		if (useBundling)
		{
			request = g_qRequestBundling.Peek();

			if (request == null)
			{
				request = new WebRequest(data.OpCode);
                Instance.StartCoroutine(BunblingRequest(request));
            }

			request.AddBody(data);

            if (!request.blockUntilResponse && blockUntilResponse)
			{
                request.blockUntilResponse = blockUntilResponse;
                UIManager.Instance.BlockEvent();
            }

			return request;
		}

		request = new WebRequest(data.OpCode);
        request.useSymbolURL = useSymbolURL;

		if (!request.blockUntilResponse && blockUntilResponse)
        {
            request.blockUntilResponse = blockUntilResponse;
            UIManager.Instance.BlockEvent();
        }
		request.AddBody(data);

		try
		{
			g_qRequest.Push(request);
		}
		catch
		{

		}

		if (g_qRequest.Count == 1)
		{
			Instance.StartCoroutine(_Request(request, progressDelegate));
		}

		return request;
	}
	
	public void OpenURLMarker()
	{
		Application.OpenURL("market://details?id=com.example.games.sampleapp");
	}

	public static void AddListenerWebResponse(IWebResponseHandler listener)
	{
		// 로비씬에서 실행되는 경우 SingletoneObject가 없다.
		if (SingletoneObject<WebManager>.Instance == null) return;

		// 이미 등록되어 있으면 추가하지 않는다.
		if (WebManager.Instance.OnWebResponse != null)
		{
			foreach (var i in WebManager.Instance.OnWebResponse.GetInvocationList())
			{
				if (i.Target.GetHashCode() == listener.GetHashCode())
					return;
			}
		}
		Instance.OnWebResponse += listener.OnWebResponse;
	}

	public static void RemoveListenerWebResponse(IWebResponseHandler listener)
	{
		// 로비씬에서 실행되는 경우 SingletoneObject가 없다.
		if (SingletoneObject<WebManager>.Instance == null) return;
		Instance.OnWebResponse -= listener.OnWebResponse;
	}

	public void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			bApplicationResume = true;
			Operation.RefreshServerTime();
		}
	}
}
