/// <summary>
/// What an item index is in the item table.
/// </summary>
public class InventoryBaseItem {
	public	ItemType	type;

	public InventoryBaseItem(ItemElement element) {
		if (element != null) {
			type	= element._type;
		}
	}
}

/// <summary>
/// An item as the UI shows it: its type and the player's uid, grade, exp and amount.
/// </summary>
public class InventoryGameItem {
	public	ItemType			currentType;
	public	int					uid;
	public	int					index;
	public	int					grade;
	public	int					amount;
	public	int					exp;

	public InventoryGameItem(InventoryBaseItem baseItem, ItemType type, int uid, int index, int grade, int count) {
		this.currentType	= type;
		this.uid			= uid;
		this.index			= index;
		this.grade			= grade;
		this.amount			= count;
	}
}
