/*
 * Singleton that signs the player in through Facebook, Google Play Games or as a guest, and in
 * each case also through Firebase. Activate must run first: it fetches the advertising id and
 * initializes the Facebook SDK and Play Games. SocialLogin stores the result callbacks and
 * dispatches on the login type. The Facebook and Google paths start a coroutine that waits for a
 * platform token, then exchange it for a Firebase credential. Results reach IDReturnCallBack as a
 * login id or null, and most failure paths unblock UIManager events. It also keeps the push token,
 * sends friend ids to Operation and reports Play Games achievements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using LitJson;
using Firebase.Auth;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using Firebase.Messaging;
using Firebase.Extensions;

using UnityEngine.Events;
using UnityCustomDebug;

public class SocialManager : SingletoneObject<SocialManager> {
    private ESocial LoginType;
    private string loginID;
    public string ADID;

    public string LoginID {
        get => loginID; private set => loginID = value;
    }

    /// <summary>
    /// Set by each SocialLogin call and read by the async handlers, so a new login redirects the
    /// results of any attempt still pending.
    /// </summary>
    private UnityAction<string> IDReturnCallBack;
    private UnityAction LoginFailCallBack;

    /// <summary>
    /// Name-to-id map from the last successful friends query.
    /// </summary>
    Dictionary<string, string> FaceBookFriendListDic;

    /// <summary>
    /// The handlers stay subscribed until OnDestroyObject removes them.
    /// </summary>
    public void GetFireBaseToken() {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void Activate()
    {
        // The callback runs later. If Guest login runs before it, ADID is still unset and the
        // device identifier is used instead. loginID is filled here only when nothing set it yet.
        Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) => {
            ADID = advertisingId;

            if(string.IsNullOrEmpty(loginID)) 
            { 
                loginID =  SystemInfo.deviceUniqueIdentifier;
            }
        });

        // On first use FB.Init reports back through FaceBookInitCallBack; if the SDK is already
        // initialized, the app is only activated.
        if(!FB.IsInitialized)
        {
            FB.Init(FaceBookInitCallBack, FaceBookOnHideUnity, null);
        }
        else
        {
            FB.ActivateApp();
        }


        #region :: GPGS ::
        // The ID token is needed because GoogleFireBaseLogin polls GetIdToken. false asks for a
        // server auth code without forcing a refresh.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
           .RequestServerAuthCode(false)
           .RequestIdToken()
           .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();
        #endregion
    }

    #region :: FaceBook ::
    /// <summary>
    /// When a Facebook session survives from earlier, friends are fetched right after init. A
    /// failed init only unblocks the UI.
    /// </summary>
    void FaceBookInitCallBack() {
        if (FB.IsInitialized) {
            FB.ActivateApp();
            if (FB.IsLoggedIn) {
                getFriend();
            }
        }
        else {
            SingletoneObject<UIManager>.Instance.UnblockEvent();
        }

    }

    /// <summary>
    /// Pauses game time while the Facebook UI hides the game and resumes it when the game is shown
    /// again.
    /// </summary>
    void FaceBookOnHideUnity(bool isgameshow) {
        if (!isgameshow) {
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
        }
    }
    #endregion


    public void SocialLogin(ESocial Type, UnityAction<string> _IDReturnCallBack, UnityAction Fail = null) { 

        // Cancels token-waiting coroutines left by an earlier login attempt before the callbacks
        // are replaced.
        StopAllCoroutines();

        LoginFailCallBack = Fail; 
        IDReturnCallBack = _IDReturnCallBack; 

        LoginType = Type;
        switch (LoginType) {
            case ESocial.FaceBook:
                // The login result is handled by FaceBookAuthCallBack.
                List<string> Permissions = new List<string>() { "public_profile", "email" };

                FB.LogInWithReadPermissions(Permissions, FaceBookAuthCallBack);
                break;
            case ESocial.Google:
                // On success LoginID becomes the Play Games user id and the Firebase coroutine is
                // restarted. On failure the fail callback runs before IDReturnCallBack(null).
                PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                    if(success) {
                        LoginID = PlayGamesPlatform.Instance.localUser.id;

                        if(ieGoogleFireBaseLogin != null) {
                            StopCoroutine(ieGoogleFireBaseLogin);
                            ieGoogleFireBaseLogin = null;
                        }
                        ieGoogleFireBaseLogin = GoogleFireBaseLogin();
                        StartCoroutine(ieGoogleFireBaseLogin);
                    }
                    else {
                        if(LoginFailCallBack != null) {
                            LoginFailCallBack();
                        }
                        if (IDReturnCallBack != null) {
                            IDReturnCallBack(null);
                        }

                        SingletoneObject<UIManager>.Instance.UnblockEvent();
                        HDebug.LogError("Login Fail");
                    }
                });
                break;
            // Returns without calling either callback or unblocking the UI.
            case ESocial.GameCenter:
                break;
            case ESocial.Guest:
                // The guest id is the advertising id, or the device identifier when that is empty.
                LoginID = ADID;
                if(string.IsNullOrEmpty(LoginID)) {
                    LoginID = SystemInfo.deviceUniqueIdentifier;
                }
                // firebase 인증
                FirebaseAuth auth = FirebaseAuth.DefaultInstance;
                // On success the callback receives LoginID, not the Firebase user. On failure the
                // order is IDReturnCallBack(null), then the fail callback.
                auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(task => {
                    if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted) {
                        Firebase.Auth.FirebaseUser newUser = task.Result;

                        if(IDReturnCallBack != null) {
                            IDReturnCallBack(LoginID);
                        }
                        
                    } 
                    else {
                        if (IDReturnCallBack != null) {
                            IDReturnCallBack(null);
                        }

                        if(LoginFailCallBack != null) {
                            LoginFailCallBack();
                        }
                        SingletoneObject<UIManager>.Instance.UnblockEvent();
                        HDebug.SLogError("FirebaseUser Guest Fail");
                    }
                });
                break;
        }
    }

    #region :: FaceBook ::

    /// <summary>
    /// A null result only unblocks. An error sends null, calls the fail callback and unblocks. A
    /// logged-in result with a token sets loginID to the Facebook user id and starts FacebookLogin.
    /// A result that is not logged in unblocks, and so does DealWithFBMenus(false) after it.
    /// </summary>
    void FaceBookAuthCallBack(ILoginResult result) {
        
        if (result == null) {
            SingletoneObject<UIManager>.Instance.UnblockEvent();
            return;
        }

        if(result.Error != null) {

            if (IDReturnCallBack != null) {
                IDReturnCallBack(null);
            }

            if(LoginFailCallBack != null) {
                LoginFailCallBack();
            }
            SingletoneObject<UIManager>.Instance.UnblockEvent();

            HDebug.LogError("facebook auth error : {0}", result.Error);
            return;
        }

        if (FB.IsLoggedIn) {

            if(result.AccessToken == null) {
                SingletoneObject<UIManager>.Instance.UnblockEvent();
                return;
            }

            AccessToken.CurrentAccessToken = result.AccessToken;

            loginID = result.AccessToken.UserId;
            AccessToken aToken = AccessToken.CurrentAccessToken;

            if(ieFacebookLogin != null) {
                StopCoroutine(ieFacebookLogin);
                ieFacebookLogin = null;
            }
            ieFacebookLogin = FacebookLogin(aToken);
            StartCoroutine(ieFacebookLogin);

        }
        else {
            SingletoneObject<UIManager>.Instance.UnblockEvent();
        }

        DealWithFBMenus(FB.IsLoggedIn);   
    }

    IEnumerator ieFacebookLogin;
    IEnumerator FacebookLogin(AccessToken aToken) {

        // Polls once per frame until the token string is filled, with no time limit.
        while (string.IsNullOrEmpty(aToken.TokenString)) {
            yield return null;
        }

        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        Credential credential = FacebookAuthProvider.GetCredential(aToken.TokenString);
        // Success passes the Facebook user id. Failure passes null and unblocks but does not call
        // LoginFailCallBack.
        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {
            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted) {

                if(IDReturnCallBack != null) {
                    IDReturnCallBack(loginID);
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
            }
            else {
                if (IDReturnCallBack != null) {
                    IDReturnCallBack(null);
                }
                HDebug.LogError("FaceBook Firebase Login Fail");
                SingletoneObject<UIManager>.Instance.UnblockEvent();
            }
        });
    }

    /// <summary>
    /// When logged in, it requests the first name, the profile picture and the friends list. The
    /// first two handlers only check for errors.
    /// </summary>
    void DealWithFBMenus(bool isLoggedIn) {
        if (isLoggedIn) {


            //Query the user's first name
            FB.API("/me?fields=first_name", HttpMethod.GET, DisplayUsername);

            //Query the user's profile picture
            FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayProfilePic);

            //친구 리스트 필요시 
            getFriend();


        }
        else {
            SingletoneObject<UIManager>.Instance.UnblockEvent();
        }
    }
    #region :: 친구 리스트 ::
    //친구를 가지고 온다.
    void getFriend() {
        FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, FriendListCallBack);
    }

    void FriendListCallBack(IResult result) {

        // On error it calls Operation.DisConnectPlatform with 4, logs out of Facebook and unblocks
        // the UI.
        if (result.Error != null) {
            HDebug.LogError("Facebook Result Error : {0}", result.Error);
            Operation.DisConnectPlatform(4);
            FB.LogOut();
            SingletoneObject<UIManager>.Instance.UnblockEvent();
            return;
        }

        FaceBookFriendListDic = FaceBookFriendList.Parsing(result.RawResult);
        if(FaceBookFriendListDic == null || FaceBookFriendListDic.Count == 0) {
            HDebug.LogError("FaceBookFriendListDic 값이 없거나 비었다.");
            SingletoneObject<UIManager>.Instance.UnblockEvent();
            return;
        }

        // Only the ids are sent, because the dictionary maps names to ids; friends sharing a name
        // contribute a single id.
        List<string> friendKeys = new List<string>(FaceBookFriendListDic.Values);
        
        string ListString = JsonHelper.Serialize(friendKeys);

        Operation.SocialFaceBookFriendList(ListString);

    }
    #endregion

    #region :: 정보 UI에 업데이트 ::
    /// <summary>
    /// Only logs an error; nothing is shown.
    /// </summary>
    void DisplayUsername(IResult ret) {
        if (ret.Error != null) {
            HDebug.LogError(ret.Error);
            return;
        }
    }

    void DisplayProfilePic(IGraphResult ret) {
        if (ret.Error != null) {
            return;
        }
    }
    #endregion

    #endregion

    #region :: Google ::
    IEnumerator ieGoogleFireBaseLogin;
    IEnumerator GoogleFireBaseLogin() {
        // Polls each frame until Play Games has an ID token, which the RequestIdToken
        // configuration in Activate makes available.
        while(string.IsNullOrEmpty(((PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser).GetIdToken())) {
            yield return null;
        }

        string idToken = ((PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser).GetIdToken();
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        // The Google credential uses the ID token with no access token.
        Credential credential = GoogleAuthProvider.GetCredential(idToken, null);
        // Success passes loginID, the Play Games user id set in SocialLogin. Failure calls the
        // fail callback and unblocks but never sends null to IDReturnCallBack.
        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {
            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted) {                

                if (IDReturnCallBack != null) {
                    IDReturnCallBack(loginID);
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
            }
            else {

                if(LoginFailCallBack != null) {
                    LoginFailCallBack();
                }

                HDebug.LogError("Google Firebase Login Fail");
                SingletoneObject<UIManager>.Instance.UnblockEvent();
            }
        });
        // The coroutine ends one frame after starting the sign-in; the Firebase continuation runs
        // on its own.
        yield return null;
    }
    #endregion

    #region :: FireBase Message(Push) ::
    public string FireBaseMessageToken;
    /// <summary>
    /// Keeps only the most recent push token.
    /// </summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        FireBaseMessageToken = token.Token;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
    }
    #endregion

    /// <summary>
    /// Only Google and Facebook have a sign-out; other types do nothing.
    /// </summary>
    public void LogOut(ESocial kind) {
        switch (kind) {
            case ESocial.Google:
                PlayGamesPlatform.Instance.SignOut();
                break;
            case ESocial.FaceBook:
                FB.LogOut();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unsubscribes the push handlers before the base teardown.
    /// </summary>
    public override void OnDestroyObject() {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        base.OnDestroyObject();
    }


    #region google
    // 업적 달성 요청
    public void GoogleAchieve(int acNo, int rank) {
        // Reports only for users flagged as Google Play users.
        if(!UserManager.USER.IsGooglePlay)
            return;
        
        string AchieveID = string.Empty;

        // Each number from 1000 to 1023 picks an array in GPGSIds indexed by rank - 1, so rank 1
        // reads index 0. A rank outside the array throws, and an unknown number leaves AchieveID
        // empty.
        switch (acNo) {
            case 1000: AchieveID = GPGSIds.achievement_master_of_deliveries[rank - 1]; break;
            case 1001: AchieveID = GPGSIds.achievement_most_popular_village[rank - 1]; break;
            case 1002: AchieveID = GPGSIds.achievement_industrial_revolution[rank - 1]; break;
            case 1003: AchieveID = GPGSIds.achievement_flying_girl[rank - 1]; break;
            case 1004: AchieveID = GPGSIds.achievement_money_its_all_about_the_money[rank - 1]; break;
            case 1005: AchieveID = GPGSIds.achievement_picturesque_village[rank - 1]; break;
            case 1006: AchieveID = GPGSIds.achievement_master_manufacturer[rank - 1]; break;
            case 1007: AchieveID = GPGSIds.achievement_construction_mogul[rank - 1]; break;
            case 1008: AchieveID = GPGSIds.achievement_got_milk[rank - 1]; break;
            case 1009: AchieveID = GPGSIds.achievement_egg_collector[rank - 1]; break;
            case 1010: AchieveID = GPGSIds.achievement_wool_collector[rank - 1]; break;
            case 1011: AchieveID = GPGSIds.achievement_everythings_better_with_bacon[rank - 1]; break;
            case 1012: AchieveID = GPGSIds.achievement_hide_and_seek[rank - 1]; break;
            case 1013: AchieveID = GPGSIds.achievement_infinite_fields[rank - 1]; break;
            case 1014: AchieveID = GPGSIds.achievement_diligent_farmer[rank - 1]; break;
            case 1015: AchieveID = GPGSIds.achievement_connected[rank - 1]; break;
            case 1016: AchieveID = GPGSIds.achievement_roll_call[rank - 1]; break;
            case 1017: AchieveID = GPGSIds.achievement_fastest_of_them_all[rank - 1]; break;
            case 1018: AchieveID = GPGSIds.achievement_pioneer[rank - 1]; break;
            case 1019: AchieveID = GPGSIds.achievement_edison[rank - 1]; break;
            case 1020: AchieveID = GPGSIds.achievement_take_it_to_the_bank[rank - 1]; break;
            case 1021: AchieveID = GPGSIds.achievement_i_like_nice_things_okay[rank - 1]; break;
            case 1022: AchieveID = GPGSIds.achievement_high_roller[rank - 1]; break;
            case 1023: AchieveID = GPGSIds.achievement_tradesman[rank - 1]; break;
            default: break;
        }

        
        // Progress 100 marks the achievement complete. If the user is not signed in, it
        // authenticates first and reports only on success.
        if (! PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if (success) {
                    GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(AchieveID, 100, null);
                }
            });
        } else {
            GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(AchieveID, 100, null);
        }
    }
    #endregion
}
