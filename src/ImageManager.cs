/// <summary>
/// Sprites the UI shows by tag; the tag's name is the sprite's name.
/// </summary>
public enum ImageTag {
	none,
	NULL,
	GOLD,
	CASH,
	ITEM_LOBBY_BURNINGSOUL,
	ITEM_LOBBY_SUPERCHARGE,
	ITEM_LOBBY_MAXPOWER,
	ITEM_LOBBY_SHIELD,
	ITEM_LOBBY_SUPERBURSTCAPSULE,
	ITEM_LOBBY_RANDOM,
	ITEM_LOBBY_RANDOM_ATTACKPOTION,
	ITEM_LOBBY_RANDOM_HPPOTION,
	ITEM_LOBBY_RANDOM_COINBONUS,
	ITEM_LOBBY_RANDOM_SCOREBONUS,
	img_Lobby_BurningSoulIcon_mono,
	img_Lobby_SuperChargeIcon_mono,
	img_Lobby_MaxPowerIcon_mono,
	img_Lobby_ShieldIcon_mono,
	img_Lobby_SuperBurstCapsuleIcon_mono,
	UI_EQUIPMENT_TAP_SELECTED,
	UI_EQUIPMENT_TAP_UNSELECTED,
	img_gpg_icon,
	img_gpg_achievementsIcon,
	img_gpg_leaderBoardIcon,
	img_icon_normalChest,
	img_ranking_itemBg_1st,
	img_ranking_itemBg_2nd,
	img_ranking_itemBg_3rd,
	img_ranking_itemBg_other,
	img_reward_success,
	img_reward_failure,
}

/// <summary>
/// Finds the atlas and sprite of an image tag. The stand-in build has no atlases, so the atlas is
/// null and the sprite name is the tag's name; none and NULL give no sprite.
/// </summary>
public static class ImageManager {
	public static void Get(ImageTag tag, out UIAtlas atlas, out string spriteName) {
		Get(tag.ToString(), out atlas, out spriteName);
	}

	public static void Get(string tag, out UIAtlas atlas, out string spriteName) {
		atlas		= null;
		spriteName	= (string.IsNullOrEmpty(tag) || tag == ImageTag.none.ToString() || tag == ImageTag.NULL.ToString()) ? string.Empty : tag;
	}
}
