// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api). Not the real library: a rewarded video
// is loaded at once, and showing it uses it up and runs opening, started, rewarded and closed at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		public readonly List<string> testDevices = new List<string>();

		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			public Builder AddTestDevice(string deviceId)
			{
				request.testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return request;
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class InterstitialAd
	{
	}

	public class BannerView
	{
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;

		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		/// <summary>Loads at once and reports OnAdLoaded.</summary>
		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
			if (OnAdLoaded != null)
			{
				OnAdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>Plays the whole video at once; the next show needs a new LoadAd.</summary>
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if (OnAdStarted != null)
			{
				OnAdStarted(this, EventArgs.Empty);
			}
			if (OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
