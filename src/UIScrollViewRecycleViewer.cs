using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row object of a recycled list and the data index it shows.
/// </summary>
public class RecycleItem {
	public int index;
	public GameObject target;
}

/// <summary>
/// Recycled list rows: its child objects are the rows (more are made from the first child when the
/// data has more entries); onIndexChanged fills a row for its index.
/// </summary>
public class UIScrollViewRecycleViewer : MonoBehaviour {
	public List<RecycleItem> items = new List<RecycleItem>();
	public int count = 0;
	public Action afterForceUpdateAllItemAction;

	private Action<RecycleItem> _onIndexChanged;

	public void initialize(int count, int lineCount, Action<RecycleItem> onIndexChanged, bool resetPosition) {
		this.count = count;
		_onIndexChanged = onIndexChanged;

		items.Clear();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			items.Add(new RecycleItem() { index = i, target = t.GetChild(i).gameObject });
		}
		while (items.Count > 0 && items.Count < count) {
			GameObject row = NGUITools.AddChild(gameObject, items[0].target);
			items.Add(new RecycleItem() { index = items.Count, target = row });
		}
		ForceUpdateAllItem();
	}

	public void ForceUpdateAllItem() {
		foreach (RecycleItem item in items) {
			NGUITools.SetActive(item.target, item.index < count);
			if (item.index < count && _onIndexChanged != null) {
				_onIndexChanged(item);
			}
		}
		if (afterForceUpdateAllItemAction != null) {
			afterForceUpdateAllItemAction();
		}
	}
}
