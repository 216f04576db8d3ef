using UnityEngine;

/// <summary>
/// A tap opens this panel's objects and records its state (UIPanelOpenManager); with doClose set
/// it hides them instead.
/// </summary>
public class UIPanelOpen : MonoBehaviour {
	public GameObject[] panels;
	public UIPanelOpenManager.panelOpenState NextPanelOpenState = UIPanelOpenManager.panelOpenState.lobby;
	public UIPanelOpen backTo = null;		// back goes here when set
	public UIPanelOpen nextTo = null;		// moveNext goes here when set
	public bool doClose = false;
	public bool popup = false;				// opens over the current panel without hiding it

	void Awake() {
		UIPanelOpenManager.register(this);
	}

	public void OnClick() {
		UIPanelOpenManager.open(this, false);
	}

	public void setPanelsActive(bool show) {
		if (panels == null) {
			return;
		}
		foreach (GameObject panel in panels) {
			if (panel != null) {
				NGUITools.SetActive(panel, show);
			}
		}
	}
}
