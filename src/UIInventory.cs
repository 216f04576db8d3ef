/*
 * Builds the inventory screen's model from PlayerBaseInformationManager. Refresh turns each owned
 * entry into a game item and files it under a weapon slot, an artifact slot or storage. The choice
 * depends on whether the entry's uid is in weaponList or artifactList and whether its type matches
 * that list. Equip, unequip, unequip-all and auto-setting edit those uid arrays in place, then
 * saveEquip stores them and calls Refresh, so every view is rebuilt from the arrays. The selection
 * is kept as a uid and is reset after each equipment change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Storage items of the player not equipped.
/// </summary>
public class UIInventoryStorage {
	public int maxItemCount = 0;
	public List<InventoryGameItem> items = new List<InventoryGameItem>();
}

/// <summary>
/// The inventory screen: PlayerBaseInformationManager's items, the equipped ones in the weapon and
/// artifact slots (weaponList/artifactList hold uids; artifact -1 is a locked slot) and the rest in
/// storage. Equipment changes are written back there and saved.
/// </summary>
public class UIInventory : MonoBehaviour {
	public UIInventoryStorage storage = new UIInventoryStorage();
	public List<UIInventoryStorageSlot> storageSlots = new List<UIInventoryStorageSlot>();
	public GameObject storageSlotPrefab;	// more slots are made from it under storageGrid as the storage grows
	public UIGrid storageGrid;
	public UILabel storageCountLabel;

	/// <summary>
	/// Indexed by slot position in weaponList and artifactList, where a null entry is an empty
	/// slot. Only Refresh fills these.
	/// </summary>
	private InventoryGameItem[] _weapons = new InventoryGameItem[Constants.WEAPON_SLOT_COUNT];
	private InventoryGameItem[] _artifacts = new InventoryGameItem[Constants.ARTIFACT_SLOT_COUNT];
	/// <summary>
	/// UpdateStorageUI(option) changes this option, and every later storage sort keeps using it.
	/// </summary>
	private InventoryItemComparer _comparer = new InventoryItemComparer(InventoryItemComparer.ArrangeOption.uid);
	/// <summary>
	/// 0 means nothing is selected. It is matched against item uids, not storage positions.
	/// </summary>
	private int _selectedUid = 0;

	private static UIInventory instance = null;
	/// <summary>
	/// Looks the component up in the scene when Awake has not run yet or the last instance was
	/// destroyed.
	/// </summary>
	public static UIInventory Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(UIInventory)) as UIInventory;
			}
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Clears the reference only if it is this object, so a newer instance stays registered.
	/// </summary>
	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// Returns null when ItemContainer is missing or the index is not in its table. Otherwise each
	/// call returns a new InventoryBaseItem.
	/// </summary>
	public InventoryBaseItem GetBaseItem(int index) {
		ItemElement element = null;
		if (ItemContainer.Instance == null || !ItemContainer.Instance.itemTable.TryGetValue(index, out element) || element == null) {
			return null;
		}
		return new InventoryBaseItem(element);
	}

	/// <summary>
	/// Rebuilds storage and slots from PlayerBaseInformationManager; initialize also drops the
	/// selection.
	/// </summary>
	public void Refresh(bool initialize) {
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		if (initialize) {
			_selectedUid = 0;
		}
		storage.maxItemCount = info.inventorySize;
		storage.items.Clear();
		// Clears the old equipment first so that an item removed from the uid lists does not stay
		// in its former slot.
		System.Array.Clear(_weapons, 0, _weapons.Length);
		System.Array.Clear(_artifacts, 0, _artifacts.Length);
		foreach (PlayerInventory inv in info.inventory) {
			InventoryGameItem item = makeGameItem(inv);
			if (item == null) {
				continue;
			}
			// Uses the first slot holding this uid. A uid found in weaponList on an item that is
			// not a weapon falls through to the artifact check and then to storage.
			int slot = System.Array.IndexOf(info.weaponList, inv.uid);
			if (slot >= 0 && item.currentType == ItemType.weapon) {
				_weapons[slot] = item;
				continue;
			}
			slot = System.Array.IndexOf(info.artifactList, inv.uid);
			if (slot >= 0 && item.currentType == ItemType.artifact) {
				_artifacts[slot] = item;
				continue;
			}
			storage.items.Add(item);
		}
		// Storage and equipment are redrawn before the player status, because
		// UpdateCharacterStatus reads the weapons back through GetEquipmentItem.
		UpdateStorageUI();
		UpdateEquipmentUI();
		if (UIPlayerStatus.Instance != null) {
			UIPlayerStatus.Instance.UpdateCharacterStatus();
		}
	}

	public void UpdateStorageUI() {
		storage.items.Sort(_comparer);
		if (storageSlotPrefab != null && storageGrid != null) {
			// Slots are only ever added. When the inventory size shrinks, the extra slots stay and
			// show empty.
			while (storageSlots.Count < storage.maxItemCount) {
				GameObject go = NGUITools.AddChild(storageGrid.gameObject, storageSlotPrefab);
				storageSlots.Add(go.GetComponent<UIInventoryStorageSlot>());
			}
			storageGrid.Reposition();
		}
		for (int i = 0; i < storageSlots.Count; i++) {
			if (storageSlots[i] == null) {
				continue;
			}
			// Slot i shows sorted item i, or nothing once i passes the item count. Its marker is
			// on only when that item's uid equals _selectedUid.
			storageSlots[i].UpdateUI(i < storage.items.Count ? storage.items[i] : null, i < storage.items.Count && storage.items[i].uid == _selectedUid);
		}
		if (storageCountLabel != null) {
			// For example, 12 items in a 40-item inventory reads "12/40".
			storageCountLabel.text = string.Format("{0}/{1}", storage.items.Count, storage.maxItemCount);
		}
	}

	public void UpdateStorageUI(InventoryItemComparer.ArrangeOption option) {
		_comparer.option = option;
		UpdateStorageUI();
	}

	public void UpdateEquipmentUI() {
		// Searches the scene on every call. Each slot redraws itself from its own lookup.
		UiInventoryEquipmentSlot[] slots = FindObjectsOfType(typeof(UiInventoryEquipmentSlot)) as UiInventoryEquipmentSlot[];
		if (slots == null) {
			return;
		}
		foreach (UiInventoryEquipmentSlot slot in slots) {
			slot.UpdateUI();
		}
	}

	public int GetEmptySlotCount() {
		// Clamped at 0 because Refresh puts items into storage without checking maxItemCount.
		return Mathf.Max(0, storage.maxItemCount - storage.items.Count);
	}

	public bool HasEmptyInventorySlot(int count) {
		return GetEmptySlotCount() >= count;
	}

	/// <summary>
	/// A tap on a storage or equipment item selects it and shows the item menu.
	/// </summary>
	public void SelectItem(InventoryGameItem item, bool equipped) {
		// A null item clears the selection. Storage is redrawn either way so the marker follows
		// the selection.
		_selectedUid = item != null ? item.uid : 0;
		UpdateStorageUI();
		if (item != null && UIInventoryItemMenu.Instance != null) {
			UIInventoryItemMenu.Instance.Show(equipped ? UIInventoryItemMenu.showType.unequip : UIInventoryItemMenu.showType.equip, item, -1);
		}
	}

	public InventoryGameItem GetStorageSelectedItem() {
		return GetInventoryItemByUid(_selectedUid);
	}

	public InventoryGameItem GetInventoryItemByUid(int uid) {
		return storage.items.Find(x => x.uid == uid);
	}

	public InventoryGameItem GetEquipmentItemByUid(int uid) {
		foreach (InventoryGameItem item in _weapons) {
			if (item != null && item.uid == uid) {
				return item;
			}
		}
		foreach (InventoryGameItem item in _artifacts) {
			if (item != null && item.uid == uid) {
				return item;
			}
		}
		return null;
	}

	public InventoryGameItem GetGameItem(int uid) {
		InventoryGameItem item = GetInventoryItemByUid(uid);
		return item != null ? item : GetEquipmentItemByUid(uid);
	}

	public InventoryGameItem GetEquipmentItem(ItemType type, int slot) {
		// Any type other than weapon or artifact finds no array, so the method returns null.
		InventoryGameItem[] list = type == ItemType.weapon ? _weapons : (type == ItemType.artifact ? _artifacts : null);
		if (list == null || slot < 0 || slot >= list.Length) {
			return null;
		}
		return list[slot];
	}

	/// <summary>
	/// Puts the selected storage item into the slot; what was there goes back to storage. A locked
	/// artifact slot or a wrong type changes nothing.
	/// </summary>
	public bool EquipItem(ItemType type, int slot) {
		InventoryGameItem item = GetStorageSelectedItem();
		int[] list = slotList(type);
		// A negative entry is a locked artifact slot. The previous occupant's uid is simply
		// overwritten, and the Refresh inside saveEquip then moves that item back to storage.
		if (item == null || item.currentType != type || list == null || slot < 0 || slot >= list.Length || list[slot] < 0) {
			return false;
		}
		list[slot] = item.uid;
		_selectedUid = 0;
		saveEquip();
		return true;
	}

	/// <summary>
	/// Takes the selected equipped item (UIInventoryItemMenu's) off into storage.
	/// </summary>
	public void UnequipItem() {
		// Prefers the uid held by the item menu and falls back to this screen's own selection when
		// there is no menu.
		int uid = UIInventoryItemMenu.Instance != null ? UIInventoryItemMenu.Instance.selectedItemUid : _selectedUid;
		InventoryGameItem item = GetEquipmentItemByUid(uid);
		if (item == null) {
			return;
		}
		int[] list = slotList(item.currentType);
		int slot = System.Array.IndexOf(list, uid);
		if (slot < 0) {
			return;
		}
		// 0 marks the slot empty, so the Refresh inside saveEquip files the item into storage.
		list[slot] = 0;
		_selectedUid = 0;
		saveEquip();
	}

	public void UnequipItemAll(bool save) {
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		for (int i = 0; i < info.weaponList.Length; i++) {
			info.weaponList[i] = 0;
		}
		for (int i = 0; i < info.artifactList.Length; i++) {
			// Only positive entries are cleared, so -1 locked slots stay locked.
			if (info.artifactList[i] > 0) {
				info.artifactList[i] = 0;
			}
		}
		_selectedUid = 0;
		if (save) {
			saveEquip();
		}
		else {
			// Without save the arrays are changed but not stored. Refresh still rebuilds the
			// screen from them.
			Refresh(false);
		}
	}

	/// <summary>
	/// Fills the weapon slots and the open artifact slots with the best items (grade, then level).
	/// </summary>
	public void EquipItemAutoSetting() {
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		// The pool is storage plus everything equipped. Empty slots add nulls, which RemoveAll
		// then drops.
		List<InventoryGameItem> all = new List<InventoryGameItem>(storage.items);
		all.AddRange(_weapons);
		all.AddRange(_artifacts);
		all.RemoveAll(x => x == null);
		all.Sort(new InventoryItemComparer(InventoryItemComparer.ArrangeOption.grade));

		List<InventoryGameItem> weapons = all.FindAll(x => x.currentType == ItemType.weapon);
		for (int i = 0; i < info.weaponList.Length; i++) {
			// Example: three weapon slots and two weapons give the first two uids in sorted order,
			// and the third slot gets 0.
			info.weaponList[i] = i < weapons.Count ? weapons[i].uid : 0;
		}
		List<InventoryGameItem> artifacts = all.FindAll(x => x.currentType == ItemType.artifact);
		int next = 0;
		for (int i = 0; i < info.artifactList.Length; i++) {
			// Locked slots are skipped without using up an artifact. next advances only when an
			// artifact is actually placed.
			if (info.artifactList[i] < 0) {
				continue;
			}
			info.artifactList[i] = next < artifacts.Count ? artifacts[next++].uid : 0;
		}
		_selectedUid = 0;
		saveEquip();
	}

	/// <summary>
	/// Equipment is kept locally (saved with each change), so nothing is left to send after
	/// save_user.
	/// </summary>
	public bool SendDataAfterSaveEquip() {
		return false;
	}

	private int[] slotList(ItemType type) {
		if (type == ItemType.weapon) {
			return PlayerBaseInformationManager.Instance.weaponList;
		}
		if (type == ItemType.artifact) {
			return PlayerBaseInformationManager.Instance.artifactList;
		}
		return null;
	}

	private void saveEquip() {
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		// Both uid arrays are stored, then saved, and Refresh rebuilds the slots and storage from
		// them.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.weaponSlots, info.weaponList);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.artifactSlots, info.artifactList);
		PlayerStatusManager.Instance.SaveData();
		Refresh(false);
	}

	private InventoryGameItem makeGameItem(PlayerInventory inv) {
		InventoryBaseItem baseItem = GetBaseItem(inv.index);
		if (baseItem == null) {
			return null;
		}
		InventoryGameItem item = new InventoryGameItem(baseItem, baseItem.type, inv.uid, inv.index, inv.equipmentGrade, 1);
		// exp is copied from the owned entry after construction.
		item.exp = inv.exp;
		return item;
	}
}
