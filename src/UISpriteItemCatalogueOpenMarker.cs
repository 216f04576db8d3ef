/*
 * Acts as a tab marker for the catalogue viewer. Check swaps the target sprite between the
 * selected and unselected image, depending on whether the marker's showType equals the current
 * one. A click asks the viewer to open the marker's type.
 */
using UnityEngine;

public class UISpriteItemCatalogueOpenMarker : MonoBehaviour
{
	public UISprite target;
	public UIItemCatalogueList.ShowType showType = UIItemCatalogueList.ShowType.none;
	public string selected = ImageTag.UI_EQUIPMENT_TAP_SELECTED.ToString();
	public string unselected = ImageTag.UI_EQUIPMENT_TAP_UNSELECTED.ToString();
	public UIItemCatalogueViewer manager;
	private string _currentImageTag = ImageTag.UI_EQUIPMENT_TAP_SELECTED.ToString();

	private UIAtlas _atlas;
	private string _spriteName;

	public void Check(UIItemCatalogueList.ShowType current)
	{
		if (target == null) {
			return;
		}

		// Only the marker whose type equals the current type shows the selected image; with the
		// none type current, a marker set to none is the selected one.
		if (this.showType == current) {
			_currentImageTag = selected;
		} else {
			_currentImageTag = unselected;
		}

		// アトラスと、スプライト名をtargetに適用
		_atlas = null;
		_spriteName = string.Empty;
		// ImageManager.Get resolves the tag to an atlas and sprite name, which are then applied to
		// the target sprite.
		ImageManager.Get(_currentImageTag, out _atlas, out _spriteName);
		target.atlas = _atlas;
		target.spriteName = _spriteName;
	}

	private void OnClick()
	{
		if (manager == null) {
			return;
		}
		manager.CheckPanelOpen(this.showType);
	}
}
