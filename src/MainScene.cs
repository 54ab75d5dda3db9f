/*
 * Runs the startup sequence: server choice, bundle download and load, config sync, login,
 * user-data fetch and map drawing, then a fade into the game scene. Each stage is an EStep value
 * entered through SetStep, which shows its name and starts its work. A stage ends either in a web
 * reply routed by OnWebResponse or in a MessageManager message registered in OnEnable, and that
 * handler calls SetStep for the next stage. SetProgress fills the progress bar for bundle work, UI
 * preload and the final scene load. User data is fetched as many parallel requests, and a counter
 * of outstanding replies decides when drawing starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using uTools;
using JsonFx.Json;

public class MainScene : BaseScene
{
	#region DefineVariable
	/// <summary>
	/// Startup stages. The handlers that call SetStep decide which stage comes next, not the
	/// numeric order, and SHOW_TERM is entered only for the ASIA server.
	/// </summary>
	private enum EStep
	{
		SERVER_ADDRESS_CHECK,
		SHOW_SELECT_SERVER_POPUP,
		SHOW_TERM,
		BUNDLE_CHECK,
		BUNDLE_DOWNLOAD_CONFIRM,
		BUNDLE_DOWNLOAD,
		BUNDLE_LOAD,
		CFG_CHECK,
		CFG_DOWNLOAD,
		ACCOUNT_CHECK,
		CREATE_ACCOUNT,
		LOGIN,
		USER_BASE,
		UI_PRELOAD,
		MAP_CREATE,
		BUILDING_CREATE,
		DRAGON_CREATE,
		ANIMAL_CREATE,
		NPC_CREATE,
		MONSTER_CREATE,
		END
	}

	/** Variable */
	private EStep eCurrStep;
	/// <summary>
	/// Maps each config table name to its stamp. DataManager.CheckDB fills it with the tables to
	/// download, and the download stage ends when it is empty.
	/// </summary>
	private Dictionary<string, int> dtDownloadCfg = new Dictionary<string, int>();
	/// <summary>
	/// Update time read from the config check. It is written to DataManager.DBUpdateTime only after
	/// every listed table has been downloaded.
	/// </summary>
	private int nCurrCfgUpdateTime;
	/// <summary>
	/// Number of user-data replies still outstanding. Each request raises it by one and each reply
	/// lowers it by one, and UI_PRELOAD starts when it returns to zero.
	/// </summary>
	private int nUserDataCheckCount;
	/// <summary>
	/// Number of tables requested in the current download, used as the denominator when reporting
	/// progress.
	/// </summary>
	private int nCfgDownCount;
	[Header("[MainScene]")]
	public Image imgProgress;
	public Text txtProgress;
	public Text txtBundleDownload;
	public Text txtVersion;
	public RectTransform rtCanvasBack;
	public UserLogin m_UserLogin;
	/// <summary>
	/// Last fraction written to the progress bar, from 0 to 1.
	/// </summary>
	private float totalProgress;
	/// <summary>
	/// Bundle seen in the previous progress callback. When the current bundle differs, the previous
	/// bundle's full size is added to m_dCurrSize.
	/// </summary>
	private AssetBundleInfo prevAssetBundleInfo;
	/// <summary>
	/// Size of the bundles already finished in this download.
	/// </summary>
	private double m_dCurrSize;
	/// <summary>
	/// Total download size, taken from the DOWNLOAD_CONFIRM_BUNDLE message payload.
	/// </summary>
	private double m_dTotalSize;

	/// <summary>
	/// Social platform and ID chosen at login. They are kept here so the FindAccount and
	/// CreateAccount requests sent later from the reply handlers can reuse them.
	/// </summary>
	private ESocial SelectLoginType;
	private string LoginID;
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Observers are registered by method-name string, so each string must match a method of this
	/// class exactly.
	/// </summary>
	protected override void OnEnable()
	{
		Input.multiTouchEnabled = false;

		base.OnEnable();

		MessageManager.AddObserver("CHANGE_SERVER", "SelectChangeServer", this.gameObject);
		MessageManager.AddObserver("DOWNLOAD_CONFIRM_BUNDLE", "BundleDownloadConfirm", this.gameObject);
		MessageManager.AddObserver("DOWNLOAD_BUNDLE", "BundleDownload", this.gameObject);
		MessageManager.AddObserver("LOAD_BUNDLE", "BundleLoad", this.gameObject);
		MessageManager.AddObserver("LOAD_COMPLETE_BUNDLE", "LoadCompleteBundle", this.gameObject);
		MessageManager.AddObserver("UI_PRELOAD_COMPLETE", "UIPreloadComplete", this.gameObject);

		MessageManager.AddObserver("MAP_CREATE_COMPLETE", "MapCreateComplete", this.gameObject);
		MessageManager.AddObserver("MAP_DRAW_BUILDING_COMPLETE", "MapDrawBuildingComplete", this.gameObject);
		MessageManager.AddObserver("MAP_DRAW_DRAGON_COMPLETE", "MapDrawDragonComplete", this.gameObject);
		MessageManager.AddObserver("MAP_DRAW_ANIMAL_COMPLETE", "MapDrawAnimalComplete", this.gameObject);
		MessageManager.AddObserver("MAP_DRAW_NPC_COMPLETE", "MapDrawNpcComplete", this.gameObject);
		txtVersion.text = Application.version;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Undoes, for this object, the registrations made in OnEnable.
		MessageManager.RemoveObserver(this.gameObject);
	}

	private void Start()
	{
		SocialManager.Instance.GetFireBaseToken();
		// Facebook 사용
		SocialManager.Instance.Activate();

		// Starts the chain. Every later stage follows from a reply or a message.
		SetStep(EStep.SERVER_ADDRESS_CHECK);
	}
	#endregion

	#region Network
	/// <summary>
	/// Routes each reply to its handler by opcode and sub-key after the base handling. Pairs not
	/// listed here are ignored, and Account 4 and Event 2 are matched but do nothing.
	/// </summary>
	public override void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		base.OnWebResponse(_apiKey, api);

		switch (api.OpCode)
		{
			case EOpCode.Initialize:
				switch (api.SubKey)
				{
					case 0:	ResCheckServerAddress(api.Data);	break;
					case 1:	ResCheckConfig(api.Data);			break;
					case 2:	ResDownConfig(api.Data);			break;
				}
				break;
			case EOpCode.Account:
				switch (api.SubKey)
				{
					case 1: ResAccountCreate(api.Data);		break;
					case 2:	ResLogin(api.Data);				break;
					case 3:	ResFindAccount(api.Data);		break;
					case 4:									break;
					// Stores the account number and registration time from this reply, then loads
					// the scene named MAIN.
					case 99:
					{
						UserPrefs.SetInt(EUserPrefs.USER_NO, (int)api.Data["uNo"]);
						UserPrefs.SetInt(EUserPrefs.USER_REGIST_TIME, (int)api.Data["rt"]);
						SingletoneObject<HSceneManager>.Instance.LoadLevel(ESceneName.MAIN, null);
						break;
					}
				}
				break;
			case EOpCode.UserBase:
				switch (api.SubKey)
				{
					case 1:
						ResUserBase(api.Data);
						break;
				}
				break;
			case EOpCode.Map:
				switch (api.SubKey)
				{
					case 1:
						ResMapData(api.Data);
						break;
				}
				break;
			case EOpCode.Storage:
				switch (api.SubKey)
				{
					case 1:
						ResStorage(api.Data);
						break;
				}
				break;
			case EOpCode.Building:
				switch (api.SubKey)
				{
					case 1:
						ResBuilding(api.Data);
						break;
				}
				break;
			case EOpCode.Dragon:
				switch (api.SubKey)
				{
					case 1:
						ResDragon(api.Data);
						break;
					case 8:
						ResDragonManagement(api.Data);
						break;
				}
				break;
			case EOpCode.Hatch:
				switch (api.SubKey)
				{
					case 1:
						ResHatch(api.Data);
						break;
				}
				break;
			case EOpCode.Airfield:
				switch (api.SubKey)
				{
					case 1:
						ResDock(api.Data);
						break;
				}
				break;
			case EOpCode.Animal:
				switch (api.SubKey)
				{
					case 1:
						ResAnimalCenter(api.Data);
						break;
				}
				break;
			case EOpCode.Achieve:
				switch (api.SubKey)
				{
					case 1:
						ResAchieve(api.Data);
						break;
					case 4:
						ResStatistics(api.Data);
						break;
				}
				break;
			case EOpCode.Social:
				switch (api.SubKey)
				{
					case 1:
						ResFriendList(api.Data);
						break;
				}
				break;
			case EOpCode.Quest:
				switch (api.SubKey)
				{
					case 1:
						ResQuest(api.Data);
						break;
					case 2:
						ResNewQuest(api.Data);
						break;
				}
				break;
			case EOpCode.Daily:
				switch (api.SubKey)
				{
					case 1:
						ResDaily(api.Data);
						break;
				}
				break;
			case EOpCode.Event:
				switch (api.SubKey)
				{
					case 1:
						ResEventData(api.Data);
						break;
					case 2:
						break;
				}
				break;
			case EOpCode.Post:
				switch (api.SubKey)
				{
					case 1:
						ResPost(api.Data);
						break;
				}
				break;
			case EOpCode.Bank:
				switch (api.SubKey)
				{
					case 1:
						ResBank(api.Data);
						break;
				}
				break;
			case EOpCode.Market:
				switch (api.SubKey)
				{
					case 1:
						ResMarket(api.Data);
						break;
				}
				break;
			case EOpCode.Delivery:
				switch (api.SubKey)
				{
					case 1:
						ResDelivery(api.Data);
						break;
				}
				break;
		}
	}
	#endregion

	/// <summary>
	/// Runs when the END fade finishes. Buttons are refreshed before the GAME load starts, and
	/// SetProgress keeps filling the bar during that load.
	/// </summary>
	public override void LoadNextLevel()
	{
		base.LoadNextLevel();

		UserManager.Instance.RefreshButtons();
		// Scene 전환을 제일 마지막에 해준다.
		LoadLevel(ESceneName.GAME, SetProgress);
	}

	/// <summary>
	/// Progress callback. nMaxCount is the item count, nCurrentIndex is the zero-based item in
	/// progress and fProgress is that item's own fraction. The download stage shows sizes and the
	/// load stage shows an item count.
	/// </summary>
	private void SetProgress(int nMaxCount, int nCurrentIndex, float fProgress)
	{
		if (eCurrStep == EStep.BUNDLE_DOWNLOAD)
		{
			var currAssetBundleInfo = ResourceManager.AssetBundleInfo;
			var bundleName = string.Format(Define.SERVER.BUNDLE_BASE_URL, Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING, Application.version, currAssetBundleInfo.name);

			// A bundle already cached needs no download, so the size text is cleared.
			if (Caching.IsVersionCached(bundleName, currAssetBundleInfo.version))
			{
				txtBundleDownload.text = string.Empty;
			}
			else
			{
				// The first uncached bundle seeds the comparison.
				if (prevAssetBundleInfo == null) prevAssetBundleInfo = currAssetBundleInfo;

				// When the bundle changes, the previous one is finished and its full size moves
				// into the completed total. Example: with a 2 MB bundle done and a 3 MB bundle at
				// 0.5, the text shows 3.5 MB of the total.
				if (prevAssetBundleInfo != currAssetBundleInfo)
				{
					m_dCurrSize += prevAssetBundleInfo.size;
					prevAssetBundleInfo = currAssetBundleInfo;
				}

				txtBundleDownload.text = string.Format("{0}/{1}",
														CommonHelper.GetFileSize(m_dCurrSize + (currAssetBundleInfo.size * fProgress)),
														CommonHelper.GetFileSize(m_dTotalSize));
			}
		}
		else if (eCurrStep == EStep.BUNDLE_LOAD)
		{
			// Shown one-based: index 2 of 5 displays 3/5.
			txtBundleDownload.text = string.Format("{0}/{1}", nCurrentIndex + 1, nMaxCount);
		}

		// Progress 계산
		if (nCurrentIndex < nMaxCount)
		{
			// Adds the completed items to the current item's share. Example: 4 items, index 1 and
			// fProgress 0.5 give 0.25 + 0.125 = 0.375. An index at or past the count means the bar
			// is full.
			totalProgress = ((1f / nMaxCount) * nCurrentIndex) + (fProgress / nMaxCount);
		}
		else
		{
			totalProgress = 1.0f;
		}

		// Progress UI Update
		if (UIHelper.IsActiveInHierarchy(imgProgress) == true) imgProgress.fillAmount = totalProgress;
	}

	/// <summary>
	/// Records the stage, shows its name, hides the bundle text except in the download and load
	/// stages, and starts that stage's work.
	/// </summary>
	private void SetStep(EStep eStep)
	{
		eCurrStep = eStep;
		txtProgress.text = eCurrStep.ToString();

		UIHelper.SetActive(txtBundleDownload, false);

		switch (eCurrStep)
		{
			case EStep.SERVER_ADDRESS_CHECK:		ReqCheckServerAddress();			break;
			case EStep.SHOW_SELECT_SERVER_POPUP:	ShowServerPopup();					break;
			case EStep.SHOW_TERM:					ShowTermPopup();					break;
			case EStep.BUNDLE_CHECK:				CheckBundle();						break;
			case EStep.BUNDLE_DOWNLOAD_CONFIRM:		DownloadConfirmBundle();			break;
			case EStep.BUNDLE_DOWNLOAD:             	UIHelper.SetActive(txtBundleDownload, true);    DownloadBundle();       break;
			case EStep.BUNDLE_LOAD:					UIHelper.SetActive(txtBundleDownload, true);	LoadBundle();			break;
			case EStep.CFG_CHECK:					ReqCheckConfig();					break;
			case EStep.CFG_DOWNLOAD:				ReqDownConfig();					break;
			case EStep.ACCOUNT_CHECK:				CheckDefaultID();					break;
			case EStep.CREATE_ACCOUNT:				CreateAccount();					break;
			case EStep.LOGIN:						ReqLogin();							break;
			case EStep.USER_BASE:					ReqUserBase();						break;
			case EStep.UI_PRELOAD:					SingletoneObject<UIManager>.Instance.PreloadUI(SetProgress);					break;
			case EStep.MAP_CREATE:					SingletoneObject<MapManager>.Instance.DrawMap(UserManager.USER);				break;
			case EStep.BUILDING_CREATE:				SingletoneObject<MapManager>.Instance.DrawBuildings(UserManager.USER);		break;
			case EStep.DRAGON_CREATE:				SingletoneObject<MapManager>.Instance.DrawDragons(UserManager.USER);			break;
			case EStep.ANIMAL_CREATE:				SingletoneObject<MapManager>.Instance.DrawAnimal(UserManager.USER);			break;
			case EStep.NPC_CREATE:					SingletoneObject<MapManager>.Instance.DrawNpc(UserManager.USER);				break;
			// No drawing call is made here; this stage passes straight on to END.
			case EStep.MONSTER_CREATE:				MapDrawMonsterComplete();			break;
			// Hides the bottom buttons, quest and event objects before the one-second fade, which
			// then calls LoadNextLevel.
			case EStep.END:
				UserManager.Instance.HideBottomButtons();
				UserManager.Instance.HideQuestObject();
				UserManager.Instance.HideEventObject();
				SingletoneObject<UIManager>.Instance.FadeOut(LoadNextLevel, 1.0f);
				break;
		}
	}

	private void ReqCheckServerAddress()
	{
		Operation.ServerAddress();
	}

	/// <summary>
	/// Stores the server list. With no remembered server the user picks one; otherwise the entry
	/// with the matching name is applied to WebManager and GameManager. That second branch sets no
	/// step itself.
	/// </summary>
	private void ResCheckServerAddress(Dictionary<string, object> data)
	{
		SingletoneObject<WebManager>.Instance.serverData = CommonHelper.ObjectToGenericType<ServerData>(data);

		if (WebManager.ConnectedServer == EServer.NONE)
		{
			SetStep(EStep.SHOW_SELECT_SERVER_POPUP);
		}
		else
		{
			ServerInfo serverInfo = null;

			switch (WebManager.ConnectedServer)
			{
				case EServer.DEV:	serverInfo = SingletoneObject<WebManager>.Instance.serverData.server.Find(server => server.name.Equals("DEV"));				break;
				case EServer.QA:	serverInfo = SingletoneObject<WebManager>.Instance.serverData.server.Find(server => server.name.Equals("QA"));				break;
				case EServer.ASIA:	serverInfo = SingletoneObject<WebManager>.Instance.serverData.server.Find(server => server.name.Equals("ASIA"));				break;
				// NA is matched by the full name "NORTH AMERICA", not by its enum name.
				case EServer.NA:	serverInfo = SingletoneObject<WebManager>.Instance.serverData.server.Find(server => server.name.Equals("NORTH AMERICA"));		break;
			}

			SingletoneObject<WebManager>.Instance.ChagneServer(serverInfo);
            SingletoneObject<GameManager>.Instance.ChagneServer(serverInfo);
		}
	}

	/// <summary>
	/// If a server is already set, it moves on the same way a CHANGE_SERVER message would.
	/// </summary>
	private void ShowServerPopup()
	{
		if (WebManager.ConnectedServer == EServer.NONE)
		{
			UIServerSelection.Show();
		}
		else
		{
			SelectChangeServer();
		}
	}

	/// <summary>
	/// A stored TERMS flag skips the popup. Otherwise the terms UI moves on to BUNDLE_CHECK through
	/// its callback.
	/// </summary>
	private void ShowTermPopup()
	{
		if(DevicePrefs.GetBool(EDevicePrefs.TERMS, false) == true)
		{
			SetStep(EStep.BUNDLE_CHECK);
		}
		else
		{
			SingletoneObject<UIManager>.Instance.Show<UITerms>().SetData( () =>
			{
				SetStep(EStep.BUNDLE_CHECK);
			} );
		}
		
	}

	/// <summary>
	/// Sends one download request per pending table, all at once. ResDownConfig counts the replies
	/// down.
	/// </summary>
	private void ReqDownConfig()
	{
		// Keys and Values of one unchanged Dictionary enumerate in the same order, so name[i] and
		// stamp[i] belong together.
		List<string> name = dtDownloadCfg.Keys.ToList();
		List<int> stamp = dtDownloadCfg.Values.ToList();
		nCfgDownCount = dtDownloadCfg.Count;
		for (int i = 0; i < nCfgDownCount; ++i)
		{
			string strName = name[i];
			int nStamp = stamp[i];

			Operation.CfgDownload(strName, nStamp);
		}
	}

	/// <summary>
	/// Applies one downloaded table, and a false result quits the app. Example: with 5 requested
	/// and 3 left, it reports index 2 of 5. When none are left, the held update time is committed
	/// and ACCOUNT_CHECK begins.
	/// </summary>
	private void ResDownConfig(Dictionary<string, object> data)
	{
		bool bReturn = DataManager.UpdateDB(data, ref dtDownloadCfg);
		if (bReturn == true)
		{
			// Progress 계산
			SetProgress(nCfgDownCount, nCfgDownCount - dtDownloadCfg.Count, dtDownloadCfg.Count / nCfgDownCount);
			if (dtDownloadCfg.Count == 0)
			{
				DataManager.DBUpdateTime = nCurrCfgUpdateTime;
				SetStep(EStep.ACCOUNT_CHECK);
			}
		}
		else
		{
			Application.Quit();
		}
	}

	private void ReqCheckConfig()
	{
		Operation.CfgCheck();
	}

	/// <summary>
	/// Null data means there is no table list to check, so the server's last time is adopted at
	/// once. Otherwise CheckDB fills dtDownloadCfg, and an empty result skips downloading. A false
	/// result quits the app.
	/// </summary>
	private void ResCheckConfig(Dictionary<string, object> data)
	{
		CheckDBList info = CommonHelper.ObjectToGenericType<CheckDBList>(data);
		if (info.data == null)
		{
			DataManager.DBUpdateTime = info.last;
			SetStep(EStep.ACCOUNT_CHECK);
			return;
		}
		bool bReturn = DataManager.CheckDB(info.data, ref dtDownloadCfg);
		if (bReturn == true)
		{
			// Held back until the downloads finish; ResDownConfig commits it.
			nCurrCfgUpdateTime = (int)data["last"];
			if (dtDownloadCfg.Count == 0)
			{
				DataManager.DBUpdateTime = info.last;
				SetStep(EStep.ACCOUNT_CHECK);
			}
			else
			{
				SetStep(EStep.CFG_DOWNLOAD);
			}
		}
		else
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// The bundle stages advance only through the messages registered in OnEnable, from
	/// DOWNLOAD_CONFIRM_BUNDLE up to LOAD_COMPLETE_BUNDLE.
	/// </summary>
	private void CheckBundle()
	{
		SingletoneObject<ResourceManager>.Instance.LoadBundleList();
	}

	private void DownloadConfirmBundle()
	{
		UIBundleDownloadConfirm.Show(m_dTotalSize);
	}

	private void DownloadBundle()
	{
		SingletoneObject<ResourceManager>.Instance.DownloadAllBundle(null, SetProgress);
	}

	private void LoadBundle()
	{
		SingletoneObject<ResourceManager>.Instance.LoadAllBundle(null, SetProgress);
	}

	/// <summary>
	/// A stored user number of 0 means no account is saved on this device.
	/// </summary>
	private void CheckDefaultID()
	{
		if (UserPrefs.GetInt(EUserPrefs.USER_NO) == 0)
		{
			// 만약 User Info가 없다면 게임 최초 실행이므로 로그인 UI를 띄워준다.
			SetStep(EStep.CREATE_ACCOUNT);
		}
		else
		{
			SetStep(EStep.LOGIN);
		}
	}

	private void CreateAccount()
	{
		// 최초 실행시 Local Notification 을 켜준다.
		for (int i = 0; i < 9; i++)
		{
			// Casts 0 through 8 to EPushType, enabling those nine push types.
			SingletoneObject<LocalNotificationManager>.Instance.SetLocalNotificationState((EPushType)i, true);
		}

		// 유저 계정이 없으므로 생성 UI를 띄워준다.
		UIHelper.SetActive(m_UserLogin, true);

		// 여기서 UIManager Touch Block 을 풀어준다.
		SingletoneObject<UIManager>.Instance.UnblockEvent();
	}
	
	/// <summary>
	/// Called from outside with the chosen platform. The social login reports back through
	/// CheckUserID.
	/// </summary>
	public void SetLoginType(ESocial type)
	{
        SelectLoginType = type;
        SocialManager.Instance.SocialLogin(SelectLoginType, CheckUserID, null);
    }

    /// <summary>
    /// An empty ID shows an auth error and clears the prefs when it is dismissed. A valid ID clears
    /// the stored prefs before the account lookup, so no previous user number survives.
    /// </summary>
    public void CheckUserID(string ID)
    {
        if (String.IsNullOrEmpty(ID))
        {
            UIAlert.Show(Localize.GetValue("TXT_AUTH_ERROR", false), Localize.GetValue("MSG_AUTH_ERROR", false), "BTN_OK", delegate () {
                UserPrefs.DeleteAll();
            }, false, false);

            return;
        }

        UserPrefs.DeleteAll();

        LoginID = ID;

        Operation.FindAccount(SelectLoginType, LoginID, SocialManager.Instance.ADID);
    }

	/// <summary>
	/// Accepts two shapes: a nested "user" object, as in the data ResFindAccount passes, or flat
	/// uNo and rt values. Either way LOGIN follows.
	/// </summary>
	private void ResAccountCreate(Dictionary<string, object> data)
	{
		// User No 와 가입시간을 넣어준다. 
		if (data.ContainsKey("user"))
		{
			AfterUserInfo user = CommonHelper.ObjectToGenericType<AfterUserInfo>(data["user"]);
			UserPrefs.SetInt(EUserPrefs.USER_NO, user.uNo);
			UserPrefs.SetInt(EUserPrefs.USER_REGIST_TIME, user.rt);
		}
		else
		{
			UserPrefs.SetInt(EUserPrefs.USER_NO, (int)data["uNo"]);
			UserPrefs.SetInt(EUserPrefs.USER_REGIST_TIME, (int)data["rt"]);
		}

		SetStep(EStep.LOGIN);
	}

	/// <summary>
	/// Title music starts before the login request is sent.
	/// </summary>
	private void ReqLogin()
	{
		SoundManager.Load();
		SoundManager.PlayBGM("BGM_TITLE_SHORT", false);

		Operation.Login();
	}

	/// <summary>
	/// Saves the user number and login token. "acc" is optional; when it is absent, the platform
	/// list is left unchanged.
	/// </summary>
	private void ResLogin(Dictionary<string, object> data)
	{
		UIHelper.SetActive(m_UserLogin, false);

		// 여기서 UIManager Touch Block 을 풀어준다.
		SingletoneObject<UIManager>.Instance.UnblockEvent();

		UserPrefs.SetInt(EUserPrefs.USER_NO, (int)data["uNo"]); 
		UserPrefs.SetLong(EUserPrefs.USER_TOKEN, (long)data["lt"]); 
		
		if (data.ContainsKey("acc")) 
		{
			UserManager.UserLoginPlatformList = CommonHelper.ObjectToGenericType<List<LoginPlatform>>(data["acc"]);
		}
		
		SetStep(EStep.USER_BASE);
	}

	/// <summary>
	/// Null data means no account exists for this ID, so one is created. Otherwise the user chooses
	/// between the found account, which is stored through ResAccountCreate, and a new one.
	/// </summary>
	private void ResFindAccount(Dictionary<string, object> data)
	{
		if (data == null)
		{
			Operation.CreateAccount(SelectLoginType, LoginID, SocialManager.Instance.ADID);
		}
		else
		{
			SingletoneObject<UIManager>.Instance.UnblockEvent();
			AfterUserInfo userInfo = CommonHelper.ObjectToGenericType<AfterUserInfo>(data["user"]);

			SingletoneObject<UIManager>.Instance.Show<ConnectUserPopup>().SetInfo(true, userInfo, () => { ResAccountCreate(data); }, () => { Operation.CreateAccount(SelectLoginType, LoginID, SocialManager.Instance.ADID); });
		}
	}

	/// <summary>
	/// Resets user, map and animal state before the fetch, so the replies fill cleared state, then
	/// counts the user-info request as outstanding.
	/// </summary>
	private void ReqUserBase()
	{
		UserManager.USER.Init();
		SingletoneObject<MapManager>.Instance.Init();
		SingletoneObject<AnimalController>.Instance.AllInitDataAnimals();
		// 유저 정보를 가지고 온다.
		Operation.UserInfo();
		ReqUserDataCheckCount();
	}

	/// <summary>
	/// Sends one counted request per event in the list set from the user base. A null list adds
	/// none.
	/// </summary>
	private void ReqEventData()
	{
		List<EventInfo> data = UserManager.USER.m_Event.event_data;
		if (data == null)
		{
			return;
		}
		for (int i = 0; i < data.Count; ++i)
		{
			Operation.Event(data[i].eNo, true);
			ReqUserDataCheckCount();
		}
		
	}

	/// <summary>
	/// Updates the matching event's day and stat, rebuilds the event items, and removes the event
	/// once its day reaches 8. An unmatched eNo still counts down.
	/// </summary>
	private void ResEventData(Dictionary<string, object> data)
	{
		EventInfo info = UserManager.USER.m_Event.event_data.Find(item => item.eNo == Convert.ToInt32(data["eNo"]));
		if (info != null)
		{
			info.day = Convert.ToInt32(data["day"]);
			info.stat = Convert.ToInt32(data["stat"]);
		}
		SingletoneObject<UserManager>.Instance.MakeEventItemInfo();

		// Day 8일때 소멸한다
		const int EndDate = 8;
		if (info != null && info.day == EndDate)
		{
			UserManager.USER.RemoveEventItem(info);
		}
		
		ResUserDataCheckCount();
	}

	/// <summary>
	/// Sends the seventeen detail requests, each one counted. The final decrement settles the count
	/// taken in ReqUserBase and comes after all the increments. Example: from 1, plus 17, plus 2
	/// events, minus 1 leaves 19 replies to wait for.
	/// </summary>
	private void ResUserBase(Dictionary<string, object> data)
	{
		SingletoneObject<UserManager>.Instance.SetUserBase(data);

		// Map 정보를 가지고 온다.
		Operation.MapData();
		ReqUserDataCheckCount();
		// Storage 정보를 가지고 온다.
		Operation.Storage(false);
		ReqUserDataCheckCount();
		// 건물 정보를 가지고 온다.
		Operation.Building();
		ReqUserDataCheckCount();
		// 드래곤 정보를 가지고 온다.
		Operation.Dragon(null, 1);
		ReqUserDataCheckCount();
		// 드래곤 관리 정보를 가지고 온다.
		Operation.DragonManagement();
		ReqUserDataCheckCount();
		// 부화 정보를 가지고 온다.
		Operation.Hatch(0);
		ReqUserDataCheckCount();
		// 항구 정보를 가지고 온다.
		Operation.Airfield();
		ReqUserDataCheckCount();
		// 동물 정보를 가지고 온다.
		Operation.Animal();
		ReqUserDataCheckCount();
		// 업적 정보를 가지고 온다. 
		Operation.Achieve(true);
		ReqUserDataCheckCount();
		// Statistics 정보를 가지고 온다
		Operation.Statistics(true);
		ReqUserDataCheckCount();
		// 친구 정보 가지고 온다.
		Operation.SocialFriendList(true);
		ReqUserDataCheckCount();
		// 퀘스트 정보를 가지고 온다.
		Operation.Quest(true);
		ReqUserDataCheckCount();
		// 데일리 정보를 가지고 온다.
		Operation.Daily(true);
		ReqUserDataCheckCount();
		//Post 정보를 가지고 온다.
		Operation.Post();
		ReqUserDataCheckCount();
		//Bank 정보를 가지고 온다.
		Operation.Bank();
		ReqUserDataCheckCount();
		// The market's boxes, which UIMarket reads when it opens.
		Operation.Market();
		ReqUserDataCheckCount();
		// The delivery orders, which UIDelivery lists.
		Operation.Delivery();
		ReqUserDataCheckCount();
		//event
		ReqEventData();
		ResUserDataCheckCount();
	}

	/// <summary>
	/// This handler and the ones below each store their part of the user data and count one reply
	/// down.
	/// </summary>
	private void ResMapData(Dictionary<string, object> data)
	{
		UserManager.USER.SetMapData(data);
		ResUserDataCheckCount();
	}

	private void ResStorage(Dictionary<string, object> data)
	{
		UserManager.USER.SetUserStorage(data);
		ResUserDataCheckCount();
	}

	private void ResBuilding(Dictionary<string, object> data)
	{
		UserManager.USER.SetBuilding(data);
		ResUserDataCheckCount();
	}

	private void ResDragon(Dictionary<string, object> data)
	{
		UserManager.USER.SetDragon(data);
		ResUserDataCheckCount();
	}

	private void ResDragonManagement(Dictionary<string, object> data)
	{
		SingletoneObject<DragonController>.Instance.SetDragonManagementInfo(CommonHelper.ObjectToGenericType<DragonManagementInfo>(data));
		ResUserDataCheckCount();
	}

	private void ResHatch(Dictionary<string, object> data)
	{
		UserManager.USER.SetHatch(data);
		ResUserDataCheckCount();
	}

	private void ResDock(Dictionary<string, object> data)
	{
		// Only the "dock" list of the reply is kept.
		UserManager.USER.airfieldInfo = CommonHelper.ObjectToGenericType<List<AirfieldShipInfo>>(data["dock"]);
		ResUserDataCheckCount();
	}

	private void ResAnimalCenter(Dictionary<string, object> data)
	{
		UserManager.USER.SetAnimal(data);

		ResUserDataCheckCount();
	}

	private void ResAchieve(Dictionary<string, object> data)
	{
		UserManager.USER.SetAchieve(data);
		ResUserDataCheckCount();
	}

	private void ResStatistics(Dictionary<string, object> data)
	{
		UserManager.USER.SetStatistics(data);
		ResUserDataCheckCount();
	}

	private void ResFriendList(Dictionary<string, object> data)
	{
		UserManager.USER.SetFriendList(data);
		ResUserDataCheckCount();
	}

	private void ResDaily(Dictionary<string, object> data)
	{
		UserManager.USER.SetDaily(data);
		ResUserDataCheckCount();
	}
	
	private void ResPost(Dictionary<string, object> data)
	{
		UserManager.USER.SetPost(data);
        ResUserDataCheckCount();
    }

	private void ResQuest(Dictionary<string, object> data)
	{
		UserManager.USER.SetQuest(data);
		ResUserDataCheckCount();
	}

	private void ResNewQuest(Dictionary<string, object> data)
	{
		UserManager.USER.AddQuest(data);
		ResUserDataCheckCount();
	}

	private void ResBank(Dictionary<string, object> data)
	{
		UserManager.USER.SetBank(data);
		ResUserDataCheckCount();
	}

	private void ResMarket(Dictionary<string, object> data)
	{
		UserManager.USER.SetMarketInfo(data);
		ResUserDataCheckCount();
	}

	private void ResDelivery(Dictionary<string, object> data)
	{
		UserManager.USER.SetDelivery(data);
		ResUserDataCheckCount();
	}

	private void InitUserDataCheckCount()
	{
		nUserDataCheckCount = 0;
	}

	private void ReqUserDataCheckCount()
	{
		nUserDataCheckCount++;
	}

	/// <summary>
	/// The next stage starts each time the count lands exactly on zero.
	/// </summary>
	private void ResUserDataCheckCount()
	{
		nUserDataCheckCount--;
		if (nUserDataCheckCount == 0)
		{

			SetStep(EStep.UI_PRELOAD);
		}
	}

	#region MessageManager
	/// <summary>
	/// CHANGE_SERVER handler. Only ASIA goes to the terms stage; other servers go straight to the
	/// bundle check.
	/// </summary>
	private void SelectChangeServer()
	{
		if (WebManager.ConnectedServer == EServer.ASIA)
		{
			SetStep(EStep.SHOW_TERM);
		}
		else
		{
			SetStep(EStep.BUNDLE_CHECK);
		}
	}

	/// <summary>
	/// A null payload is ignored. Otherwise the payload is the total download size shown by the
	/// confirm popup.
	/// </summary>
	private void BundleDownloadConfirm(object param = null)
	{
		if (param == null) return;

		m_dTotalSize = Convert.ToDouble(param);

		SetStep(EStep.BUNDLE_DOWNLOAD_CONFIRM);
	}

	private void BundleDownload()
	{
		SetStep(EStep.BUNDLE_DOWNLOAD);
	}

	private void BundleLoad()
	{
		SetStep(EStep.BUNDLE_LOAD);
	}

	private void LoadCompleteBundle()
	{
		SetStep(EStep.CFG_CHECK);
	}

	/// <summary>
	/// This handler and the completion handlers below each start the next drawing stage in turn:
	/// map, buildings, dragons, animals, NPCs, then monsters.
	/// </summary>
	private void UIPreloadComplete()
	{
		SetStep(EStep.MAP_CREATE);
	}

	private void MapCreateComplete()
	{
		SetStep(EStep.BUILDING_CREATE);
	}
	
	private void MapDrawBuildingComplete()
	{
		SetStep(EStep.DRAGON_CREATE);
	}
	
	private void MapDrawDragonComplete()
	{
		SetStep(EStep.ANIMAL_CREATE);
	}

	private void MapDrawAnimalComplete()
	{
		SetStep(EStep.NPC_CREATE);
	}
	
	private void MapDrawNpcComplete()
	{
		SetStep(EStep.MONSTER_CREATE);
	}
	
	private void MapDrawMonsterComplete()
	{
		SetStep(EStep.END);
	}

	#endregion
}
