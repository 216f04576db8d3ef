// The lobby: the managers the lobby code finds sit on shown objects; their widgets sit in the panels that
// UIPanelOpen shows and hides (all built shown, LobbyScene's Start leaves the current state's panels).
// Prefab fields get templates under the hidden "Prefabs" object: never found or awoken, their copies shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using State = UIPanelOpenManager.panelOpenState;

public static partial class Scenes
{
	/// <summary>
	/// These are the hidden template parent and the equipment icon template under it. Lobby sets
	/// both before LobbyExtras reads them.
	/// </summary>
	static GameObject tpl, iconTpl;

	static void Lobby()
	{
		// The parent is built inactive, so everything under it is hidden in the hierarchy and
		// Host.Find picks a shown object of the same name first.
		tpl = Obj("Prefabs", null, false);
		iconTpl = Add<UIEquipmentIcon>("EquipmentIcon", tpl).gameObject;
		Obj("Camera").AddComponent<Camera>().tag = "MainCamera";
		ArtifactManager artifacts = Add<ArtifactManager>("ArtifactManager");
		// the reward screen before LobbyScene, so that its Start (stage kind) runs before LobbyScene's Start shows it
		UIPlayerRewardPoint reward = Add<UIPlayerRewardPoint>("Reward");
		// AddComponent alone leaves the effect's widget fields empty, so Wire fills them with
		// children of the reward object.
		Wire(reward.gameObject.AddComponent<UIRewardExpIncreaseFx>());
		// This moves every child made so far by both components under RewardPanel, renamed like
		// Reward.specialStageInfoGroup. RewardPanel is a root object, so the reward manager stays
		// shown when the panel is hidden.
		GameObject rewardPanel = Into(reward.gameObject, Obj("RewardPanel"));
		reward.artifactMgr = artifacts;
		reward.manager = Add<UIRewardItemListManager>("RewardItemList", rewardPanel);
		reward.manager.gameObject.AddComponent<UIScrollViewRecycleViewer>();
		RewardItem("RewardItem", reward.manager.gameObject);
		reward.oneRewardItem = RewardItem("OneRewardItem", reward.specialStageInfoGroup);

		LobbyScene lobby = Add<LobbyScene>("_LobbyScene");
		lobby.uiRewardItemListMgr = reward.manager;
		Button("RewardOkButton", lobby, "OnRewardPointOkButtonClick", rewardPanel);
		GameObject top = Obj("Top"), lobbyPanel = Obj("LobbyPanel"), manage = Obj("ManagementPanel"), storage = Obj("StoragePanel");
		string[] money = { "Cash", "Gold", "Ap", "Level", "NickName" };
		for (int i = 0; i < money.Length; i++) {
			GameObject g = Obj(money[i], top);
			UILabel label = g.AddComponent<UILabel>();
			UIPlayerMoneyAp m = g.AddComponent<UIPlayerMoneyAp>();
			// The enum value is the array position: Cash gets 0 and NickName gets 4, so reordering
			// the array changes the value each label is given.
			m.type = (UIPlayerMoneyAp.playerMoneyApType)i;
			m.label = label;
		}
		Obj("ApTimer", top).AddComponent<UILabel>().gameObject.AddComponent<PlayerApTimer>();
		lobby.postCountViewer = Counter("PostCount", top);
		lobby.questCountViewer = Counter("QuestCount", top);
		// Named renames the children to Status.field and so on without moving them, which keeps
		// same-named widgets of different managers apart for Host.Find.
		Named<UIPlayerStatus>("Status", top);
		Named<UICharacterListManager>("Character", top);
		Named<UIPostBoxListManager>("PostBox", top);
		Named<UIRankingListManager>("Ranking", top);

		// inventory: storage slots, the six equipment slots (shown in every state, as FindObjectsOfType finds them), slot choice
		UIInventory inv = Make<UIInventory>("Inventory", null, x => {
			x.storageSlotPrefab = Slot<UIInventoryStorageSlot>("StorageSlot", tpl).gameObject;
			x.storageGrid = storage.AddComponent<UIGrid>();
		});
		inv.storageCountLabel.transform.parent = storage.transform;
		inv.storageCountLabel.name = "StorageCount";
		for (int i = 0; i < Constants.COUNT_INVENSLOT_MAX; i++) inv.storageSlots.Add(Slot<UIInventoryStorageSlot>("Storage" + i, storage));
		Button("AddStorageSlotButton", lobby, "onAddStorageSlotButtonClick", storage);
		for (int i = 0; i < 6; i++) {
			// Indexes 0 to 2 make Weapon0 to Weapon2, and 3 to 5 make Artifact0 to Artifact2. For
			// i = 4 the slot is Artifact1, slot 1, of artifact type.
			UiInventoryEquipmentSlot s = Slot<UiInventoryEquipmentSlot>((i < 3 ? "Weapon" : "Artifact") + i % 3, top);
			s.type = i < 3 ? ItemType.weapon : ItemType.artifact;
			s.slot = i % 3;
			s.gameObject.AddComponent<UIButton>();
			s.lockObject.name = s.name + "Lock";
			s.lockObject.AddComponent<UIOnClickShowMessageBox>().gameObject.AddComponent<UIButton>();
		}
		UIEquipSlotSelect select = Add<UIEquipSlotSelect>("EquipSlotSelect");
		select.guide.AddComponent<UILabel>().text = "Tap a slot";
		select.guide.name = "EquipSlotGuide";
		select.guide.SetActive(false);
		Button("AutoEquipButton", lobby, "OnEquipAutoSettingButtonClick", manage);
		Button("ClearEquipButton", lobby, "OnEquipClearButtonClick", manage);

		// item menu (its buttons are laid out by UIInventoryItemMenuShowButton) and the tooltip
		UIInventoryItemMenu menu = Add<UIInventoryItemMenu>("ItemMenu");
		GameObject mp = menu.panel.gameObject;
		mp.name = "ItemMenuPanel";
		menu.menu = Named<UIInventoryItemMenuWeapon>("Menu", mp);
		UIInventoryItemMenuShowButton sb = menu.showButton = Add<UIInventoryItemMenuShowButton>("MenuButtons", mp);
		Transform[] ts = { sb.equipButtonTransform, sb.unequipButtonTransform, sb.sellButtonTransform, sb.levelupButtonTransform, sb.compoundButtonTransform, sb.closeButtonTransform };
		string[] calls = { "OnEquipButtonClick", "OnUnequipButtonClick", "OnOpenSellingButtonClick", "OnOpenWeaponLevelupWithOneButtonClick", "OnOpenWeaponCompoundWithOneButtonClick", "Hide" };
		string[] names = { "EquipButton", "UnequipButton", "SellButton", "LevelupButton", "CompoundButton", "MenuCloseButton" };
		// The three arrays run in parallel and must keep one length and order. The first five
		// buttons call LobbyScene, and the sixth, MenuCloseButton, calls the menu's own Hide.
		for (int i = 0; i < ts.Length; i++) Button(ts[i].gameObject, i < 5 ? lobby : menu, calls[i]).name = names[i];
		mp.SetActive(false);
		Make<UiInventoryTooltip>("Tooltip", null, x => x.equipmentIconPrefab = iconTpl);

		// the screens over the inventory
		UIInventoryWeaponLevelup levelup = Add<UIInventoryWeaponLevelup>("LevelupPanel");
		for (int i = 0; i < 5; i++) levelup.items.Add(Slot<UIInventoryOutsideItem>("Levelup" + i, levelup.gameObject));
		Button(levelup.button, levelup, "OnLevelupButtonClick").name = "DoLevelupButton";
		UIInventoryWeaponCompound compound = Add<UIInventoryWeaponCompound>("CompoundPanel");
		for (int i = 0; i < 2; i++) compound.items.Add(Slot<UIInventoryOutsideItem>("Compound" + i, compound.gameObject));
		GameObject sell = Add<UIInventorySelling>("SellingPanel").gameObject;

		// the shop (one screen for gold, event and ruby: panels of one state show together): each row's button calls the
		// shop list with its shop index
		GameObject shopPanel = Obj("ShopPanel");
		UIShopListManager shop = Add<UIShopListManager>("ShopList");
		shop.shopIndexes = new[] { 1, 2, 3, 4, 2001, 2002, 2003, 2004 };
		shop.rows = new GameObject[shop.shopIndexes.Length];
		for (int i = 0; i < shop.rows.Length; i++) {
			int n = shop.shopIndexes[i];
			UIButton b = Obj("Shop" + n, shopPanel).AddComponent<UIButton>();
			// Because n is declared inside the loop, each delegate keeps its own index: the row
			// Shop2001 calls OnShopItemButtonClick(2001).
			b.onClick.Add(new EventDelegate(() => shop.OnShopItemButtonClick(n)));
			shop.rows[i] = b.gameObject;
		}
		UIOption option = Add<UIOption>("Option");
		GameObject optionPanel = Into(option.gameObject, Obj("OptionPanel"));
		Button("BackButton", lobby, "OnBackButtonClick", optionPanel);
		foreach (GameObject p in new[] { manage, levelup.gameObject, compound.gameObject, sell, shopPanel })
			Obj("BackButton", p).AddComponent<UIOnClickMoveBack>().gameObject.AddComponent<UIButton>();

		// LobbyExtras takes panels[0] of this opener as the home screen, so lobbyPanel must stay
		// first. The management, level-up, compound and selling states also show storage.
		lobby.initPanelOpenLobby = Open("HomeButton", null, State.lobby, lobbyPanel);
		lobby.panelOpenManagement = Open("ManagementButton", lobbyPanel, State.management, manage, storage);
		lobby.panelOpenWeaponLevelup = Open("WeaponLevelupButton", manage, State.weaponLevelup, levelup.gameObject, storage);
		lobby.panelOpenWeaponCompound = Open("WeaponCompoundButton", manage, State.weaponCompound, compound.gameObject, storage);
		lobby.panelOpenSelling = Open("SellingButton", manage, State.selling, sell, storage);
		lobby.panelOpenReward = Open("RewardButton", lobbyPanel, State.reward, rewardPanel);
		lobby.panelOpenAddGold = Open("AddGoldButton", lobbyPanel, State.shop, shopPanel);
		lobby.panelOpenAddCash = Open("AddCashButton", lobbyPanel, State.shop, shopPanel);
		lobby.panelOpenShopEvent = Open("ShopEventButton", lobbyPanel, State.shop, shopPanel);
		lobby.panelOpenOption = Open("OptionButton", lobbyPanel, State.option, optionPanel);

		// popups: the manager on a shown object, its widgets under its hidden panel
		UIShopRandomEquipResult draw = Popup<UIShopRandomEquipResult>("RandomEquipResult", "OnOkButtonClick");
		draw.icons = Icons("Drawn", draw.panel.gameObject);
		UIReceiveItemBox receive = Popup<UIReceiveItemBox>("ReceiveItemBox", "OnOkButtonClick");
		receive.icons = Icons("Received", receive.panel.gameObject);
		Popup<UISignFacebookBox>("SignFacebookBox", "OnCloseButtonClick");
		Popup<UIUserLevelUpBox>("LevelUpBox", "OnOkButtonClick");
		Popup<UIAchievementCompleteBox>("AchievementCompleteBox", "OnOkButtonClick");
		// This call comes last because it reads the panel openers set above and the templates.
		LobbyExtras(lobby);
	}

