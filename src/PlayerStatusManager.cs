using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The player's saved state: one value per PlayerStatus key, each with its default. SaveData keeps
/// every value in PlayerPrefs under the key's name as JSON text of the value (public fields
/// included); LoadData reads them back as the key's type (the type of its default).
/// Values handed out by getValue are the stored objects themselves.
/// </summary>
public class PlayerStatusManager {
	public enum PlayerStatus {
		// Account
		uniqueId,
		publicKey,
		userId,
		facebookLinkedUserId,
		termsAndConditionsOk,
		lastLoginTime,
		// Player
		exp,
		cash,
		gold,
		ap,
		apLastUseTime,
		inventorySize,
		maxNormalStageDifficulty,
		playerCharacterList,
		characterId,
		lobbySelectedCharId,
		freePlayCharId,
		itemLastUniqueId,
		postalLastUniqueId,
		rankingLastUniqueId,
		inventory,
		weaponSlots,
		artifactSlots,
		lobbyItems,
		quests,
		maxScores,
		lastLimitedPurchaseTimeInfos,
		postals,
		viewAdTimeInfos,
		attendanceDay,
		lastLocalNoticeTime,
		// Ranking
		lastRankingNickName,
		myLastRankingInfos,
		rankingInfos,
		// Scene flow
		sceneLobbyLoadState,
		firstTutorialScene,
		afterTutorialScene,
		// Values of the last play, read by the lobby's reward screen
		gameScore,
		gameGold,
		gameMaxCombo,
		gameChainKill,
		gameStageClearState,
		specialStageResult,
		rewardGold,
		rewardExp,
		rewardTotalScore,
	}

	static	readonly	PlayerStatus[]	IN_GAME_KEYS	= {
		PlayerStatus.gameScore, PlayerStatus.gameGold, PlayerStatus.gameMaxCombo, PlayerStatus.gameChainKill,
		PlayerStatus.gameStageClearState, PlayerStatus.specialStageResult,
		PlayerStatus.rewardGold, PlayerStatus.rewardExp, PlayerStatus.rewardTotalScore,
	};

	static	readonly	JsonSerializerOptions	jsonOptions	= new JsonSerializerOptions { IncludeFields = true };

	static PlayerStatusManager instance;
	public static PlayerStatusManager Instance {
		get {
			if (instance == null) {
				instance = new PlayerStatusManager();
			}
			return instance;
		}
	}

	private	Dictionary<PlayerStatus, object>	_values	= new Dictionary<PlayerStatus, object>();

	/// <summary>Lobby characters by id; true once the player owns it.</summary>
	public	Dictionary<int, bool>	lobbyCharacterBuyStates	= new Dictionary<int, bool> { { 1, false }, { 2, false }, { 3, false }, { 4, false }, { 5, false } };
	/// <summary>True until the lobby has chosen its character once after start.</summary>
	public	bool	IsFirstLobbyCharSetting	= true;
	/// <summary>Lobby items checked for the next play, by lobby item index.</summary>
	public	bool[]	purchasedLobbyItems		= new bool[5];
	public	int		usedGoldToBuyLobbyItem	= 0;
	/// <summary>LobbyRandomItemType drawn for the next play; -1 none.</summary>
	public	int		randomLobbyItemIndex	= -1;

	PlayerStatusManager() {
		foreach (PlayerStatus key in Enum.GetValues(typeof(PlayerStatus))) {
			_values[key] = defaultValue(key);
		}
	}

	static object defaultValue(PlayerStatus key) {
		switch (key) {
			case PlayerStatus.uniqueId:
			case PlayerStatus.publicKey:
			case PlayerStatus.lastRankingNickName:
				return string.Empty;
			case PlayerStatus.termsAndConditionsOk:
			case PlayerStatus.specialStageResult:
				return false;
			case PlayerStatus.firstTutorialScene:
				return true;
			case PlayerStatus.lastLoginTime:
			case PlayerStatus.lastLocalNoticeTime:
				return DateTime.MinValue;
			case PlayerStatus.ap:
				return Constants.COUNT_AP_MAX;
			case PlayerStatus.apLastUseTime:
				return 0d;
			case PlayerStatus.inventorySize:
				return 20;
			case PlayerStatus.characterId:
			case PlayerStatus.lobbySelectedCharId:
			case PlayerStatus.freePlayCharId:
				return 1;
			case PlayerStatus.playerCharacterList:
				return new List<PlayerCharacter> { new PlayerCharacter { index = 1, level = 1 } };
			case PlayerStatus.inventory:
				return new List<PlayerInventory>();
			case PlayerStatus.weaponSlots:
				return new int[Constants.WEAPON_SLOT_COUNT];
			case PlayerStatus.artifactSlots:
				// Slot 0 is open, the others locked (-1) until bought or reached by level.
				int[] artifacts = new int[Constants.ARTIFACT_SLOT_COUNT];
				for (int i = 1; i < artifacts.Length; i++) {
					artifacts[i] = -1;
				}
				return artifacts;
			case PlayerStatus.lobbyItems:
				Dictionary<int, int> lobbyItems = new Dictionary<int, int>();
				for (int i = 0; i < 5; i++) {
					lobbyItems.Add(i, 0);
				}
				return lobbyItems;
			case PlayerStatus.quests:
				return new Dictionary<int, UserQuest>();
			case PlayerStatus.maxScores:
				return new int[3];
			case PlayerStatus.lastLimitedPurchaseTimeInfos:
				return new Dictionary<int, DateTime>();
			case PlayerStatus.postals:
				return new Dictionary<int, Postal>();
			case PlayerStatus.viewAdTimeInfos:
				// Created by the ad buttons on first use.
				return null;
			case PlayerStatus.myLastRankingInfos:
				// One entry per difficulty and one (COUNT) for all together.
				Dictionary<int, UIRankingInfo> lastInfos = new Dictionary<int, UIRankingInfo>();
				for (int i = 0; i <= (int)StageDifficulty.COUNT; i++) {
					lastInfos.Add(i, new UIRankingInfo { ranking = Constants.COUNT_RANKING_ITEM });
				}
				return lastInfos;
			case PlayerStatus.rankingInfos:
				Dictionary<int, List<UIRankingInfo>> lists = new Dictionary<int, List<UIRankingInfo>>();
				for (int i = 0; i <= (int)StageDifficulty.COUNT; i++) {
					lists.Add(i, new List<UIRankingInfo>());
				}
				return lists;
			case PlayerStatus.sceneLobbyLoadState:
				return LobbyScene.LoadState.lobby;
			case PlayerStatus.afterTutorialScene:
				return SceneNames.Lobby;
			case PlayerStatus.gameScore:
				// One score per difficulty.
				return new float[(int)StageDifficulty.COUNT];
			case PlayerStatus.gameStageClearState:
				return StageClearState.none;
			default:
				return 0;
		}
	}

