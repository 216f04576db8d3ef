using UnityEngine;

/// <summary>
/// Compound screen: weapons at their level limit are put in its slots; the compound_item reply
/// empties them.
/// </summary>
public class UIInventoryWeaponCompound : UIInventoryOutsideItemManager {
	private static UIInventoryWeaponCompound instance = null;
	public static UIInventoryWeaponCompound Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIInventoryWeaponCompound)) as UIInventoryWeaponCompound;
			}
			return instance;
		}
	}

	public void UpdateItemIcon(InventoryGameItem item) {
		if (item == null || item.currentType != ItemType.weapon) {
			return;
		}
		addOrRemoveItem(item);
	}

	public void UpdateCompoundItem() {
		clearItems();
	}
}