	static T Make<T>(string name, GameObject parent, Action<T> set) where T : Component
	{
		// Unlike Add, set runs before Wire, so the fields it fills are not replaced by new
		// children.
		T c = Obj(name, parent).AddComponent<T>();
		set(c);
		Wire(c);
		return c;
	}

	// Names the children of go go.name + "." + field and puts them under panel.
	static GameObject Into(GameObject go, GameObject panel)
	{
		List<Transform> cs = new List<Transform>();
		// The children are copied into a list first, because reparenting while indexing the live
		// child list would shift the indexes and skip children.
		for (int i = 0; i < go.transform.childCount; i++) cs.Add(go.transform.GetChild(i));
		foreach (Transform c in cs) {
			c.name = go.name + "." + c.name;
			// The panel is not moved into itself. When panel is go, as Named passes it, the
			// children are only renamed.
			if (c.gameObject != panel) c.parent = panel.transform;
		}
		return panel;
	}

	static T Named<T>(string name, GameObject parent) where T : Component
	{
		T c = Add<T>(name, parent);
		Into(c.gameObject, c.gameObject);
		return c;
	}

	static T Popup<T>(string name, string ok) where T : MonoBehaviour
	{
		T c = Add<T>(name);
		// T must have a public field named panel that holds a UIPanel; otherwise GetField returns
		// null and this line throws.
		GameObject p = ((UIPanel)typeof(T).GetField("panel").GetValue(c)).gameObject;
		Into(c.gameObject, p);
		Button(name + "Ok", c, ok, p);
		p.SetActive(false);
		return c;
	}

