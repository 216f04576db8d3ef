using System;
using System.Collections.Generic;
using GooglePlayGames;

/// <summary>
/// Achievements of the game on Google Play Games. None (0) means no achievement. The id sent to
/// Google Play Games is the member's name.
/// </summary>
public enum GameAchievementType
{
	None = 0,
	NuubNuub,
	GuardianOfPeace,
	HeroOfWorld,
	PowerOfBest,
	FiveStar,
	Frequenter,
	GoldCollector,
	Nana_Mai_MaxLevel,
	Mari_Nut_MaxLevel,
}

/// <summary>
/// Leaderboards: one per normal-stage difficulty and one for every difficulty together. The id sent
/// to Google Play Games is the member's name.
/// </summary>
public enum GpgLeaderBoardType
{
	stage_type_nomal_diff_easy,
	stage_type_nomal_diff_normal,
	stage_type_nomal_diff_hard,
	stage_type_nomal_diff_total,
}

/// <summary>
/// Google Play Games front of the game: sign-in, achievements, leaderboards and their UIs.
/// Reports made while signed out are dropped, unless signInFirst asks for a silent sign-in first.
/// </summary>
public static class CartonGpgHelper
{
	public static void SignIn(bool isSilentMode)
	{
		if (GetSignInState())
		{
			return;
		}

		PlayGamesPlatform.Instance.Authenticate((success) =>
		{
			UnityEngine.Debug.Log("GPG sign-in " + (success ? "succeeded" : "failed"));
		}, isSilentMode);
	}

	public static bool GetSignInState()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public static void SetStageLevelInfo()
	{
	}

	public static void ShowAchievementsUI()
	{
		if (GetSignInState())
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
	}

	public static void ShowLeaderboardUI()
	{
		if (GetSignInState())
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}
	}

	/// <summary>
	/// progress is a percentage; 100 unlocks the achievement.
	/// </summary>
	public static void ReportProgress(GameAchievementType type, float progress, bool signInFirst = false)
	{
		if (type == GameAchievementType.None || !ready(signInFirst))
		{
			return;
		}

		PlayGamesPlatform.Instance.ReportProgress(type.ToString(), progress, null);
	}

	public static void IncrementingAchievement(GameAchievementType type, int steps, bool signInFirst = false)
	{
		if (type == GameAchievementType.None || steps <= 0 || !ready(signInFirst))
		{
			return;
		}

		PlayGamesPlatform.Instance.IncrementAchievement(type.ToString(), steps, null);
	}

	/// <summary>
	/// Posts to the leaderboard of a normal-stage difficulty; other difficulties have none.
	/// </summary>
	public static void PostingScoreLeaderBoard(StageDifficulty difficulty, int score)
	{
		switch (difficulty)
		{
			case StageDifficulty.easy:
				PostingScoreLeaderBoard(GpgLeaderBoardType.stage_type_nomal_diff_easy, score);
				break;
			case StageDifficulty.normal:
				PostingScoreLeaderBoard(GpgLeaderBoardType.stage_type_nomal_diff_normal, score);
				break;
			case StageDifficulty.hard:
				PostingScoreLeaderBoard(GpgLeaderBoardType.stage_type_nomal_diff_hard, score);
				break;
		}
	}

	public static void PostingScoreLeaderBoard(GpgLeaderBoardType type, int score)
	{
		if (!GetSignInState())
		{
			return;
		}

		PlayGamesPlatform.Instance.ReportScore(score, type.ToString(), null);
	}

	static bool ready(bool signInFirst)
	{
		if (!GetSignInState() && signInFirst)
		{
			SignIn(true);
		}

		return GetSignInState();
	}
}
