/*
 * Queues achievement-complete notices and shows them one at a time in a single panel. Show appends
 * a title and condition and calls DoShow, which fills the labels from the head entry only while
 * the panel is inactive. OnOkButtonClick and CheckAndHide hide the panel, drop the head entry and
 * show the next one, so notices appear in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAchievementCompleteInformation {
	public string title;
	public string condition;
	
	public UIAchievementCompleteInformation(string title, string condition) {
		this.title = title;
		this.condition = condition;
	}
}

public class UIAchievementCompleteBox : MonoBehaviour {
	public UIPanel panel;
	public UILabel titleLabel;
	public UILabel conditionLabel;
	public Animation openAni;

	/// <summary>
	/// Pending notices; while the panel is active, index 0 is the one on screen.
	/// </summary>
	public List<UIAchievementCompleteInformation> informations = new List<UIAchievementCompleteInformation>();
	
	public void Show(string title, string condtion) {
		informations.Add(new UIAchievementCompleteInformation(title, condtion));
		
		DoShow();
	}
	
	public bool IsShow() {
		if(panel == null) {
			return false;
		}
		
		return NGUITools.GetActive(panel.gameObject);
	}
	
	public void DoShow() {
		if(informations.Count > 0 && !IsShow()) {
			ShowBox(informations[0].title, informations[0].condition);
		}
	}	
	
	public void ShowBox(string title, string condition) {
		if(titleLabel != null) {
			titleLabel.text = title;
		}
		
		if(conditionLabel != null) {
			conditionLabel.text = condition;
		}
		
		NGUITools.SetActive(panel.gameObject, true);
		if(openAni != null) {
			openAni.Play();
		}
	}
	
	public void OnOkButtonClick() {
		hide();
		
		if(informations.Count > 0) {
			// The head is removed only after hide, so the DoShow call that follows sees an
			// inactive panel and shows the new head.
			informations.RemoveAt(0);
		}
		
		DoShow();
	}
	
	public bool CheckAndHide() {
		if(!IsShow()) {
			return false;
		}
		
		OnOkButtonClick();
		return true;
	}	
	
	private void hide() {
		NGUITools.SetActive(panel.gameObject, false);
	}
}
