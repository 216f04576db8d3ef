using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup of the equipment got from a shop draw; each Show adds one item.
/// </summary>
public class UIShopRandomEquipResult : MonoBehaviour {
	public UIPanel panel;
	public UIEquipmentIcon[] icons;

	public List<InventoryGameItem> items = new List<InventoryGameItem>();
	public int shopIndex = 0;

	public bool IsShow() {
		return panel != null && NGUITools.GetActive(panel.gameObject);
	}

	/// <summary>
	/// A draw paid with cash: a random box sold for cash.
	/// </summary>
	public bool IsCashDraw(int index) {
		ShopElement element = ShopContainer.Instance != null ? ShopContainer.Instance.GetElement(index) : null;
		return element != null && element.price_type == PriceType.cash && element.item_type == ItemType.random_box;
	}

	public void Show(InventoryGameItem item, int index) {
		if (!IsShow() || shopIndex != index) {
			items.Clear();
		}
		shopIndex = index;
		items.Add(item);
		UIEquipmentIcon.ShowItems(icons, items);
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, true);
		}
	}

	public void OnOkButtonClick() {
		items.Clear();
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, false);
		}
	}

	public bool CheckAndHide() {
		if (!IsShow()) {
			return false;
		}
		OnOkButtonClick();
		return true;
	}
}
