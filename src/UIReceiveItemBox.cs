/*
 * Builds a game item from each received row and shows them all as icons in a popup. OK or
 * CheckAndHide hides the popup again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup of items received: rows of {type, uid, index, grade, count}, as InsertRemoveItemList
/// takes them.
/// </summary>
public class UIReceiveItemBox : MonoBehaviour {
	public UIPanel panel;
	public UIEquipmentIcon[] icons;

	public List<InventoryGameItem> items = new List<InventoryGameItem>();

	public bool IsShow() {
		return panel != null && NGUITools.GetActive(panel.gameObject);
	}

	public void Show(object itemList) {
		items.Clear();
		IEnumerable rows = itemList as IEnumerable;
		if (rows != null) {
			foreach (object row in rows) {
				int[] d = row as int[];
				// Rows that are not int arrays, or have fewer than five entries, are skipped.
				// Positions 0 to 4 are type, uid, index, grade and count.
				if (d == null || d.Length < 5) {
					continue;
				}
				// The base item is null when there is no inventory screen or the index is unknown,
				// but the row is still added.
				InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(d[2]) : null;
				items.Add(new InventoryGameItem(baseItem, (ItemType)d[0], d[1], d[2], d[3], d[4]));
			}
		}
		UIEquipmentIcon.ShowItems(icons, items);
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, true);
		}
	}

	public void OnOkButtonClick() {
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, false);
		}
	}

	/// <summary>
	/// Returns true only when the popup was shown and has now been hidden.
	/// </summary>
	public bool CheckAndHide() {
		if (!IsShow()) {
			return false;
		}
		OnOkButtonClick();
		return true;
	}
}
