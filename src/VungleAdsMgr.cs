using UnityEngine;

public class VungleAdsMgr : AdsBaseMgr {

    #region 어드벤처 레드마인 키
    // app id
    private readonly string _androidAppID = "YOUR_VUNGLE_ANDROID_APP_ID";
    
    // app id
    private readonly string _iosAppID = "Test_iOS";

    // Events log
    private static System.Action<string> logEventAction;

    // Events completed
    private static System.Action<bool> adFinishedAction;
    #endregion

    void Awake()
    {
        init();
        base.init();
    }

    /// <summary>
    /// Any finished event grants the reward; args is not inspected.
    /// </summary>
    void advertisementSuccess(AdFinishedEventArgs args)
    {
        advertisementSuccess();
    }

    /// <summary>
    /// Forwards the app's pause and resume to the Vungle SDK.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }
    void OnDestroy()
    {
        Vungle.onAdFinishedEvent -= advertisementSuccess;
    }

    public override bool IsAdvertisementReady()
    {
        return Vungle.isAdvertAvailable();        
    }

    protected override void init()
    {
        Vungle.init(_androidAppID, _iosAppID, "vungleTest");

        Vungle.onLogEvent += (log) =>
        {
        };

        // The handlers are added to static events, once per init call; OnDestroy takes the reward
        // handler off again.
        Vungle.onAdFinishedEvent += advertisementSuccess;

        Vungle.adPlayableEvent += (isAdAvailable) =>
        {
        };
    }

    protected override void showAdvertisementProc()
    {
        // play full
        Vungle.playAd(false);
    }
}
