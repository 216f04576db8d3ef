using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of item slots outside the inventory (level-up, compound, selling); _cnt slots are filled
/// from the front.
/// </summary>
public class UIInventoryOutsideItemManager : MonoBehaviour {
	public List<UIInventoryOutsideItem> items = new List<UIInventoryOutsideItem>();
	protected int _cnt = 0;

	/// <summary>
	/// Takes the item out of the slot; the items after it move up one slot.
	/// </summary>
	public virtual void RemoveItem(int index) {
		if (index < 0 || index >= _cnt || index >= items.Count) {
			return;
		}
		for (int i = index; i < _cnt - 1 && i + 1 < items.Count; i++) {
			items[i].UpdateInformation(items[i + 1].GetItem(), i != 0);
		}
		items[_cnt - 1].UpdateInformation(null);
		_cnt--;
	}

	/// <summary>
	/// Puts the item in the next free slot, or takes it out when it is already in one.
	/// </summary>
	protected void addOrRemoveItem(InventoryGameItem item) {
		if (item == null) {
			return;
		}
		int i = items.FindIndex(x => x != null && x.GetItem() != null && x.GetItem().uid == item.uid);
		if (i >= 0) {
			RemoveItem(i);
			return;
		}
		if (_cnt >= items.Count) {
			return;
		}
		items[_cnt].manager = this;
		items[_cnt].index = _cnt;
		items[_cnt].UpdateInformation(item, _cnt != 0);
		_cnt++;
	}

	protected void clearItems() {
		_cnt = 0;
		foreach (UIInventoryOutsideItem item in items) {
			if (item != null) {
				item.UpdateInformation(null);
			}
		}
		if (UIInventory.Instance != null) {
			UIInventory.Instance.Refresh(false);
		}
	}
}
