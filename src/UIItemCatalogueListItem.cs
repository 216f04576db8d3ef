/*
 * Shows one catalogue entry in a recycled row. Awake spawns an equipment icon from the prefab as a
 * child. UpdateInformation binds the row to manager.items at the given index and redraws the icon,
 * and a click opens the item menu in catalogue mode for that entry.
 */
using UnityEngine;

public class UIItemCatalogueListItem : MonoBehaviour
{
	public GameObject equipmentIconPrefab;
	public UIItemCatalogueList manager;

	private UIEquipmentIcon _uiEquipmentIcon = null;
	private InventoryGameItem _item = null;

	// Managerで格納されている配列の参照
	public int index = -1;

	void Awake() {
		if (equipmentIconPrefab == null) {
			return;
		}

		GameObject obj = NGUITools.AddChild(this.gameObject, equipmentIconPrefab);
		_uiEquipmentIcon = obj.GetComponent<UIEquipmentIcon>();
	}

	// アイテムの情報更新
	public void UpdateInformation(int newIndex)
	{
		this.index = newIndex;
		// Without a manager the item stays null, so the icon keeps what it showed before and
		// clicks do nothing.
		this._item = (this.manager != null) ? this.manager.items[newIndex] : null;
		if (_item == null) {
			return;
		}

		// Icon更新
		if (_uiEquipmentIcon != null) {
			UIAtlas atlas = null;
			string spriteName = string.Empty;
			int grade = 0;
			string leftText = string.Empty;
			string rightText = string.Empty;
			CartonUnityHelper.CheckUIEquipmentIconInformation(_item, ref atlas, ref spriteName, ref grade, ref leftText, ref rightText, false);
			// Only the helper's left text is shown; its right text is replaced by an empty string.
			_uiEquipmentIcon.UpdateIcon(atlas, spriteName, grade, leftText, string.Empty);
		}
	}

	private void OnClick()
	{
		if (_item == null) {
			return;
		}

		UIInventoryItemMenu.Instance.Show(UIInventoryItemMenu.showType.catalogue, _item, -1);
	}
}
