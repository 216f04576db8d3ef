using UnityEngine;

/// <summary>
/// Option panel: shows whether the account is saved (linked) for this user.
/// </summary>
public class UIOption : MonoBehaviour {
	public UILabel accountSaveGuidanceLabel;

	public void Initialize() {
		UpdateAccountSaveGuidanceLabel();
	}

	/// <summary>
	/// The panel has no values of its own to keep; the callers save PlayerStatusManager after this.
	/// </summary>
	public void KeepData() {
	}

	public void UpdateAccountSaveGuidanceLabel() {
		if (accountSaveGuidanceLabel == null) {
			return;
		}
		int linked = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.facebookLinkedUserId);
		bool saved = linked > 0 && linked == PlayerBaseInformationManager.Instance.USER_ID;
		accountSaveGuidanceLabel.text = saved ? Localization.Get(LocalizationTag.UI_MESSAGE_SIGNFACEBOOKDONE) : string.Empty;
	}
}
