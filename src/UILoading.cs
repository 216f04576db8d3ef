/*
 * Shows and hides a single loading panel through static calls that forward to the UILoading
 * instance stored in Awake, and do nothing when there is none. A plain Show toggles the panel,
 * while a timed Show holds it open with a message. During the hold, keepShowFlag makes plain hide
 * requests ignored. After waitTime, the doWait coroutine hides the panel, resets the label to the
 * connecting-server text, and runs then clears every queued callback.
 */
using UnityEngine;
using System.Collections;

public class UILoading : MonoBehaviour
{
    /// <summary>
    /// Accumulates the callbacks from every timed show; doWait invokes the whole chain once and
    /// then clears it.
    /// </summary>
    public OnAfterWait afterWaitEvent;
    public delegate void OnAfterWait();
    
    public UIPanel loadingPanel;
    public UILabel messageLabel;

    /// <summary>
    /// Set by a timed show and cleared only by doWait, so a plain DoShow(false) cannot cut a timed
    /// message short.
    /// </summary>
    private bool keepShowFlag;
    private static UILoading instance;

    void Awake()
    {
        instance = FindObjectOfType(typeof(UILoading)) as UILoading;
    }

    void OnDestroy()
    {
        // Clearing the static makes every static call a no-op after this object is destroyed.
        instance = null;
    }

    public static void Show(bool show)
    {
        if (instance == null) return;

        instance.DoShow(show);
    }

	public static void Show(string message, float waitTime, OnAfterWait afterWait = null)
	{
        if (instance == null) return;

        instance.DoShow(message, waitTime, afterWait);
	}

	public static bool IsShow()
	{
        if (instance == null) return false;

        return instance.CheckShow();
	}

    public static void SetMessage(string message) 
    {
        if (instance == null) return;

        instance.DoSetMessage(message);
    }

    public void DoShow(bool show)
    {
        // Only hide requests are blocked while a timed message is held; DoShow(true) still passes.
        if (keepShowFlag && show == false)
            return;

        if (loadingPanel != null) NGUITools.SetActive(loadingPanel.gameObject, show);
        // Hiding restores the default connecting-server text, so the next plain show does not
        // display a stale message.
        if (show == false && messageLabel != null)
        {
            messageLabel.text = Localization.Get(LocalizationTag.UI_MESSAGE_CONNECTING_SERVER);
        }
    }
    
	public void DoShow(string message, float waitTime, OnAfterWait afterWait = null)
	{
		keepShowFlag = true;
		if (messageLabel != null) messageLabel.text = message;
		if (loadingPanel != null) NGUITools.SetActive(loadingPanel.gameObject, true);

		// Each timed show starts its own coroutine, and the first to finish hides the panel and
		// runs all queued callbacks. For example, Show("a", 3, f) followed at once by Show("b", 1,
		// g) hides after 1 second and runs both f and g.
		if (afterWait != null)
			afterWaitEvent += afterWait;

        wait (waitTime);
    }

    public void DoSetMessage(string message) 
    {
        if (messageLabel != null)
        {
            messageLabel.text = message;
        }
    }

    public bool CheckShow()
    {
        if (loadingPanel == null) return false;

        return NGUITools.GetActive (loadingPanel.gameObject);
    }

    void wait(float waitTime)
    {
        StartCoroutine("doWait", waitTime);
    }
    
    IEnumerator doWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (loadingPanel != null) NGUITools.SetActive(loadingPanel.gameObject, false);
        keepShowFlag = false;
        if (messageLabel != null)
        {
            messageLabel.text = Localization.Get(LocalizationTag.UI_MESSAGE_CONNECTING_SERVER);
        }

        if (afterWaitEvent != null)
        {
            afterWaitEvent();
            // Cleared after invoking, so each callback runs at most once.
            afterWaitEvent = null;
        }
    }
}
