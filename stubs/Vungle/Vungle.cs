// Stand-in for the Vungle plugin. Not the real library: an ad is available once init ran, and playAd
// finishes at once and reports onAdFinishedEvent with a completed view.
using System;

public class AdFinishedEventArgs : EventArgs
{
}

public static class Vungle
{
	static bool initialized;

	public static event Action<string> onLogEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		initialized = true;
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}

	public static bool isAdvertAvailable()
	{
		return initialized;
	}

	public static void playAd(bool incentivized)
	{
		if (!initialized)
		{
			return;
		}
		if (onAdFinishedEvent != null)
		{
			onAdFinishedEvent(new AdFinishedEventArgs());
		}
	}
}
