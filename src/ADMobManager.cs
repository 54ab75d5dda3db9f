using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation;
using UnityCustomDebug;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api.Mediation.UnityAds;

/// <summary>
/// Loads and shows banner, interstitial and rewarded video ads, and runs the reward callback.
/// </summary>
public class ADMobManager : SingletoneObject<ADMobManager>
{
	
    // 광고 단위의 ID
    private BannerView bannerView; // 베너형
    private InterstitialAd interstitialAD; // 진행 중 전면
    private RewardBasedVideoAd rewardBasedVideoAd; // 보상 비디오 광고

    private string appID;
    public bool testDevices = true;

    [Header("android")]
    private string android_appId = "YOUR_ADMOB_APP_ID";
    private string android_Banner_id = string.Empty;
    private string android_interstitial_id = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private string android_reward_id = string.Empty;

    public string Android_reward_id
    {
        get
        {
            // The getter always overwrites the field with the fixed unit id, so a value given to
            // the setter is never returned.
            android_reward_id = "YOUR_ADMOB_REWARD_UNIT_ID";
            return android_reward_id;
        }
        set
        {
            android_reward_id = value;
        }
    }

    // Use this for initialization
    public void Start () {
        appID = android_appId;
		MobileAds.Initialize(appID);
		MobileAds.SetiOSAppPauseOnBackground(true);
        // The show and request methods use this shared instance, so they depend on Start having
        // run first. The handlers are attached only here, once.
        rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        rewardBasedVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideoAd.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
    } 

    /// <summary>
    /// 광고표시 첫부분에 호출
    /// </summary>
    public void StartSetRewardVideoAd()
    {
        RequestRewardVideoAd();
    }

    // 배너 광고 요청
    private void RequestBannerAd()
    {
        string adUnitId = string.Empty;
        adUnitId = android_Banner_id;
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().Build();
        // When testDevices is on, every CfgTester device id is registered as a test device for
        // this request.
        if (testDevices)
        {
            Dictionary<CKey, CfgTester> dic = DataManager.GetCfgDictionary<CfgTester>();
            foreach (KeyValuePair<CKey, CfgTester> dp in dic)
            {
                request.TestDevices.Add(dp.Value.device_id);
            }
        }
        //배너 광고가 다 표시되면 Load
        bannerView.LoadAd(request);
    }

    // 전/진행 중 광고 요청
    private void RequestInterstitialAd()
    {
        string adUnitId = string.Empty;
        adUnitId = android_interstitial_id;
        interstitialAD = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        if (testDevices)
        {
            Dictionary<CKey, CfgTester> dic = DataManager.GetCfgDictionary<CfgTester>();
            foreach (KeyValuePair<CKey, CfgTester> dp in dic)
            {
                request.TestDevices.Add(dp.Value.device_id);
            }
        }
        interstitialAD.LoadAd(request);
        // Each request creates a new InterstitialAd, so the close handler is attached once per
        // instance.
        interstitialAD.OnAdClosed += HandleOnInterstitialAdClosed;
    }

    // 보상형 광고 요청
    private void RequestRewardVideoAd()
    {
        string adUnitId = string.Empty;
        adUnitId = Android_reward_id;

        // The Unity Ads consent metadata is set again before every rewarded request.
        UnityAds.SetGDPRConsentMetaData(true);

        AdRequest request = new AdRequest.Builder().Build();
        if (request == null)
        {
            HDebug.SLogError("request 값이 null이다.");
            return;
        }

        if (testDevices)
        {
            Dictionary<CKey, CfgTester> dic = DataManager.GetCfgDictionary<CfgTester>();
            foreach (KeyValuePair<CKey, CfgTester> dp in dic)
            {
                if (dp.Value == null)
                {
                    HDebug.SLogError("dic.Value 값이 null이다.");
                    continue;
                }
                
                if (string.IsNullOrEmpty(dp.Value.device_id))
                {
                    HDebug.SLogError("dic.Value.device_id 값이 null 또는 Empty 이다.");
                    continue;
                }

                request.TestDevices.Add(dp.Value.device_id);
            }
        }

        // With an empty unit id the method returns and no load is started.
        if (string.IsNullOrEmpty(adUnitId))
        {
            HDebug.SLogError("adUnitId 값이 null 또는 Empty 이다.");
            return;
        }

        rewardBasedVideoAd.LoadAd(request, adUnitId);
    }

    // 광고가 닫히면 리로드
    private void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        // A closed interstitial cannot be shown again, so it is destroyed and a new one is
        // requested.
        interstitialAD.Destroy();
        RequestInterstitialAd();
    }

	/* 보상형 광고 보상이 발생하면 보상은 성공 했다는 플레그값을 추가 */
	private void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// Only a flag is set here, so the callback runs later from Update on the main thread.
		RewardSuccess = true;
	}

	// 닫기 버튼을 누를 때 광고 리로드
	private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardVideoAd();
    }

    // 광고 실패 로그 (아마 넷 연결 실패시 생길 것 같음)
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }
    
    /* [외부 호출] 베너 광고 표시 */
    public void ShowBannerAd()
    {
        if (bannerView == null)
        {
            RequestBannerAd();
        }
        bannerView.Show();
    }

    /* [외부 호출] 진행 중 (10초 마다 뜨는) 광고표시 */
    public void ShowInterstitialAd()
    {
        // When no ad is ready, this call starts a load and shows nothing; the caller has to call
        // again.
        if (interstitialAD == null || !interstitialAD.IsLoaded())
        {
            // 광고가 연결이 안되어 있으면 로드 시켜본다.
            RequestInterstitialAd();
            return;
        }
        interstitialAD.Show();
    }

    /* [외부 호출] 보상 광고를 표시 시켜 주며 콜백 함수를 따로 돌릴 수 도 있다. */
    public void ShowRewardVideoAd(UnityEngine.Events.UnityAction _CallBack)
    {
        // The callback is stored only when an ad is shown. Otherwise it is dropped and a load is
        // started.
        if(rewardBasedVideoAd.IsLoaded())
        {
            RewardVideoAdCallBack = _CallBack;
            rewardBasedVideoAd.Show();
        }
        else
        {
            RequestRewardVideoAd();
        }
    }

    /* [Dev 전용] Inform to 이후 웜키로 붙은 기능에 사용. 콜백이 넘어오면 바로 진행할 수 밖에 없음 */
    public void DeliveryRewardVideoAd()
    {
        if (rewardBasedVideoAd.IsLoaded())
        {
            RewardVideoAdCallBack = OperationIosAD;
            rewardBasedVideoAd.Show();
        }
        else
        {
            // 광고가 연결이 안되어 있으면 로드 시켜본다.
            RequestRewardVideoAd();
        }
    }

    // 위에 있는 것을 callback 형태로 연결 시킬 곳
    void OperationIosAD()
    {
        Operation.DeliveryShowAD();
    }

    // 이걸 쓸 순 있나...
    public bool DoShowRewardAd()
    {
        return rewardBasedVideoAd.IsLoaded();
    }

    bool RewardSuccess = false;
    private UnityEngine.Events.UnityAction RewardVideoAdCallBack;

    private void Update()
    {
        if (RewardSuccess == false)// 광고 뷰 창 넘어가기 처리가 3번이나 됨.. 플레그 확인;
        {
            return;
        }
        
        // The flag is cleared first, so several reward events before the next frame run the
        // callback only once.
        RewardSuccess = false;
        // The callback is kept after it runs, so a later reward with no new Show call runs it
        // again.
        if (RewardVideoAdCallBack != null)
        {
            RewardVideoAdCallBack();
            RequestRewardVideoAd();
        }
    }
}
