// Stand-in for the AdColony plugin. Not the real library: the configured zones have a video ready, and
// ShowVideoAd finishes at once and reports OnVideoFinished(true).
using System;
using System.Collections.Generic;

public static class AdColony
{
	static readonly List<string> zones = new List<string>();

	public static event Action<bool> OnVideoFinished;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		zones.AddRange(zoneIds);
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return zones.Contains(zoneId);
	}

	public static bool ShowVideoAd(string zoneId)
	{
		bool shown = IsVideoAvailable(zoneId);
		if (OnVideoFinished != null)
		{
			OnVideoFinished(shown);
		}
		return shown;
	}
}
