// Stand-in for the Google Play Games plugin (GooglePlayGames). Not the real library: it signs in at once
// as a local player and keeps achievements and leaderboard scores in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled;

		public string localUserName;
		/// <summary>Achievement id -> percent reported (100 = unlocked).</summary>
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		/// <summary>Incremental achievement id -> steps so far.</summary>
		public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
		/// <summary>Leaderboard id -> best score.</summary>
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		/// <summary>
		/// Empty in this stub: the configuration is ignored, unlike the plugin, which builds its
		/// client from it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
		}

		/// <summary>
		/// Only returns Instance here; the plugin also makes itself Social.Active.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		/// <summary>Signs in at once (silent or not) as the local player.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			localUserName = "Local Player";
			log("signed in as " + localUserName);
			if (callback != null)
			{
				callback(true);
			}
		}

		public bool IsAuthenticated()
		{
			return localUserName != null;
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			bool ok = IsAuthenticated();
			if (ok)
			{
				double old;
				achievements.TryGetValue(achievementId, out old);
				achievements[achievementId] = Math.Max(old, progress);
				log("achievement " + achievementId + " " + achievements[achievementId]);
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			bool ok = IsAuthenticated();
			if (ok)
			{
				int old;
				achievementSteps.TryGetValue(achievementId, out old);
				achievementSteps[achievementId] = old + steps;
				log("achievement " + achievementId + " steps " + achievementSteps[achievementId]);
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = IsAuthenticated();
			if (ok)
			{
				long old;
				if (!scores.TryGetValue(board, out old) || old < score)
				{
					scores[board] = score;
				}
				log("leaderboard " + board + " score " + score);
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		/// <summary>
		/// Only logs here; the plugin opens the Play Games achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			log("achievements UI");
		}

		/// <summary>
		/// Only logs here; the plugin opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			log("leaderboard UI");
		}

		static void log(string text)
		{
			if (DebugLogEnabled)
			{
				Debug.Log("[PlayGames] " + text);
			}
		}
	}
}
