/*
 * Level-up popup. Show fills in the rank, the localized bonus notice and the changes text,
 * activates the panel, and plays the open animation if one is set. CheckAndHide hides the popup
 * only when it is showing and returns whether it did so.
 */
using UnityEngine;

public class UIUserLevelUpBox : MonoBehaviour {
	public UIPanel			panel;
	public UILabel			rankLabel;
	public UILabel			bonusLabel;
	public UILabel			changesLabel;

	public Animation		_OpenAni;

	public bool	IsShow() {
		if (panel ==	null) {
			return	false;
		}
		return	NGUITools.GetActive(panel.gameObject);
	}

	public void	Show(int rank, string changes) {
		if (rankLabel !=	null) {
			rankLabel.text	= rank.ToString ();
		}
		if (bonusLabel !=	null) {
			// The localized text is a format string, and its first placeholder receives the rank
			// number.
			bonusLabel.text	= string.Format(Localization.Get (LocalizationTag.UI_LEVELUP_UPPERNOTICE), rank);
		}
		if (changesLabel !=	null) {
			changesLabel.text	= changes;
		}
		NGUITools.SetActive (panel.gameObject, true);
		if (_OpenAni !=	null) {
			_OpenAni.Play ();
		}
	}

	public void	OnOkButtonClick() {
		hide ();
	}

	public bool	CheckAndHide() {
		if (IsShow () ==	false) {
			return	false;
		}
		OnOkButtonClick ();
		return	true;
	}

	private void	hide() {
		NGUITools.SetActive (panel.gameObject, false);
	}
}
