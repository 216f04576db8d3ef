using UnityEngine;

/// <summary>
/// Badge with a count (posts, quests ready for reward): shown only when there is something.
/// </summary>
public class UICountViewer : MonoBehaviour {
	public GameObject badge;
	public UILabel countLabel;

	public void UpdateCountUI(int count) {
		UpdateCountUI(count > 0, count.ToString());
	}

	public void UpdateCountUI(bool show, string text) {
		NGUITools.SetActive(badge != null ? badge : gameObject, show);
		if (countLabel != null) {
			countLabel.text = text;
		}
	}
}
