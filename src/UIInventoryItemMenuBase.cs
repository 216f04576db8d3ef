using UnityEngine;

/// <summary>
/// Detail part of the item menu; subclasses fill their widgets for the item shown.
/// </summary>
public class UIInventoryItemMenuBase : MonoBehaviour {
	private bool _initialized = false;

	public void Show(InventoryGameItem item) {
		if (!_initialized) {
			_initialized = true;
			initialze();
		}
		setActive(item != null);
		setToolTip(item);
		setIcon(item);
	}

	protected virtual void initialze() {
	}

	protected virtual void setActive(bool show) {
	}

	protected virtual void setToolTip(InventoryGameItem item) {
	}

	protected virtual void setIcon(InventoryGameItem item) {
	}
}
