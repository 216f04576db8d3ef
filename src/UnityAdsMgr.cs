/*
 * Shows Unity Ads rewarded videos through the shared button logic. Awake initializes the service
 * if the platform supports it and otherwise turns every button to its off state. base.init then
 * attaches the click handlers. Only a show that finishes grants the reward.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsMgr : AdsBaseMgr
{
    #region 어드벤처 레드마인 키
    private readonly string _appID = "YOUR_UNITY_ADS_GAME_ID";
    private readonly string _zoneID = "rewardedVideo";
    #endregion

    void Awake()
    {
        init();
        base.init();
    }
    public override bool IsAdvertisementReady()
    {
        return Advertisement.IsReady(_zoneID);
    }

    protected override void init()
    {
        // Advertisement가 지원되지않는 플랫폼인지 체크한다
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(_appID);
        }
        else
        {
            UpdateButtonEnable(false);
        }
    }

    protected override void showAdvertisementProc()
    {
        if (Advertisement.IsReady(_zoneID))
        {
            Advertisement.Show(_zoneID, new ShowOptions
            {
                resultCallback = result =>
                {
                    // Skipped and failed results grant nothing.
                    if (result.ToString() == ShowResult.Finished.ToString())
                    {
                        advertisementSuccess();
                    }
                }
            });
        }
    }
}
