/*
 * Shows the lobby's selected character level and the summed attack of the equipped weapons.
 * UIInventory.Refresh calls UpdateCharacterStatus after rebuilding its slots, so the sum follows
 * equipment changes.
 */
using UnityEngine;

/// <summary>
/// The selected character's level and the attack of the equipped weapons.
/// </summary>
public class UIPlayerStatus : MonoBehaviour {
	public UILabel levelLabel;
	public UILabel atkValueLabel;

	public int attack = 0;

	private static UIPlayerStatus instance = null;
	public static UIPlayerStatus Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIPlayerStatus)) as UIPlayerStatus;
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public void UpdateCharacterStatus() {
		int charId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
		if (levelLabel != null) {
			levelLabel.text = string.Format("LV.{0}", PlayerBaseInformationManager.Instance.getCharacterLevelByChararcterId(charId));
		}
		// Reset before summing. Each weapon's damage is floored before it is added, so 10.7 and
		// 5.6 give 15, not 16.
		attack = 0;
		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++) {
			// Empty slots, or a missing inventory screen, add nothing to the sum.
			InventoryGameItem item = UIInventory.Instance != null ? UIInventory.Instance.GetEquipmentItem(ItemType.weapon, i) : null;
			if (item != null) {
				attack += Mathf.FloorToInt(CartonUnityHelper.GetWeaponDamage(item.index, item.grade, item.exp));
			}
		}
		if (atkValueLabel != null) {
			atkValueLabel.text = attack.SeperatedPointString();
		}
	}
}
