/*
 * Switches the item catalogue between its weapon tab, its artifact tab and a closed state. Markers
 * report clicks through CheckPanelOpen, which stores the type and redraws every marker. It then
 * tells the weapon, artifact and background panels whether to close, and clicks each one with the
 * current panel open state. _isShow records whether a tab is open, so CheckAndHide can close
 * everything.
 */
using UnityEngine;

public class UIItemCatalogueViewer : MonoBehaviour
{
	public UIPanelOpen panelOpenWeapon;
	public UIPanelOpen panelOpenArtifact;
	public UIPanelOpen panelOpenBackground;
	public UISpriteItemCatalogueOpenMarker[] markers;
	public UIItemCatalogueList.ShowType showType = UIItemCatalogueList.ShowType.none;
	
	private bool _isShow = false;

	void Awake()
	{
		// メニュー見出しの切り替え
		checkMarkers();
	}

	/// <summary>
	/// Returns false when nothing is open; otherwise it closes all three panels and returns true.
	/// </summary>
	public bool CheckAndHide()
	{
		if (!_isShow) {
			return false;
		}

		this.showType = UIItemCatalogueList.ShowType.none;
		this.CheckPanelOpen(this.showType);
		return true;
	}

	public void ResetMarkers()
	{
		this.showType = UIItemCatalogueList.ShowType.none;
		checkMarkers();
	}
	public void CheckPanelOpen(UIItemCatalogueList.ShowType showType)
	{
		this.showType = showType;
		checkMarkers();

		bool doCloseWeapon = false;
		bool doCloseArtifact = false;
		bool doCloseBackground = false;
		// Weapon keeps the weapon and background panels open and closes artifact. Artifact is the
		// reverse for the two lists. None, or any other value, closes all three.
		switch(this.showType) {
		case UIItemCatalogueList.ShowType.weapon:
			doCloseWeapon = false;
			doCloseArtifact = true;
			doCloseBackground = false;
			break;
		case UIItemCatalogueList.ShowType.artifact:
			doCloseWeapon = true;
			doCloseArtifact = false;
			doCloseBackground = false;
			break;
		default:
		case UIItemCatalogueList.ShowType.none:
			doCloseWeapon = true;
			doCloseArtifact = true;
			doCloseBackground = true;
			break;
		}

		// The state is read once and given to every panel before its click.
		var state = UIPanelOpenManager.getPanelOpenState();

		if (panelOpenWeapon != null) {
			this.panelOpenWeapon.doClose = doCloseWeapon;
			this.panelOpenWeapon.NextPanelOpenState = state;
			this.panelOpenWeapon.OnClick();
		}
		if (panelOpenArtifact != null) {
			this.panelOpenArtifact.doClose = doCloseArtifact;
			this.panelOpenArtifact.NextPanelOpenState = state;
			this.panelOpenArtifact.OnClick();
		}
		if (panelOpenBackground != null) {
			this.panelOpenBackground.doClose = doCloseBackground;
			this.panelOpenBackground.NextPanelOpenState = state;
			this.panelOpenBackground.OnClick();
		}

		switch(this.showType) {
		case UIItemCatalogueList.ShowType.weapon:
		case UIItemCatalogueList.ShowType.artifact:
			_isShow = true;
			break;
		default:
		case UIItemCatalogueList.ShowType.none:
			_isShow = false;
			break;
		}
	}

	private void checkMarkers()
	{
		// Each marker gets this viewer as manager if it has none, so its clicks route back to
		// CheckPanelOpen.
		foreach(var marker in markers) {
			if (marker.manager == null) {
				marker.manager = this;
			}
			marker.Check(showType);
		}
	}
}
