// Stand-in for Unity Ads (UnityEngine.Advertisements). Not the real library: every placement is ready once
// initialized, and Show finishes at once with ShowResult.Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported = true;
		public static bool isInitialized;

		public static void Initialize(string appId)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}
	}
}
