/*
 * Shows Google rewarded video ads through the shared button logic in AdsBaseMgr. Awake runs the
 * local init, which starts the SDK, attaches seven handlers to the shared RewardBasedVideoAd
 * instance and requests the first video. It then runs base.init, which wires the buttons. A click
 * reaches showAdvertisementProc, which plays a video only if one is loaded. The rewarded event
 * calls advertisementSuccess, and the closed event requests the next video. OnDestroy removes the
 * same seven handlers.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobMgr : AdsBaseMgr
{
    private InterstitialAd interstitial;
    
    private AdRequest request;
    
    BannerView bannerView;

    RewardBasedVideoAd rewardBasedVideo;

	void Awake()
	{
		init();
        base.init();
	}

    /// <summary>
    /// Each handler removed here matches one added in init, so the shared instance holds no
    /// delegates to this component after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    #region AdBase's overridable
    /// <summary>
    /// Readiness is only whether a video has finished loading. The base class uses it both to gate
    /// a click and to switch each onButton and offButton.
    /// </summary>
    public override bool IsAdvertisementReady()
    {
        return rewardBasedVideo.IsLoaded();
    }
    #endregion

    /// <summary>
    /// This is not an override. It hides the base init, so Awake must still call base.init to
    /// attach the button click handlers.
    /// </summary>
    void init()
    {
        // Initialize the Google Mobile Ads SDK.
        string APPID = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(APPID);
        
        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        // RewardBasedVideoAd.Instance is shared, so OnDestroy takes these handlers off again.
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;

        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        
        this.RequestRewardBasedVideo();
    }

    /// <summary>
    /// Called from init, and after each closed video so that the next one loads.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        // Loading is asynchronous, and the outcome arrives through the loaded or failed-to-load
        // handler. A failed load is only printed, and the only other place that requests a video
        // is the closed handler.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    #region AdsBase's overridable functions
	protected override void showAdvertisementProc()
	{
        // The base class checked readiness just before this call; this check keeps Show from being
        // called when no video is loaded.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
	}
    #endregion

    #region Called when an ad request has successfully loaded.

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }
    #endregion
    
    #region Called when an ad request failed to load.

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }
    
    #endregion
    
    #region Called when an ad is shown.

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }
    
    #endregion
    
    #region Called when the ad starts to play.

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }
    
    #endregion
    
    #region Called when the ad is closed.

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");

        // The next video is requested on close rather than on reward, so one is loaded whether or
        // not the user earned the reward.
        this.RequestRewardBasedVideo();
    }
    
    #endregion
    
    #region Called when the user should be rewarded for watching a video.

    /// <summary>
    /// Only this event grants the reward. Its type and amount are only printed; the in-game reward
    /// comes from the current button's rewardType in advertisementSuccess.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

        advertisementSuccess();
    }
    
    #endregion
    
    #region Called when the ad click caused the user to leave the application.

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion
}
