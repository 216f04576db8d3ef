/*
 * Keeps one entry per special dungeon the player has and shows each on a fixed row of list items.
 * The list is rebuilt whenever the object is enabled, and a row tap sends its entry to the game
 * ready panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Special dungeon (boss raid) list from PlayerBaseInformationManager.specialDungeonInfoList; a row's
/// tap sends its level and name to the game ready panel.
/// </summary>
public class UIBossRaidListManager : MonoBehaviour {
	public static UIBossRaidUIInfo[] UIInfos = new UIBossRaidUIInfo[] {
		new UIBossRaidUIInfo { nameLocalTag = LocalizationTag.UI_SPECIAL_DUNGEON_NAME },
	};

	public UILobbyGameReady gameReady;
	public UIBossRaidListItem[] listItems;

	public List<UIBossRaidInfo> items = new List<UIBossRaidInfo>();

	void OnEnable() {
		Refresh();
	}

	public void Refresh() {
		items.Clear();
		foreach (SpecialDungeonInfo info in PlayerBaseInformationManager.Instance.specialDungeonInfoList) {
			items.Add(new UIBossRaidInfo(info));
		}
		if (listItems == null) {
			return;
		}
		for (int i = 0; i < listItems.Length; i++) {
			if (listItems[i] == null) {
				continue;
			}
			// Rows past the end of the entries are hidden; with five rows and three entries, rows
			// 3 and 4 are hidden.
			NGUITools.SetActive(listItems[i].gameObject, i < items.Count);
			if (i < items.Count) {
				listItems[i].manager = this;
				listItems[i].UpdateInformation(i);
			}
		}
	}

	public void SpecialDungeonButtonClick(int index) {
		// A tap with no panel or an index outside the current entries is ignored.
		if (gameReady == null || index < 0 || index >= items.Count) {
			return;
		}
		// The level and title are set before the panel's own click handler runs.
		gameReady.SetStageLevel(items[index].level);
		gameReady.SetGameReadyTitle(Localization.Get(items[index].UIInfo.nameLocalTag));
		gameReady.SpecialDungeonButtonClick();
	}
}
