/*
 * Combines several ad providers behind one set of buttons. Awake hands its infoList to every
 * provider through manager and refreshes the buttons every second. Readiness picks the first ready
 * provider in adsList order, and a click passes the clicked button's index to that provider. That
 * provider's success then rewards and cools down the button here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvertisementManager : AdsBaseMgr {
    // Advertisement list
    public AdsBaseMgr[] adsList;

    // Current play advertisement target
    AdsBaseMgr target;

    void Awake()
    {
        base.init();

        for (int i = 0; i < adsList.Length; ++i)
        {
            adsList[i].manager = this;
        }

        StartCoroutine(doCheckViewAdTime());
    }

    public override bool IsAdvertisementReady()
    {
        target = null;

        foreach (AdsBaseMgr item in adsList)
        {
            if (item == null)
            {
                continue;
            }

            if (item.IsAdvertisementReady())
            {
                target = item;
                return true;
            }
        }

        return false;
    }

    protected override void showAdvertisementProc()
    {
        if (target == null)
        {
            return;
        }

        // Finds which button was clicked. If none matches, current keeps its previous value.
        for (int i = 0; i < infoList.Length; ++i)
        {
            if (infoList[i].onButton == UIButton.current)
            {
                current = i;
                break;
            }
        }

        target.current = current;
        // The provider checks its own readiness again before showing.
        target.ShowAdvertisement();
    }

    IEnumerator doCheckViewAdTime()
    {
        while (true)
        {
            CheckButtonEnable();

            yield return new WaitForSeconds(1.0f);
        }
    }
}