	static Type typeOf(PlayerStatus key) {
		if (key == PlayerStatus.viewAdTimeInfos) {
			return typeof(Dictionary<int, DateTime>);
		}
		return defaultValue(key).GetType();
	}

	/// <summary>
	/// The value as T; an enum stored for a number (or the other way round) is converted.
	/// </summary>
	public T getValue<T>(PlayerStatus key) {
		object value;
		_values.TryGetValue(key, out value);
		if (value == null) {
			return default(T);
		}
		if (value is T) {
			return (T)value;
		}

		Type type = typeof(T);
		if (type.IsEnum) {
			return (T)Enum.ToObject(type, Convert.ToInt64(value));
		}
		return (T)Convert.ChangeType(value, type);
	}

	public void setValue(PlayerStatus key, object value) {
		_values[key] = value;
	}

	/// <summary>
	/// Every key without a saved value keeps (or gets back) its default.
	/// </summary>
	public void LoadData() {
		foreach (PlayerStatus key in Enum.GetValues(typeof(PlayerStatus))) {
			string name = key.ToString();
			if (PlayerPrefs.HasKey(name) == false) {
				_values[key] = defaultValue(key);
				continue;
			}
			_values[key] = JsonSerializer.Deserialize(PlayerPrefs.GetString(name), typeOf(key), jsonOptions);
		}
	}

	public void SaveData() {
		foreach (KeyValuePair<PlayerStatus, object> pair in _values) {
			object value = pair.Value;
			PlayerPrefs.SetString(pair.Key.ToString(), value == null ? "null" : JsonSerializer.Serialize(value, value.GetType(), jsonOptions));
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Empties the save; the values in memory stay until LoadData gives back the defaults.
	/// </summary>
	public void deleteAllData() {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Takes values by key name (e.g. from the cloud save), then saves. A value may be the key's
	/// value itself or its JSON text; unknown names are skipped.
	/// </summary>
	public void SetStatus(Dictionary<string, object> status) {
		if (status == null) {
			return;
		}
		foreach (KeyValuePair<string, object> pair in status) {
			PlayerStatus key;
			if (Enum.TryParse<PlayerStatus>(pair.Key, out key) == false) {
				continue;
			}
			Type type = typeOf(key);
			string text = pair.Value as string;
			if (text != null && type != typeof(string)) {
				_values[key] = JsonSerializer.Deserialize(text, type, jsonOptions);
			}
			else {
				_values[key] = pair.Value;
			}
		}
		SaveData();
	}

	/// <summary>
	/// Clears the values of the last play and its reward, and the random lobby item drawn for it,
	/// then saves.
	/// </summary>
	public void ResetSavedInGameData() {
		foreach (PlayerStatus key in IN_GAME_KEYS) {
			_values[key] = defaultValue(key);
		}
		randomLobbyItemIndex = -1;
		SaveData();
	}

	/// <summary>
	/// Makes the play's score a float[] with one entry per difficulty before the reward is worked
	/// out; numbers kept in another list form are copied over, anything else counts as 0.
	/// </summary>
	public void CheckRewardScore() {
		object value = _values[PlayerStatus.gameScore];
		float[] scores = value as float[];
		if (scores != null && scores.Length >= (int)StageDifficulty.COUNT) {
			return;
		}

		float[] checkedScores = new float[(int)StageDifficulty.COUNT];
		IList list = value as IList;
		if (list != null) {
			for (int i = 0; i < list.Count && i < checkedScores.Length; i++) {
				checkedScores[i] = Convert.ToSingle(list[i]);
			}
		}
		_values[PlayerStatus.gameScore] = checkedScores;
	}

	/// <summary>
	/// The continue's price came off with the reply's item lists; the money left is kept and saved.
	/// </summary>
	public void ApplyContinueGameResult(Dictionary<string, object> result) {
		setValue(PlayerStatus.cash, PlayerBaseInformationManager.Instance.cash);
		setValue(PlayerStatus.gold, PlayerBaseInformationManager.Instance.gold);
		SaveData();
	}
}
