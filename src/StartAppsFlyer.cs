using System.Linq;
using UnityEngine;

public class StartAppsFlyer : MonoBehaviour {


    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        //Mandatory - set your AppsFlyer’s Developer key.
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        //For detailed logging set to true (Optional)
        AppsFlyer.setIsDebug(true);
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
#if UNITY_ANDROID
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
#endif
    }

    // Mark AppsFlyer CallBacks
    public void didReceiveConversionData(string conversionData)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
        if (conversionData.Contains("Non")) //organic
        {       
        }
        else //non organic
        {
        }    
    }
    public void didReceiveConversionDataWithError(string error)
    {
    }
    public void onAppOpenAttribution(string validateResult)
    {
    }

    public void onAppOpenAttributionFailure(string error)
    {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
    }
}
