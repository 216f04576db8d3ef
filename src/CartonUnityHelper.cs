using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the game's scenes and UI.
/// </summary>
public static class CartonUnityHelper {
	static	readonly	DateTime	UNIX_EPOCH	= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public	const	int		NICKNAME_LENGTH_MIN			= 2;
	public	const	int		NICKNAME_LENGTH_MAX			= 12;
	public	const	int		RANKING_NAME_LENGTH_MIN		= 1;

	#region time
	/// <summary>
	/// Whole seconds since 1970-01-01 UTC of a device-clock time.
	/// </summary>
	public static double ConvertToUnixTimeStamp(DateTime date) {
		return Math.Floor((date.ToUniversalTime() - UNIX_EPOCH).TotalSeconds);
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC of a time on the Korean (UTC+9) clock, such as
	/// DateTime.UtcNow.AddHours(9).
	/// </summary>
	public static double ConvertToUnixTimeStampKorea(DateTime koreaDate) {
		return Math.Floor((DateTime.SpecifyKind(koreaDate, DateTimeKind.Utc).AddHours(-9) - UNIX_EPOCH).TotalSeconds);
	}
	#endregion

	#region user
	/// <summary>
	/// A nickname needs NICKNAME_LENGTH_MIN..NICKNAME_LENGTH_MAX characters (a ranking name from
	/// RANKING_NAME_LENGTH_MIN); blanks around it do not count.
	/// </summary>
	public static bool IsCorrectUserNickNameLength(string nickName, bool isRankingName = false) {
		if (nickName == null) {
			return false;
		}
		int length	= nickName.Trim().Length;
		int min		= isRankingName ? RANKING_NAME_LENGTH_MIN : NICKNAME_LENGTH_MIN;
		return length >= min && length <= NICKNAME_LENGTH_MAX;
	}

	/// <summary>
	/// Reads another user's summary from a server reply dictionary: user_id, user_name, exp and
	/// the character as charac_id and charac_level.
	/// </summary>
	public static void GetFrontUserInfo(out FrontUserInfo userInfo, object data) {
		userInfo	= new FrontUserInfo();
		Dictionary<string, object> info	= data as Dictionary<string, object>;
		if (info == null) {
			return;
		}

		object value;
		if (info.TryGetValue("user_id", out value) && value != null) {
			userInfo.user_id	= int.Parse(value.ToString());
		}
		if (info.TryGetValue("user_name", out value) && value != null) {
			userInfo.user_name	= value.ToString();
		}
		if (info.TryGetValue("exp", out value) && value != null) {
			userInfo.exp	= int.Parse(value.ToString());
		}
		if (info.TryGetValue("charac_id", out value) && value != null) {
			userInfo.characInfo			= new PlayerCharacter();
			userInfo.characInfo.index	= int.Parse(value.ToString());
			if (info.TryGetValue("charac_level", out value) && value != null) {
				userInfo.characInfo.level	= short.Parse(value.ToString());
			}
		}
	}

	/// <summary>
	/// Postals not yet expired: a deleteTime of 0 or less never expires, else it is a unix time.
	/// </summary>
	public static int GetValidPostCount() {
		double now	= ConvertToUnixTimeStamp(DateTime.Now);
		int count	= 0;
		foreach (Postal postal in PlayerBaseInformationManager.Instance.postalList.Values) {
			if (postal != null && (postal.deleteTime <= 0 || postal.deleteTime > now)) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// True when a recorded quest has reached its step's value and waits for its reward.
	/// </summary>
	public static bool HasRewardReadyQuest() {
		foreach (int questId in Recorder.In.ProgressQuestList.Keys) {
			if (UIAchievementListManager.CheckUIQuestState(questId) == QuestState.Enable) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Empties the local save and reloads its defaults; resetPlayerInfo also clears the player
	/// information in memory.
	/// </summary>
	public static void ResetLocalData(bool resetPlayerInfo) {
		PlayerStatusManager.Instance.deleteAllData();
		PlayerStatusManager.Instance.LoadData();
		if (resetPlayerInfo) {
			PlayerBaseInformationManager.Instance.reset();
		}
	}
	#endregion

	#region language
	/// <summary>
	/// The language kept in PlayerPrefs "Language" (an ApplyLocalization name). Unset, it is the
	/// device language when the game has it, else English, and is stored.
	/// </summary>
	public static string LanguageSetting() {
		string language	= PlayerPrefs.GetString("Language", string.Empty);
		if (string.IsNullOrEmpty(language)) {
			ApplyLocalization applied;
			if (Enum.TryParse<ApplyLocalization>(Application.systemLanguage.ToString(), out applied) == false) {
				applied	= ApplyLocalization.English;
			}
			language	= applied.ToString();
			PlayerPrefs.SetString("Language", language);
			PlayerPrefs.Save();
		}
		return language;
	}
	#endregion

	#region strings
	/// <summary>
	/// Digits grouped by commas: 1234567 gives "1,234,567".
	/// </summary>
	public static string SeperatedPointString(this int value) {
		return value.ToString("#,##0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string StageDifficultyString(StageDifficulty difficulty) {
		switch (difficulty) {
			case StageDifficulty.easy:		return Localization.Get(LocalizationTag.UI_MENU_EASY);
			case StageDifficulty.normal:	return Localization.Get(LocalizationTag.UI_MENU_NORMAL);
			case StageDifficulty.hard:		return Localization.Get(LocalizationTag.UI_MENU_HARD);
		}
		return string.Empty;
	}

	/// <summary>
	/// Name and description from the text table ("ITEM_NAME_&lt;index&gt;", "ITEM_DESC_&lt;index&gt;"), and
	/// for a weapon its damage. False for no item.
	/// </summary>
	public static bool GetItemTooltipString(InventoryGameItem item, out string name, out string description, out string damage) {
		name		= string.Empty;
		description	= string.Empty;
		damage		= string.Empty;
		if (item == null) {
			return false;
		}

		name		= Localization.Get("ITEM_NAME_" + item.index);
		description	= Localization.Get("ITEM_DESC_" + item.index);
		if (item.currentType == ItemType.weapon) {
			damage	= SeperatedPointString(Mathf.FloorToInt(GetWeaponDamage(item.index, item.grade, item.exp)));
		}
		return true;
	}

	/// <summary>
	/// A weapon's damage: 10 per grade, plus a tenth of that per level above 1 reached with exp.
	/// </summary>
	public static float GetWeaponDamage(int index, int grade, int exp) {
		int level	= WeaponLevelupContainer.Instance.GetLevel(exp);
		float baseDamage	= 10f * Mathf.Max(grade, 1);
		return baseDamage * (1f + 0.1f * (level - 1));
	}
	#endregion

	#region ui
	public static void ChangeIconImage(ImageTag imageTag, UISprite sprite) {
		if (sprite == null) {
			return;
		}
		UIAtlas atlas;
		string spriteName;
		ImageManager.Get(imageTag, out atlas, out spriteName);
		if (atlas != null) {
			sprite.atlas	= atlas;
		}
		sprite.spriteName	= spriteName;
	}

	/// <summary>
	/// Icon of an item: money shows the gold or cash sprite, other items "item_&lt;index&gt;"; grade
	/// is the item's grade; leftText the level of equipment ("Lv.3") or the count of other items
	/// ("x5"); rightText the item's name when showName is set.
	/// </summary>
	public static void CheckUIEquipmentIconInformation(InventoryGameItem item, ref UIAtlas atlas, ref string spriteName, ref int grade, ref string leftText, ref string rightText, bool showName) {
		atlas		= null;
		spriteName	= string.Empty;
		grade		= 0;
		leftText	= string.Empty;
		rightText	= string.Empty;
		if (item == null) {
			return;
		}

		switch (item.currentType) {
			case ItemType.etc:
				string tag	= item.index == (int)PresentType.gold ? ImageTag.GOLD.ToString() : item.index == (int)PresentType.cash ? ImageTag.CASH.ToString() : "item_" + item.index;
				ImageManager.Get(tag, out atlas, out spriteName);
				break;
			default:
				ImageManager.Get("item_" + item.index, out atlas, out spriteName);
				break;
		}

		grade	= item.grade;
		if (item.currentType == ItemType.weapon || item.currentType == ItemType.artifact) {
			leftText	= "Lv." + WeaponLevelupContainer.Instance.GetLevel(item.exp);
		}
		else if (item.amount > 0) {
			leftText	= "x" + SeperatedPointString(item.amount);
		}

		if (showName) {
			rightText	= Localization.Get("ITEM_NAME_" + item.index);
		}
	}

	/// <summary>
	/// Enables or disables the button's UIButton.
	/// </summary>
	public static void SetButtonEnable(GameObject button, bool enable) {
		if (button == null) {
			return;
		}
		UIButton uiButton	= button.GetComponent<UIButton>();
		if (uiButton != null) {
			uiButton.enabled	= enable;
		}
	}

	/// <summary>
	/// Lists the equipment of a boss raid's reward box, in box order, as the items the stage is
	/// known for (shown first).
	/// </summary>
	public static void BossRaidStageSpecificItemIdx(int stageLevel, List<RandomBoxItemInfoElement> items, List<int> specificItemIndexList) {
		specificItemIndexList.Clear();
		if (items == null) {
			return;
		}
		foreach (RandomBoxItemInfoElement item in items) {
			if (item != null && (item.type == ItemType.weapon || item.type == ItemType.artifact) && specificItemIndexList.Contains(item.item_index) == false) {
				specificItemIndexList.Add(item.item_index);
			}
		}
	}
	#endregion

	#region audio
	static	HashSet<string>	_createdPlayLists	= new HashSet<string>();

	/// <summary>
	/// Makes the playlist from the clips once; ResetMasterAudioCheck lets it be made again.
	/// </summary>
	public static void MasterAudioCreatePlayList(BgmPlayListNames playListName, BgmFileNames[] fileNames) {
		string name	= playListName.ToString();
		if (_createdPlayLists.Contains(name) && MasterAudio.HasPlaylist(name)) {
			return;
		}

		List<string> clips	= new List<string>();
		if (fileNames != null) {
			foreach (BgmFileNames fileName in fileNames) {
				clips.Add(fileName.ToString());
			}
		}
		MasterAudio.CreatePlaylist(name, clips);
		_createdPlayLists.Add(name);
	}

	/// <summary>
	/// Plays the playlist's clip, looping. With restart false a playlist already playing goes on.
	/// </summary>
	public static void PlayBgm(BgmPlayListNames playListName, int clipIndex, bool restart = true) {
		string name	= playListName.ToString();
		if (restart == false && MasterAudio.PlayingPlaylist == name) {
			return;
		}
		MasterAudio.StartPlaylist(name, clipIndex, true);
	}

	public static void ResetMasterAudioCheck() {
		_createdPlayLists.Clear();
	}
	#endregion
}
