/// <summary>
/// Item kinds as sent in item lists { type, uid, index, grade, count }.
/// etc items are money by index: 1 gold, 2 cash, 3 friend point, 4 AP.
/// </summary>
public enum ItemType {
	none		= 0,
	lobby_item	= 1,
	weapon		= 2,
	artifact	= 3,
	random_box	= 4,
	item_box	= 5,
	etc			= 6,
	/// <summary>Cash is an etc item (index 2).</summary>
	cash		= etc,
}

/// <summary>
/// Currency of a price; gold and cash match the etc item indexes.
/// </summary>
public enum PriceType {
	none	= 0,
	gold	= 1,
	cash	= 2,
	krw		= 3,
}

/// <summary>
/// Index of an etc reward.
/// </summary>
public enum PresentType {
	none		= 0,
	gold		= 1,
	cash		= 2,
	friendPoint	= 3,
	ap			= 4,
}

/// <summary>
/// In-app products by store SKU; the value is the product's shop index.
/// </summary>
public enum InAppProductId {
	event_ruby_700_g15		= 2001,
	event_ruby_1450_g30		= 2002,
	event2_ruby_650_g19		= 2003,
	event2_ruby_1370_g39	= 2004,
}

public enum GuildMemberGrade {
	member	= 0,
	master	= 1,
}

public enum ViewAdRewardType {
	Ruby,
	RandomLobbyItem,
}
