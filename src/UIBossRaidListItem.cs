/*
 * Draws one boss raid row from the manager's items at a given index: the localized name with its
 * gradient colours, plus the background and landmark sprites. A click forwards the row index to
 * the manager. Enabling or relocalizing refreshes only the name, from the stored entry.
 */
using UnityEngine;

public class UIBossRaidListItem : MonoBehaviour {
	
	
	public int index = -1;
	
	public UILabel nameLabel;
	public UILabel leftTimeLabel;
	public UISprite backgroundSprite;
	
	public UISprite landmarkSprite;
	
	public UIBossRaidListManager manager;
	
	
	private UIBossRaidInfo _info = null;
	private System.DateTime _startTime = new System.DateTime(1970, 1, 1, 0, 0, 0).AddHours(9);
	private System.DateTime _closeTime = new System.DateTime();
	private System.TimeSpan _leftTime = new System.TimeSpan();
	
	public void UpdateInformation(int newIndex) {
		index = newIndex;
		if(manager != null) {
			// Reads by index from the manager's list, so the index has to lie within it.
			_info = manager.items[index];
		}
		else {
			_info = null;
		}
		
		if(_info == null) {
			return;
		}
		

		if(nameLabel != null) {
			nameLabel.text = Localization.Get(_info.UIInfo.nameLocalTag);

			nameLabel.gradientTop = _info.UIInfo.nameGradientTopColor;
			nameLabel.gradientBottom = _info.UIInfo.nameGradientBottomColor;
		}

		if(backgroundSprite != null) {
			CartonUnityHelper.ChangeIconImage(_info.UIInfo.backgroundImageTag, backgroundSprite);
		}
		
		if(landmarkSprite != null) {
			CartonUnityHelper.ChangeIconImage(_info.UIInfo.landmarkImageTag, landmarkSprite);
		}
	}
	
	public void OnClick() {
		if(manager == null) {
			return;
		}
		
		manager.SpecialDungeonButtonClick(index);
	}

	private void OnEnable() {
		OnLocalize();
	}	
	
	private void OnDisable() {
		StopAllCoroutines();
	}
	
	private void OnLocalize() {
		// Before the first UpdateInformation there is no entry, so localization changes do
		// nothing.
		if(_info == null) {
			return;
		}
		
		if(nameLabel != null) {
			nameLabel.text = Localization.Get(_info.UIInfo.nameLocalTag);
		}
		
	}
}
