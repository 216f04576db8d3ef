using UnityEngine;

/// <summary>
/// One storage cell of UIInventory. A tap gives the item to the open level-up or compound screen,
/// else selects it and shows the item menu.
/// </summary>
public class UIInventoryStorageSlot : MonoBehaviour {
	public UIEquipmentIcon icon;
	public GameObject selectMarker;

	private InventoryGameItem _item = null;

	public void UpdateUI(InventoryGameItem item, bool selected) {
		_item = item;
		if (icon != null) {
			icon.UpdateIcon(item);
		}
		if (selectMarker != null) {
			NGUITools.SetActive(selectMarker, selected);
		}
	}

	void OnClick() {
		if (_item == null || UIInventory.Instance == null) {
			return;
		}
		if (UIInventoryWeaponLevelup.Instance != null && NGUITools.GetActive(UIInventoryWeaponLevelup.Instance.gameObject)) {
			UIInventoryWeaponLevelup.Instance.UpdateItemIcon(_item);
			return;
		}
		if (UIInventoryWeaponCompound.Instance != null && NGUITools.GetActive(UIInventoryWeaponCompound.Instance.gameObject)) {
			UIInventoryWeaponCompound.Instance.UpdateItemIcon(_item);
			return;
		}
		UIInventory.Instance.SelectItem(_item, false);
	}
}
