using UnityEngine;

/// <summary>
/// The post box: a received postal leaves the list (and the saved postals).
/// </summary>
public class UIPostBoxListManager : MonoBehaviour {
	public UILabel countLabel;

	void OnEnable() {
		updateCount();
	}

	public void RemovePostBoxListItem(int postalId) {
		if (PlayerBaseInformationManager.Instance.postalList.Remove(postalId)) {
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.postals, PlayerBaseInformationManager.Instance.postalList);
			PlayerStatusManager.Instance.SaveData();
		}
		updateCount();
	}

	private void updateCount() {
		if (countLabel != null) {
			countLabel.text = PlayerBaseInformationManager.Instance.postalList.Count.ToString();
		}
	}
}
