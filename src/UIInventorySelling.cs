using UnityEngine;

/// <summary>
/// Selling screen: the sell_item reply empties its slots.
/// </summary>
public class UIInventorySelling : UIInventoryOutsideItemManager {
	private static UIInventorySelling instance = null;
	public static UIInventorySelling Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIInventorySelling)) as UIInventorySelling;
			}
			return instance;
		}
	}

	public void UpdateSellingItem() {
		clearItems();
	}
}
