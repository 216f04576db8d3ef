/*
 * Keeps every live label in a static list so that one call can update every label of a kind. Each
 * label registers in Awake and fills itself at once, then leaves the list on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A label of the player's cash, gold, AP, level (exp) or nick name; the static calls update every
/// label of the given kind from PlayerBaseInformationManager.
/// </summary>
public class UIPlayerMoneyAp : MonoBehaviour {
	public enum playerMoneyApType {
		cash,
		gold,
		ap,
		exp,
		nickName,
	}

	public playerMoneyApType type = playerMoneyApType.cash;
	public UILabel label;

	private static List<UIPlayerMoneyAp> _list = new List<UIPlayerMoneyAp>();
	private static string _nickName = string.Empty;

	void Awake() {
		if (label == null) {
			label = GetComponent<UILabel>();
		}
		_list.Add(this);
		UpdateUI();
	}

	void OnDestroy() {
		_list.Remove(this);
	}

	public static void UpdatePlayerMoneyAp(playerMoneyApType type) {
		// Loops over a copy, so labels added to or removed from the list during updates cannot
		// disturb the enumeration.
		foreach (UIPlayerMoneyAp item in _list.ToArray()) {
			if (item != null && item.type == type) {
				item.UpdateUI();
			}
		}
	}

	public static void SetPlayerNickName(string nickName) {
		// A null name is stored as an empty string.
		_nickName = nickName ?? string.Empty;
		UpdatePlayerMoneyAp(playerMoneyApType.nickName);
	}

	public void UpdateUI() {
		if (label == null) {
			return;
		}
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		switch (type) {
		case playerMoneyApType.cash:
			label.text = info.cash.SeperatedPointString();
			break;
		case playerMoneyApType.gold:
			label.text = info.gold.SeperatedPointString();
			break;
		case playerMoneyApType.ap:
			label.text = string.Format("{0}/{1}", info.AP, Constants.COUNT_AP_MAX);
			break;
		case playerMoneyApType.exp:
			// Shows level 0 when no ExpContainer exists.
			label.text = string.Format("LV.{0}", ExpContainer.Instance != null ? ExpContainer.Instance.GetMyUserLevel() : 0);
			break;
		case playerMoneyApType.nickName:
			label.text = _nickName;
			break;
		}
	}
}
