/// <summary>
/// The random lobby item effects, in the order of UIRandomLobbyItem's icons.
/// </summary>
public enum LobbyRandomItemType {
	AttackBonus,
	HpBonus,
	GoldBonus,
	ScoreBonus,
}

/// <summary>
/// Lobby items bought for the next play.
/// </summary>
public static class LobbyItemManager {
	/// <summary>
	/// True when the random lobby item drawn for this play is of the given type.
	/// </summary>
	public static bool checkPurchaedLobbyRandomItem(LobbyRandomItemType type) {
		return PlayerStatusManager.Instance.randomLobbyItemIndex == (int)type;
	}

	/// <summary>
	/// The stage has been entered once: the lobby items chosen for it are used up, so a following
	/// stage level and the next play start without them.
	/// </summary>
	public static void markFirstEnterance() {
		PlayerStatusManager status	= PlayerStatusManager.Instance;
		System.Array.Clear(status.purchasedLobbyItems, 0, status.purchasedLobbyItems.Length);
		status.usedGoldToBuyLobbyItem	= 0;
	}
}
