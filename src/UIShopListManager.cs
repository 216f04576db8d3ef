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
		for (int i = 0; i < shopIndexes.Length && i < rows.Length; i++) {
			if (rows[i] != null) {
				NGUITools.SetActive(rows[i], !PlayerBaseInformationManager.Instance.limitPurchaseList.Contains(shopIndexes[i]));
			}
		}
	}
}
