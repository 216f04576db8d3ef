using System.Collections.Generic;

/// <summary>
/// Storage order: by uid (order of getting), or by grade (higher first, then level, then index).
/// </summary>
public class InventoryItemComparer : IComparer<InventoryGameItem> {
	public enum ArrangeOption {
		uid,
		grade,
	}

	public ArrangeOption option = ArrangeOption.uid;

	public InventoryItemComparer(ArrangeOption option) {
		this.option = option;
	}

	public int Compare(InventoryGameItem a, InventoryGameItem b) {
		if (option == ArrangeOption.grade) {
			if (a.grade != b.grade) {
				return b.grade.CompareTo(a.grade);
			}
			if (a.exp != b.exp) {
				return b.exp.CompareTo(a.exp);
			}
			if (a.index != b.index) {
				return a.index.CompareTo(b.index);
			}
		}
		return a.uid.CompareTo(b.uid);
	}
}
