using System;
using System.Collections.Generic;
using NetworkModule;
using UnityEngine;

/// <summary>
/// Shop rows, one per shop index; a limited item already bought is hidden.
/// </summary>
public class UIShopListManager : MonoBehaviour {
	public int[] shopIndexes;
	public GameObject[] rows;

	void OnEnable() {
		Refresh();
	}

	public void Refresh() {
		if (shopIndexes == null || rows == null) {
			return;
		}
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		for (int i = 0; i < shopIndexes.Length && i < rows.Length; i++) {
			DateTime until;
			bool bought = info.lastLimitedPurchaseTimeInfos.TryGetValue(shopIndexes[i], out until) && until > DateTime.UtcNow.AddHours(9);
			if (rows[i] != null) {
				NGUITools.SetActive(rows[i], !bought && !info.limitPurchaseList.Contains(shopIndexes[i]));
			}
		}
	}

	/// <summary>
	/// A row's button: a gold or cash price is checked against what the player has (the add-gold or
	/// add-cash box on a shortfall) before BuyItemProc; an in-app row asks the server for the
	/// billing payload.
	/// </summary>
	public void OnShopItemButtonClick(int shopIndex) {
		ShopElement element = ShopContainer.Instance.GetElement(shopIndex);
		if (element == null) {
			return;
		}
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		switch (element.price_type) {
		case PriceType.gold:
			if (info.gold < element.price_value) {
				UIMessageBox.showAddGold();
				return;
			}
			break;
		case PriceType.cash:
			if (info.cash < element.price_value) {
				UIMessageBox.showAddCash();
				return;
			}
			break;
		case PriceType.krw:
			StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.request_payload, new Dictionary<string, object> { { "index", shopIndex } }));
			return;
		}
		info.BuyItemProc(shopIndex);
	}
}
