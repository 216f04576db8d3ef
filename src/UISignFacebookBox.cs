using UnityEngine;

/// <summary>
/// What save_account tells of an account already linked to another user.
/// </summary>
public class UISignFbInfo {
	public int userId;
	public string userName = string.Empty;
	public int exp;
	public int cash;
}

/// <summary>
/// Popup showing the other user linked to the account (infos[0]).
/// </summary>
public class UISignFacebookBox : MonoBehaviour {
	public UIPanel panel;
	public UILabel nameLabel;
	public UILabel expLabel;
	public UILabel cashLabel;

	public UISignFbInfo[] infos = new UISignFbInfo[1];

	public bool IsShow() {
		return panel != null && NGUITools.GetActive(panel.gameObject);
	}

	public void Show() {
		UISignFbInfo info = infos[0];
		if (info != null) {
			if (nameLabel != null) {
				nameLabel.text = info.userName;
			}
			if (expLabel != null) {
				expLabel.text = info.exp.SeperatedPointString();
			}
			if (cashLabel != null) {
				cashLabel.text = info.cash.SeperatedPointString();
			}
		}
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, true);
		}
	}

	public void OnCloseButtonClick() {
		if (panel != null) {
			NGUITools.SetActive(panel.gameObject, false);
		}
	}

	public bool CheckAndHide() {
		if (!IsShow()) {
			return false;
		}
		OnCloseButtonClick();
		return true;
	}
}