	static UIEquipmentIcon[] Icons(string name, GameObject parent)
	{
		UIEquipmentIcon[] icons = new UIEquipmentIcon[3];
		for (int i = 0; i < icons.Length; i++) icons[i] = Icon(Obj(name + i, parent));
		return icons;
	}

	static UIEquipmentIcon Icon(GameObject slot)
	{
		UIEquipmentIcon icon = Add<UIEquipmentIcon>(slot.name + "Icon", slot);
		// For a slot named Storage3, the labels become Storage3Lv and Storage3Text, and the icon
		// becomes Storage3Icon.
		icon.leftLabel.name = slot.name + "Lv";
		icon.rightLabel.name = slot.name + "Text";
		return icon;
	}

	// A slot object (storage, equipment, level-up) with its icon.
	static T Slot<T>(string name, GameObject parent) where T : Component
	{
		T s = Add<T>(name, parent);
		// T must have a public field named icon. The new icon replaces any value Wire put there,
		// so its labels carry the slot's name.
		typeof(T).GetField("icon").SetValue(s, Icon(s.gameObject));
		return s;
	}

	static UIRewardItem RewardItem(string name, GameObject parent)
	{
		return Make<UIRewardItem>(name, parent, r => r.equipmentIconPrefab = iconTpl);
	}

	static UICountViewer Counter(string name, GameObject parent)
	{
		UICountViewer c = Add<UICountViewer>(name, parent);
		// The count label moves under the badge and is named after the counter, for example
		// PostCountLabel.
		c.countLabel.transform.parent = c.badge.transform;
		c.countLabel.name = name + "Label";
		return c;
	}

	// A tappable object with UIPanelOpen: shows the panels in the given state.
	static UIPanelOpen Open(string name, GameObject parent, State state, params GameObject[] panels)
	{
		UIPanelOpen p = Obj(name, parent).AddComponent<UIPanelOpen>();
		p.gameObject.AddComponent<UIButton>();
		p.NextPanelOpenState = state;
		p.panels = panels;
		return p;
	}
}
