using UnityEngine;

public class AdColonyAdsMgr : AdsBaseMgr
{
    #region 어드벤처 레드마인 키
    private readonly string _appID = "YOUR_ADCOLONY_APP_ID";

    // zone ids
    private readonly string[] _zoneIds = new string[] { "YOUR_ADCOLONY_ZONE_ID" };
    #endregion

    void Awake()
    {
        init();
        base.init();
    }
    
    /// <summary>
    /// Only a view reported as shown grants the reward. The handler stays on the static event until
    /// OnDestroy.
    /// </summary>
    protected override void init()
    {
        AdColony.Configure(
            "1.1",
            _appID,
            _zoneIds);
        
        AdColony.OnVideoFinished += onVideoFinished;
    }

    void onVideoFinished(bool ad_shown)
    {
        if (ad_shown)
        {
            advertisementSuccess();
        }
    }

    void OnDestroy()
    {
        AdColony.OnVideoFinished -= onVideoFinished;
    }

    // AdBase's overridable
    protected override void showAdvertisementProc()
    {
        // Readiness and showing both use only the first zone.
        AdColony.ShowVideoAd(_zoneIds[0]);
    }

    public override bool IsAdvertisementReady()
    {
        return AdColony.IsVideoAvailable(_zoneIds[0]);
    }
}
