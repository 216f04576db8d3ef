using UnityEngine;

/// <summary>
/// After Equip is pressed: the slots of the item's type are marked and wait for a tap
/// (UiInventoryEquipmentSlot) to take the selected item.
/// </summary>
public class UIEquipSlotSelect : MonoBehaviour {
	public GameObject guide;

	private bool _enable = false;
	private ItemType _type = ItemType.weapon;

	private static UIEquipSlotSelect instance = null;
	public static UIEquipSlotSelect Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIEquipSlotSelect)) as UIEquipSlotSelect;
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

	public bool IsSelecting(ItemType type) {
		return _enable && _type == type;
	}

	public void SetEquipSlotSelectEnable(bool enable, ItemType type) {
		_enable = enable;
		_type = type;
		if (guide != null) {
			NGUITools.SetActive(guide, enable);
		}
		UiInventoryEquipmentSlot[] slots = FindObjectsOfType(typeof(UiInventoryEquipmentSlot)) as UiInventoryEquipmentSlot[];
		if (slots == null) {
			return;
		}
		foreach (UiInventoryEquipmentSlot slot in slots) {
			slot.SetSelectMarker(enable && slot.type == type && !slot.IsLocked());
		}
	}
}
