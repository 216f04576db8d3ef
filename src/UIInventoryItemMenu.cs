using UnityEngine;

/// <summary>
/// Item menu over the inventory: the item's details and the buttons that fit where it was picked
/// (storage: equip, equipment slot: unequip, catalogue: none). Shown as the equipmentItemMenu panel
/// state, so back closes it.
/// </summary>
public class UIInventoryItemMenu : MonoBehaviour {
	public enum showType {
		equip,
		unequip,
		catalogue,
	}

	public UIPanel panel;
	public UIInventoryItemMenuBase menu;
	public UIInventoryItemMenuShowButton showButton;

	public int selectedItemUid = 0;

	private UIPanelOpen _panelOpen = null;

	private static UIInventoryItemMenu instance = null;
	public static UIInventoryItemMenu Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIInventoryItemMenu)) as UIInventoryItemMenu;
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public bool IsShow() {
		return panel != null && NGUITools.GetActive(panel.gameObject);
	}

	public void Show(showType type, InventoryGameItem item, int slot) {
		selectedItemUid = item != null ? item.uid : 0;
		if (menu != null) {
			menu.Show(item);
		}
		if (showButton != null) {
			showButton.Show(type, item);
		}
		if (panel == null) {
			return;
		}
		if (_panelOpen == null) {
			_panelOpen = gameObject.AddComponent<UIPanelOpen>();
			_panelOpen.panels = new GameObject[] { panel.gameObject };
			_panelOpen.popup = true;
		}
		// A menu over the catalogue stays in the catalogue's state; elsewhere it is a step back can
		// close.
		_panelOpen.NextPanelOpenState = type == showType.catalogue ? UIPanelOpenManager.getPanelOpenState() : UIPanelOpenManager.panelOpenState.equipmentItemMenu;
		_panelOpen.OnClick();
	}

	public void Hide() {
		selectedItemUid = 0;
		if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu) {
			UIPanelOpenManager.moveBack();
		}
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, false);
		}
	}

	public bool CheckAndHide() {
		if (!IsShow()) {
			return false;
		}
		Hide();
		return true;
	}
}
