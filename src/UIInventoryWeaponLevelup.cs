/*
 * Drives a weapon level-up screen. Slot 0 of the inherited items list holds the target weapon,
 * later slots hold material weapons, and _cnt counts the filled slots from the front. Inventory
 * taps arrive through UpdateItemIcon, which fills the next slot or removes a weapon already
 * placed. Each change ends in updateUI, which recomputes the preview level, attack, exp and gold
 * cost, then refreshes the button state. OnLevelupButtonClick applies the level-up locally and
 * saves it, while UpdateLevelupItem applies an exp value taken from a result dictionary. Both then
 * clear the slots and pick the same weapon again as target, unless it has reached its max level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class UIInventoryWeaponLevelup : UIInventoryOutsideItemManager
{
	public GameObject weaponLevelupInfo;
    public UILabel weaponLevelupCostLabel;
	public UILabel weaponLevelupLevelCurrentValueLabel;
	public UILabel weaponLevelupLevelNextValueLabel;
	public UILabel weaponLevelupAttackPowerCurrentValueLabel;
	public UILabel weaponLevelupAttackPowerNextValueLabel;
	public UILabel weaponLevelupExpValueLabel;
	public UILabel weaponLevelupGetExpValueLabel;
	public GameObject targetGuidanceSprite;
	public GameObject materialGuidanceSprite;
	public GameObject button;
	public UITweenGroup tweenGroup;

	/// <summary>
	/// Cached in Awake from the guidance sprites and played or stopped by updateGuidanceUI; it
	/// stays null when the sprite has no Animation component.
	/// </summary>
	private Animation targetGuidanceAnimation = null;
	private Animation materialGuidanceAnimation = null;
	public UILabel noticeLabel;

	private LobbyScene _lobbyScene = null;
	/// <summary>
	/// Last gold cost passed to SetWeaponLevelupCostLabel; updateButtonState compares it with the
	/// player's gold, so it must be set before the button state is refreshed.
	/// </summary>
	private int _cost;

	void Awake()
	{
		// Each non-null slot gets this manager and its position in items; null entries are
		// skipped.
		for (int i=0; i < items.Count; i++) {
			if ((items [i] == null)) {
				continue;
			}
			items [i].manager = this;
            items[i].index = i;
		}
        SetWeaponLevelupCostLabel(0);
		NGUITools.SetActive(weaponLevelupInfo, false);

		// The sprite is activated before its Animation is looked up. Both guidance sprites are
		// hidden afterwards until updateGuidanceUI shows one.
		if ((targetGuidanceSprite != null)) {
			if ((!NGUITools.GetActive(targetGuidanceSprite))) {
				NGUITools.SetActive(targetGuidanceSprite, true);
			}
			if ((targetGuidanceAnimation == null)) {
				targetGuidanceAnimation = targetGuidanceSprite.GetComponent<Animation>();
			}
		}
		NGUITools.SetActive(targetGuidanceSprite, false);

		if ((materialGuidanceSprite != null)) {
			if ((!NGUITools.GetActive(materialGuidanceSprite))) {
				NGUITools.SetActive(materialGuidanceSprite, true);
			}
			if ((materialGuidanceAnimation == null)) {
				materialGuidanceAnimation = materialGuidanceSprite.GetComponent<Animation>();
			}
		}
		NGUITools.SetActive(materialGuidanceSprite, false);

		// The button starts disabled; updateButtonState enables it only once a target, at least
		// one material and enough gold are present.
		CartonUnityHelper.SetButtonEnable(button, false);

		// 案内表示
		this.updateNoticeLabel();
	}

	void Start()
	{
		if ((tweenGroup != null)) {
			// When the panel tween finishes, guidance is shown or hidden to match the open or
			// closed state passed in.
			tweenGroup.finishAction += this.tweenGroupFinishAction;
		}
		_lobbyScene = UnityEngine.Object.FindObjectOfType<LobbyScene>();
	}

	public void Clear()
	{
		// Resetting _cnt first means updateUI at the end sees an empty selection, so it shows the
		// select-weapon notice and a zero cost; _equippedTargetFlag is not touched here, so a
		// re-pick after Clear can keep it.
		_cnt = 0;
		NGUITools.SetActive(weaponLevelupInfo, false);
		foreach (var item in items) {
			if (item == null) {
				continue;
			}
			item.UpdateInformation(null);
		}

		if (UIInventory.Instance != null) {
			UIInventory.Instance.UpdateStorageUI();
		}

		this.updateUI();
	}

	public void UpdateItemIcon(InventoryGameItem newItem, bool equipTargetFlag = false)
	{
		if (newItem == null) {
			return;
		}

		// A weapon already in any slot is taken out instead of added, so a second tap toggles it;
		// tapping the target this way clears the whole selection through RemoveItem(0).
		if (_cnt > 0) {
			int i = items.FindIndex(x => (x != null && x.GetItem() != null && x.GetItem().uid == newItem.uid));
			if (i >= 0) {
				// 素材から作成武器を選択したら外す.
				this.RemoveItem(i);
				return;
			}
		}

        // With every slot filled, further taps are ignored.
        if (_cnt >= items.Count)
        {
            return;
        }

        if (newItem.currentType != ItemType.weapon)
        {
            return;
        }

		// 作成武器の武器が限界突破ならスキップ
		if (_cnt == 0) {
			// Checked only for the target slot. If either container is missing, level and maxLevel
			// both fall back to 0, so 0 >= 0 and no weapon can become the target.
			int level = (WeaponLevelupContainer.Instance != null) ? WeaponLevelupContainer.Instance.GetLevel(newItem.exp) : 0;
			int maxLevel = (EquipStoreContainer.Instance != null) ? EquipStoreContainer.Instance.getLevelupMax(newItem.currentType, newItem.grade) : 0;
			if (level >= maxLevel) {
				return;
			}
		}

		// The second argument is false for the target slot and true for material slots.
		items[_cnt].UpdateInformation(newItem, _cnt != 0);
		if (_cnt == 0) {
			// Recorded only for the target; afterEquippedTargetClear reads it when the target is
			// removed or reaches max level.
			_equippedTargetFlag = equipTargetFlag;
		}
		if (_cnt < items.Count)
        {
			_cnt++;
		}

        this.updateUI();
	}

	public void UpdateLevelupItem(Dictionary<string, object> resultData)
	{
		object obj = null;
		// The entry must be an int[] of exactly two values: the weapon uid, then its new exp,
		// which replaces the stored exp rather than adding to it.
		resultData.TryGetValue("levelup_item", out obj);
		if (obj == null) {
			return;
		}

		int[] resultArray = obj as int[];
		if (resultArray == null || resultArray.Length != 2) {
			return;
		}

		int uid = resultArray[0];
		PlayerInventory item = (PlayerBaseInformationManager.Instance != null) ? PlayerBaseInformationManager.Instance.getPlayerInventoryItemByUid(uid) : null;
		if (item == null) {
			return;
		}

		// 変換された値を反映
		item.exp = resultArray[1];

		if (UIInventory.Instance == null) {
			return;
		}

		// ストレージを更新
		UIInventory.Instance.Refresh(false);
		// Clearing sits between the refresh and the grade-sorted storage update. The weapon is
		// then looked up again by uid, so the slot gets the refreshed item.
		this.Clear();
		UIInventory.Instance.UpdateStorageUI(InventoryItemComparer.ArrangeOption.grade);

		// 再度武器を拾う.
		InventoryGameItem gameItem = UIInventory.Instance.GetGameItem(uid);
		if (gameItem == null) {
			return;
		}

		// 限界突破になっていたら、武器欄も閉じます。
		int level = (WeaponLevelupContainer.Instance != null) ? WeaponLevelupContainer.Instance.GetLevel(gameItem.exp) : 0;
		int maxLevel = (EquipStoreContainer.Instance != null) ? EquipStoreContainer.Instance.getLevelupMax(gameItem.currentType, gameItem.grade) : 0;
		// At max level the weapon is not selected again, matching the rule in UpdateItemIcon, and
		// afterEquippedTargetClear runs instead.
		if (level >= maxLevel) {
			this.afterEquippedTargetClear();
			return;
		}

		this.UpdateItemIcon(gameItem, _equippedTargetFlag);
    }

	/// <summary>
	/// Indexes above 0 are material slots and go to the base class. Index 0 is the target, and
	/// removing a filled target empties every slot. A negative index does nothing.
	/// </summary>
	public override void RemoveItem(int index)
	{
		if (index > 0) {
			base.RemoveItem(index);
			this.updateUI();
		} else if (index >=0 && index < items.Count) {
			if (items [index].GetItem() == null) {
				return;
			}
			
			this.Clear();
			this.afterEquippedTargetClear();
		}
	}

	public void OnLevelupButtonClick()
	{
		// 強化対象武器UID取得
		int targetUid = 0;
		if (items.Count < 1 || items[0] == null) {
			return;
		}

		InventoryGameItem invGameItem = null;
		invGameItem = items[0].GetItem();
		if (invGameItem == null || invGameItem.uid <= 0) {
			return;
		}

		targetUid = invGameItem.uid;

		// 素材武器UID取得
		if (_cnt <= 1) {
			return;
		}

		// At least one material (_cnt of 2 or more) is required. Material slot i maps to
		// materialUids[i - 1], and an empty slot leaves 0 there, which the exp loop below skips.
		int[] materialUids = new int[this._cnt - 1];
		for(int i= 1; i < _cnt; i++) {
			
			if ( i >= items.Count || items[i] == null) {
				continue;
			}

			invGameItem = items[i].GetItem();
			if (invGameItem == null) {
				continue;
			}
			
			materialUids[i - 1] = invGameItem.uid;
		}

		// 強化対象装備を取得
		PlayerInventory targetItem = PlayerBaseInformationManager.Instance.getPlayerInventoryItemByUid(targetUid);
		if (targetItem == null) {
			return;
		}

		// 武器の削除リストを作成
		var removeEquipList = new List<object>();

		// ゴールドを減らす
		int cost = WeaponLevelupContainer.Instance.GetLevelupPrice(targetItem.exp) * materialUids.Length;
		// The gold entry carries type etc, uid 0, present type gold, 0, and the amount last. Each
		// material entry below carries item type, uid, item index, grade and 0.
		removeEquipList.Add(new int[] {
			(int)ItemType.etc,
			0,
			(int)PresentType.gold,
			0,
			cost
		});

		// 武器の削除で増える経験値の計算と、カラ経験値を消す武器リストを取得する
		var totalExp = 0;
		foreach(var materialUid in materialUids) {
			if (materialUid <= 0) {
				continue;
			}
			
			var materialItem = PlayerBaseInformationManager.Instance.getPlayerInventoryItemByUid(materialUid);
			if (materialItem == null) {
				continue;
			}

			ItemElement ele;
			ItemContainer.Instance.itemTable.TryGetValue(materialItem.index, out ele);
			if (ele == null) {
				continue;
			}
			
			// Feed exp depends only on the material's item type and grade, found through the item
			// table by its index.
			totalExp += EquipStoreContainer.Instance.getFeedExp(ele._type, materialItem.equipmentGrade);

			removeEquipList.Add(new int[] {
				(int)ele._type,
				materialUid,
				materialItem.index,
				materialItem.equipmentGrade,
				0
			});
		}

		// RemoveListにExpItemを不必要に消すリストを追加
		PlayerBaseInformationManager.Instance.InsertRemoveItemList(removeEquipList.ToArray(), false);

		// Exp更新
		targetItem.exp += totalExp;

		// エクストラEXPが存在する場合、キャラクターレベルに依存する最大値に当てはめる
		invGameItem = UIInventory.Instance.GetGameItem(targetUid);
		int maxLevel = EquipStoreContainer.Instance.getLevelupMax(invGameItem.currentType, invGameItem.grade);
		int maxExp = WeaponLevelupContainer.Instance.GetExp(maxLevel);
		// The gain is added first and then capped at the exp for the max level of the target's
		// type and grade; for example, exp 900 plus 300 with a cap of 1000 stores 1000.
		if (targetItem.exp > maxExp) {
			targetItem.exp = maxExp;
		}

		// 表示に合われてデータ減らす
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, PlayerBaseInformationManager.Instance.gold);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.inventory, PlayerBaseInformationManager.Instance.inventory);

		// オリジナルデータ保存
		PlayerStatusManager.Instance.SaveData();

		if (UIInventory.Instance == null) {
			return;
		}

		// 表示を更新
		UIInventory.Instance.Refresh(false);

		this.Clear();
		UIInventory.Instance.UpdateStorageUI(InventoryItemComparer.ArrangeOption.grade);

		// 再度武器を拾う.
		invGameItem = UIInventory.Instance.GetGameItem(targetUid);
		if (invGameItem == null) {
			return;
		}

		// 限界突破になっていたら、武器欄も閉じます。
		int level = (WeaponLevelupContainer.Instance != null) ? WeaponLevelupContainer.Instance.GetLevel(invGameItem.exp) : 0;
		// maxLevel here is the value computed before the refresh, from the same weapon's type and
		// grade.
		if (level >= maxLevel) {
			this.afterEquippedTargetClear();
			return;
		}

		this.UpdateItemIcon(invGameItem, _equippedTargetFlag);
    }

	private void updateUI()
	{
		// ガイダンスの更新
		this.updateGuidanceUI(true);

		this.updateNoticeLabel();

		// Slot 0 is the target; the preview uses its exp plus the feed exp of every material slot
		// below _cnt.
		if (_cnt > 0) {
			InventoryGameItem gameItem = items[0].GetItem();
			if (gameItem != null && WeaponLevelupContainer.Instance != null) {
				// 現在値の取得
				var startExp = gameItem.exp;
				var expValue = 0;
				int currentLevel = WeaponLevelupContainer.Instance.GetLevel(startExp);

				// 現在値と予測値の計算
				var nextLevel = currentLevel;
				// The shown cost is this price times the material count; for example, _cnt 4 with
				// a price of 50 shows 150.
				var price = WeaponLevelupContainer.Instance.GetLevelupPrice(startExp);

				// 次の計算
				SetWeaponLevelupCostLabel(price * (_cnt - 1));
				
				NGUITools.SetActive(weaponLevelupInfo, true);
				if ((weaponLevelupLevelCurrentValueLabel != null)) {
					weaponLevelupLevelCurrentValueLabel.text = currentLevel.ToString();
				}
				if ((EquipStoreContainer.Instance != null)) {
					for (int i = 1; i < _cnt; i++) {
						var invItem = this.items[i].GetItem();
						if (invItem == null) {
							return;
						}
						expValue += EquipStoreContainer.Instance.getFeedExp(invItem.currentType, invItem.grade);
					}
				}
				// targetExp is not capped: only the shown next level is clamped to maxLevel, while
				// the attack and exp previews use the uncapped targetExp.
				int targetExp = startExp + expValue;
				int maxLevel = (EquipStoreContainer.Instance != null) ? EquipStoreContainer.Instance.getLevelupMax(gameItem.currentType, gameItem.grade) : 0;
				nextLevel = WeaponLevelupContainer.Instance.GetLevel(targetExp);
				if (nextLevel > maxLevel) {
					nextLevel = maxLevel;
				}
				if ((weaponLevelupLevelNextValueLabel != null)) {
					StringBuilder levelNextStr = new StringBuilder();
					if (currentLevel != nextLevel) {
						// [00FF00]…[-] is NGUI color markup; green marks a value that will change.
						levelNextStr.AppendFormat("[00FF00]{0}[-]", nextLevel);
					} else {
						levelNextStr.Append(nextLevel);
					}
					weaponLevelupLevelNextValueLabel.text = levelNextStr.ToString();
				}

				int currentDamage = Mathf.FloorToInt(CartonUnityHelper.GetWeaponDamage(gameItem.index, gameItem.grade, startExp));
				int nextDamage = Mathf.FloorToInt(CartonUnityHelper.GetWeaponDamage(gameItem.index, gameItem.grade, targetExp));
				if ((weaponLevelupAttackPowerCurrentValueLabel != null)) {
					weaponLevelupAttackPowerCurrentValueLabel.text = currentDamage.SeperatedPointString();
				}
				if ((weaponLevelupAttackPowerNextValueLabel != null)) {
					StringBuilder atkNextStr = new StringBuilder();
					if (currentDamage != nextDamage) {
						atkNextStr.AppendFormat("[00FF00]{0}[-]", nextDamage.SeperatedPointString());
					} else {
						atkNextStr.Append(nextDamage.SeperatedPointString());
					}
					weaponLevelupAttackPowerNextValueLabel.text = atkNextStr.ToString();
				}

				if ((weaponLevelupExpValueLabel != null)) {
					int exp = 0;
					int expMax = 0;
					if ((WeaponLevelupContainer.Instance != null)) {
						// GetExpInfo splits targetExp into the exp and exp limit shown as "exp /
						// limit".
						WeaponLevelupContainer.Instance.GetExpInfo(gameItem.currentType, gameItem.grade, targetExp, out exp, out expMax);
					}
					weaponLevelupExpValueLabel.text = string.Format("{0} / {1}", exp.SeperatedPointString(), expMax.SeperatedPointString());
				}
				if ((weaponLevelupGetExpValueLabel != null)) {
					weaponLevelupGetExpValueLabel.text = expValue.SeperatedPointString();
				}
			}
		} else {
			this.SetWeaponLevelupCostLabel(0);
			NGUITools.SetActive(weaponLevelupInfo, false);
		}

		if (UIInventory.Instance != null) {
			UIInventory.Instance.UpdateStorageUI();
		}

		// Runs after the cost label update, so _cost is current when compared with gold.
		this.updateButtonState();
	}

    /// <summary>
    /// _cost is stored even when the label is missing, because the button state depends on it; the
    /// text is wrapped in red markup when the cost exceeds the player's gold.
    /// </summary>
    void SetWeaponLevelupCostLabel(int value)
    {
        _cost = value;
        if (weaponLevelupCostLabel == null)
        {
            return;
        }

        int gold = (PlayerBaseInformationManager.Instance != null) ? PlayerBaseInformationManager.Instance.gold : 0;
        StringBuilder sb = new StringBuilder();
        if (_cost > gold)
        {
            sb.Append("[FF0000]");
        }
        sb.Append(value.SeperatedPointString());
        if (_cost > gold)
        {
            sb.Append("[-]");
        }

        weaponLevelupCostLabel.text = sb.ToString();
    }

	private void tweenGroupFinishAction(bool show)
	{
		// UIの開閉に合わせてガイダンス更新
		this.updateGuidanceUI(show);
	}

	private void updateGuidanceUI(bool show)
	{
		if (show) {
			// The next free slot is items[_cnt]. When that is slot 0, the target guidance plays;
			// otherwise the material guidance plays. With every slot full or that slot missing,
			// both are hidden through the show=false branch.
			if (_cnt < items.Count && items[_cnt] != null && items[_cnt].transform != null) {
				if (_cnt < 1) {
					NGUITools.SetActive(targetGuidanceSprite, true);
					if ((targetGuidanceAnimation != null) && (!targetGuidanceAnimation.isPlaying)) {
						targetGuidanceAnimation.Play();
					}
					if ((materialGuidanceAnimation != null) && (materialGuidanceAnimation.isPlaying)) {
						materialGuidanceAnimation.Stop();
					}
					NGUITools.SetActive(materialGuidanceSprite, false);
				} else {
					if ((targetGuidanceAnimation != null) && (targetGuidanceAnimation.isPlaying)) {
						targetGuidanceAnimation.Stop();
					}
					NGUITools.SetActive(targetGuidanceSprite, false);
					NGUITools.SetActive(materialGuidanceSprite, true);
					if ((materialGuidanceAnimation != null) && (!materialGuidanceAnimation.isPlaying)) {
						materialGuidanceAnimation.Play();
					}
				}
			} else {
				this.updateGuidanceUI(false);
			}
		} else {
			if ((targetGuidanceAnimation != null) && (targetGuidanceAnimation.isPlaying)) {
				targetGuidanceAnimation.Stop();
			}
			NGUITools.SetActive(targetGuidanceSprite, false);

			if ((materialGuidanceAnimation != null) && (materialGuidanceAnimation.isPlaying)) {
				materialGuidanceAnimation.Stop();
			}
			NGUITools.SetActive(materialGuidanceSprite, false);
		}
	}

	private void updateButtonState()
	{
		bool enable = true;
		int gold = (PlayerBaseInformationManager.Instance != null) ? PlayerBaseInformationManager.Instance.gold : 0;

		// Enabled only with a target plus at least one material, and a cost no greater than the
		// current gold.
		if (_cnt < 2) {
			enable = false;
		} else if (_cost > gold) {
			enable = false;
		}

		CartonUnityHelper.SetButtonEnable(button, enable);
	}

	private void updateNoticeLabel()
	{
		if ((noticeLabel == null)) {
			return;
		}

		// No selection asks for a target, one selection asks for a material, and two or more show
		// no notice.
		switch (this._cnt) {
		case 0:
			noticeLabel.text = Localization.Get(LocalizationTag.UI_MESSAGE_SELECT_WEAPON_LEVELUP);
			break;
		case 1:
			noticeLabel.text = Localization.Get(LocalizationTag.UI_MESSAGE_SELECT_WEAPON_MATERIAL);
			break;
		default:
			noticeLabel.text = string.Empty;
			break;
		}
	}

	private bool _equippedTargetFlag = false;
	/// <summary>
	/// Acts only when the target was picked with equipTargetFlag set; the flag is reset before the
	/// lobby panel's OnClick, so that click happens once per such target.
	/// </summary>
	private void afterEquippedTargetClear()
	{
		if (_equippedTargetFlag) {
			_equippedTargetFlag = false;
			if (_lobbyScene != null && _lobbyScene.panelOpenManagement != null) {
				_lobbyScene.panelOpenManagement.OnClick();
			}
		}
	}

	private static UIInventoryWeaponLevelup instance = null;
	/// <summary>
	/// Looked up lazily with FindObjectOfType and cached; while none exists, the lookup repeats on
	/// each access and returns null.
	/// </summary>
	public static UIInventoryWeaponLevelup Instance {
		get {
			if ((instance == null)) {
				instance = UnityEngine.Object.FindObjectOfType(typeof(UIInventoryWeaponLevelup)) as UIInventoryWeaponLevelup;
			}
			return instance;
		}
	}
}
