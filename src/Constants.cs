/// <summary>
/// Game-wide fixed values.
/// </summary>
public static class Constants {
	// Slots
	public	const	int		WEAPON_SLOT_COUNT			= 3;
	public	const	int		ARTIFACT_SLOT_COUNT			= 3;
	/// <summary>User level needed to open each artifact slot without paying (slot 0 is always open).</summary>
	public	static readonly	int[]	USERLEVEL_USE_ARTIFACTSLOT	= { 0, 10, 20 };
	/// <summary>Per artifact slot: { currency code (1 gold, 2 cash), price }.</summary>
	public	static readonly	int[,]	PRICEINFOS_BUY_ARTIFACTSLOT	= { { 1, 0 }, { 1, 10000 }, { 2, 50 } };

	// Inventory
	public	const	int		COUNT_ADDINVENSLOT			= 5;
	public	const	int		PRICE_CASH_ADDINVENSLOT		= 10;
	public	const	int		COUNT_INVENSLOT_MAX			= 100;

	// AP: one point every TIME_SECOND_AP_CHARGE seconds up to COUNT_AP_MAX.
	public	const	int		COUNT_AP_MAX				= 5;
	public	const	int		TIME_SECOND_AP_CHARGE		= 300;
	/// <summary>AP cost of a special stage, by difficulty (easy, normal, hard).</summary>
	public	static readonly	int[]	COUNT_AP_STAGE_SPECIAL		= { 1, 2, 3 };

	// Stage
	/// <summary>Meters the stage advances per second.</summary>
	public	const	int		METER_WIEGHT				= 10;
	public	const	int		STAGE_MAX_COUNT				= 5;
	/// <summary>Score multiplier of a normal stage, by difficulty.</summary>
	public	static readonly	int[]	MULTIPLIER_STAGE_NORMAL		= { 1, 2, 3 };
	public	const	int		STAGE_REWARD_GOLD_MAX		= 100000;
	public	const	int		STAGE_SCORE_NORMAL_EASY_MAX	= 1000000;
	public	const	int		STAGE_SCORE_NORMAL_NORMAL_MAX	= 2000000;
	public	const	int		STAGE_SCORE_NORMAL_HARD_MAX	= 3000000;

	// User
	public	const	int		USERLEVEL_MAX				= 60;

	// Ranking
	public	const	int		COUNT_RANKING_ITEM			= 10;

	// Shop
	public	const	int		INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM	= 100;

	// Random lobby items: multipliers of the reward.
	public	const	float	WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS	= 1.2f;
	public	const	float	WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS	= 1.2f;
}

/// <summary>
/// Object tags used by the game.
/// </summary>
public static class c_gameTag {
	public	const	string	Utill		= "Utill";
	public	const	string	Scene		= "Scene";
	public	const	string	Stage		= "Stage";
	public	const	string	LandForm	= "LandForm";
}
