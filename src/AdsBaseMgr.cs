/*
 * Holds the common button and reward-cooldown logic for rewarded ads, while subclasses supply
 * readiness, showing and SDK setup. init attaches ShowAdvertisement to each onButton. A click
 * checks readiness, refreshes the buttons and calls showAdvertisementProc, and the subclass calls
 * advertisementSuccess when a view completes. Success rewards the button at index current and
 * stores a per-index time until which that button stays off, saved through PlayerStatusManager.
 * When manager is set, both methods work on the manager's infoList instead of this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One rewarded-ad button. onButton shows while an ad can be watched, offButton shows otherwise,
/// and waitSecond is the cooldown after a reward.
/// </summary>
[Serializable]
public class ViewAdButtonInfo
{
    public UIButton onButton;
    public UIButton offButton;
    public ViewAdRewardType rewardType;

    [HideInInspector]
    public bool buttonEnable;
    public double waitSecond;
}

public class AdsBaseMgr : MonoBehaviour 
{
    public ViewAdButtonInfo[] infoList;

    [HideInInspector]
    public AdsBaseMgr manager;

    [HideInInspector]
    public int current;

    /// <summary>
    /// Buttons are refreshed even when no ad is ready, so clicking an unavailable ad just flips its
    /// button to the off state.
    /// </summary>
    public void ShowAdvertisement()
    {
        if (!CheckButtonEnable())
        {
            return;
        }

        showAdvertisementProc();
    }

    public bool CheckButtonEnable()
    {
        bool enable = IsAdvertisementReady();
        
        UpdateButtonEnable(enable);

        return enable;
    }

    public void UpdateButtonEnable(bool enable)
    {
        bool subEnable;

        // Times are keyed by button index in infoList, so reordering the list moves the cooldowns
        // onto other buttons.
        var viewAdTimeInfos = PlayerStatusManager.Instance.getValue<Dictionary<int, DateTime>>(PlayerStatusManager.PlayerStatus.viewAdTimeInfos);
        if (viewAdTimeInfos == null)
        {
            viewAdTimeInfos = new Dictionary<int, DateTime>();
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.viewAdTimeInfos, viewAdTimeInfos);
            
            PlayerStatusManager.Instance.SaveData();
        }

        DateTime viewAdTime;

        ViewAdButtonInfo[] _infoList;
        if (manager != null)
        {
            _infoList = manager.infoList;
        }
        else
        {
            _infoList = infoList;
        }

        if (_infoList == null)
        {
            return;
        }

        if (_infoList.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < _infoList.Length; ++i)
        {
            // Each button starts from the overall readiness, so when no ad is ready every button
            // shows its off state whatever its cooldown.
            subEnable = enable;
            
            if (_infoList[i] == null)
            {
                continue;
            }

            if (_infoList[i].onButton != null)
            {
                if (viewAdTimeInfos.TryGetValue(i, out viewAdTime))
                {
                    // This check and advertisementSuccess both use UtcNow plus nine hours, so the
                    // offset cancels out. With waitSecond 60, the stored time is now+9h+60s, and
                    // the button stays off for 60 seconds.
                    if (viewAdTime > DateTime.UtcNow.AddHours(9))
                    {
                        subEnable = false;
                    }
                }

                NGUITools.SetActive(_infoList[i].onButton.gameObject, subEnable);
            }

            if (_infoList[i].offButton != null)
            {
                NGUITools.SetActive(_infoList[i].offButton.gameObject, !subEnable);
            }

            _infoList[i].buttonEnable = subEnable;
        }
    }

	protected void advertisementSuccess()
	{
        ViewAdButtonInfo[] _infoList;
        if (manager != null)
        {
            _infoList = manager.infoList;
        }
        else
        {
            _infoList = infoList;
        }

        if (_infoList == null)
        {
            return;
        }

        if (_infoList.Length <= 0)
        {
            return;
        }

        // current must index the list. An out-of-range index grants nothing and records no
        // cooldown.
        if (_infoList.Length <= current)
        {
            return;
        }

        ViewAdButtonInfo info = _infoList[current];

        LobbyScene lobbyScene = GameObject.FindObjectOfType<LobbyScene>();
        if (lobbyScene != null)
        {
            lobbyScene.AdvertisementSuccess(info.rewardType);
        }

        var viewAdTimeInfos = PlayerStatusManager.Instance.getValue<Dictionary<int, DateTime>>(PlayerStatusManager.PlayerStatus.viewAdTimeInfos);
        DateTime viewAdTime = DateTime.UtcNow.AddHours(9).AddSeconds(info.waitSecond);
        int key = current;
        if (!viewAdTimeInfos.ContainsKey(key))
        {
            viewAdTimeInfos.Add(key, viewAdTime);
        }
        else
        {
            viewAdTimeInfos[key] = viewAdTime;
        }

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.viewAdTimeInfos, viewAdTimeInfos);
        PlayerStatusManager.Instance.SaveData();
        
        // Refreshing right away switches the rewarded button off without waiting for another
        // check.
        CheckButtonEnable();
	}

    #region Functions for ads

	virtual public bool IsAdvertisementReady()
	{
		// 광고가 준비된 상태인지 파악한다.
        return true;
	}

    /// <summary>
    /// Requires infoList and each of its entries to be non-null. Every call adds another click
    /// handler to each onButton.
    /// </summary>
    virtual protected void init()
    {
        for (int i = 0; i < infoList.Length; ++i)
        {
            if (infoList[i].onButton != null)
            {
                infoList[i].onButton.onClick.Add(new EventDelegate(ShowAdvertisement));
            }
        }
    }

	virtual protected void showAdvertisementProc()
	{
	}
    #endregion
}
