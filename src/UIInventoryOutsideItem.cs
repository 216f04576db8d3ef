using UnityEngine;

/// <summary>
/// One slot of a UIInventoryOutsideItemManager; a tap takes its item out.
/// </summary>
public class UIInventoryOutsideItem : MonoBehaviour {
	public UIInventoryOutsideItemManager manager;
	public int index = 0;
	public UIEquipmentIcon icon;

	private InventoryGameItem _item = null;

	public InventoryGameItem GetItem() {
		return _item;
	}

	/// <summary>
	/// material: the slot holds a material rather than the target.
	/// </summary>
	public void UpdateInformation(InventoryGameItem item, bool material = false) {
		_item = item;
		if (icon != null) {
			icon.UpdateIcon(item);
		}
	}

	void OnClick() {
		if (manager != null) {
			manager.RemoveItem(index);
		}
	}
}
