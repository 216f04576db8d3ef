using UnityEngine;

/// <summary>
/// One weapon or artifact slot. While UIEquipSlotSelect waits for a slot of its type, a tap equips
/// the selected storage item here; otherwise a tap on an equipped item shows its item menu.
/// </summary>
public class UiInventoryEquipmentSlot : MonoBehaviour {
	public ItemType type = ItemType.weapon;
	public int slot = 0;
	public UIEquipmentIcon icon;
	public GameObject lockObject;		// shown while an artifact slot is locked
	public GameObject selectMarker;		// shown while this slot can take the selected item

	public void UpdateUI() {
		InventoryGameItem item = UIInventory.Instance != null ? UIInventory.Instance.GetEquipmentItem(type, slot) : null;
		if (icon != null) {
			icon.UpdateIcon(item);
		}
		if (lockObject != null) {
			NGUITools.SetActive(lockObject, IsLocked());
		}
	}

	public bool IsLocked() {
		int[] list = PlayerBaseInformationManager.Instance.artifactList;
		return type == ItemType.artifact && slot >= 0 && slot < list.Length && list[slot] < 0;
	}

	public void SetSelectMarker(bool show) {
		if (selectMarker != null) {
			NGUITools.SetActive(selectMarker, show);
		}
	}

	void OnClick() {
		if (UIInventory.Instance == null) {
			return;
		}
		if (UIEquipSlotSelect.Instance != null && UIEquipSlotSelect.Instance.IsSelecting(type)) {
			if (IsLocked()) {
				return;
			}
			UIEquipSlotSelect.Instance.SetEquipSlotSelectEnable(false, type);
			if (UIInventory.Instance.EquipItem(type, slot)) {
				if (UIInventoryItemMenu.Instance != null) {
					UIInventoryItemMenu.Instance.Hide();
				}
				if (UIPlayerStatus.Instance != null) {
					UIPlayerStatus.Instance.UpdateCharacterStatus();
				}
			}
			return;
		}
		InventoryGameItem item = UIInventory.Instance.GetEquipmentItem(type, slot);
		if (item != null) {
			UIInventory.Instance.SelectItem(item, true);
		}
	}
}
