/*
 * Shows the lobby's selected character id and level, and shows the buy button only while that
 * character is not bought. Buy and level-up replies write their changes into PlayerStatusManager,
 * save it, and then call Initialize again so the screen reads the new values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's character choice: the selected character (lobbySelectedCharId) and whether it is
/// bought; buy and level-up replies update it.
/// </summary>
public class UICharacterListManager : MonoBehaviour {
	public UILabel selectedCharacterLabel;
	public GameObject buyButton;		// shown while the selected character is not bought

	private static UICharacterListManager instance = null;
	public static UICharacterListManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UICharacterListManager)) as UICharacterListManager;
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		// Only a destroyed current instance clears the field, so a newer manager set by its own
		// Awake is kept.
		if (instance == this) {
			instance = null;
		}
	}

	public void Initialize() {
		int charId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		bool bought = false;
		// A character with no entry stays unbought, so the buy button shows.
		PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(charId, out bought);
		if (selectedCharacterLabel != null) {
			// For charId 3 at level 5 the label reads "3 LV.5".
			selectedCharacterLabel.text = string.Format("{0} LV.{1}", charId, PlayerBaseInformationManager.Instance.getCharacterLevelByChararcterId(charId));
		}
		if (buyButton != null) {
			NGUITools.SetActive(buyButton, !bought);
		}
		if (UIPlayerStatus.Instance != null) {
			UIPlayerStatus.Instance.UpdateCharacterStatus();
		}
	}

	/// <summary>
	/// The bought character becomes the one played.
	/// </summary>
	public void ApplyCharacterBuyResult(int charId) {
		PlayerStatusManager.Instance.lobbyCharacterBuyStates[charId] = true;
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, charId);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, charId);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.playerCharacterList, PlayerBaseInformationManager.Instance.playerCharacList);
		PlayerStatusManager.Instance.SaveData();
		Initialize();
	}

	/// <summary>
	/// Reads charac_id and charac_level, as load_user_info's charac_info does.
	/// </summary>
	public void ApplyCharacterLevelUpResult(Dictionary<string, object> resultData) {
		object id = null, level = null;
		resultData.TryGetValue("charac_id", out id);
		resultData.TryGetValue("charac_level", out level);
		// If either key is missing, nothing is updated, saved or refreshed.
		if (id == null || level == null) {
			return;
		}
		// Both values are parsed from their text, so a number or a numeric string works; a level
		// above 32767 throws OverflowException.
		PlayerBaseInformationManager.Instance.UpdateCharacterLevel(int.Parse(id.ToString()), short.Parse(level.ToString()));
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.playerCharacterList, PlayerBaseInformationManager.Instance.playerCharacList);
		PlayerStatusManager.Instance.SaveData();
		Initialize();
	}
}
