using UnityEngine;

/// <summary>
/// Scores of the running play: combo and chain kills. KeepPlayData moves them into
/// PlayerStatusManager's game values, where the lobby reads them for the reward.
/// </summary>
public static class ScoreManager
{
	public const int COMBO_SCORE = 10;
	public const int CHAIN_KILL_SCORE = 20;

	static int combo = 0;
	static int maxCombo = 0;
	static int chainKill = 0;

	/// <summary>
	/// Counts one kill into the play: the combo and the chain-kill count both grow by one.
	/// </summary>
	public static void AddOnePlayDataScore()
	{
		combo++;
		chainKill++;
		if(combo > maxCombo)
		{
			maxCombo = combo;
		}
	}

	/// <summary>
	/// Keeps the play's best combo (the higher of kept and played) and adds its chain kills to the
	/// game values, then starts a new play, so a second call keeps nothing twice.
	/// </summary>
	public static void KeepPlayData()
	{
		PlayerStatusManager status = PlayerStatusManager.Instance;
		if(status != null)
		{
			int keptCombo = status.getValue<int>(PlayerStatusManager.PlayerStatus.gameMaxCombo);
			if(maxCombo > keptCombo)
			{
				status.setValue(PlayerStatusManager.PlayerStatus.gameMaxCombo, maxCombo);
			}
			int keptChainKill = status.getValue<int>(PlayerStatusManager.PlayerStatus.gameChainKill);
			status.setValue(PlayerStatusManager.PlayerStatus.gameChainKill, keptChainKill + chainKill);
		}
		combo = 0;
		maxCombo = 0;
		chainKill = 0;
	}

	public static int GetMaxComboScore()
	{
		if(PlayerStatusManager.Instance == null)
		{
			return 0;
		}
		return PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameMaxCombo) * COMBO_SCORE;
	}

	public static int GetChainKillScore()
	{
		if(PlayerStatusManager.Instance == null)
		{
			return 0;
		}
		return PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameChainKill) * CHAIN_KILL_SCORE;
	}
}
