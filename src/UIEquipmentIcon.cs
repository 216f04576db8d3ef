using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item icon: sprite from an atlas, a grade sprite and two texts (name and count or level).
/// </summary>
public class UIEquipmentIcon : MonoBehaviour {
	public UISprite iconSprite;
	public UISpriteChange gradeSprite;
	public UILabel leftLabel;
	public UILabel rightLabel;

	public void UpdateIcon(UIAtlas atlas, string spriteName, int grade, string leftText, string rightText) {
		if (iconSprite != null) {
			iconSprite.atlas = atlas;
			iconSprite.spriteName = spriteName;
			NGUITools.SetActive(iconSprite.gameObject, !string.IsNullOrEmpty(spriteName));
		}
		if (gradeSprite != null) {
			gradeSprite.index = grade;
		}
		if (leftLabel != null) {
			leftLabel.text = leftText;
		}
		if (rightLabel != null) {
			rightLabel.text = rightText;
		}
	}

	/// <summary>
	/// Shows items[i] on icons[i]; the icons past the end of the list are hidden.
	/// </summary>
	public static void ShowItems(UIEquipmentIcon[] icons, List<InventoryGameItem> items) {
		if (icons == null) {
			return;
		}
		for (int i = 0; i < icons.Length; i++) {
			if (icons[i] != null) {
				NGUITools.SetActive(icons[i].gameObject, i < items.Count);
				icons[i].UpdateIcon(i < items.Count ? items[i] : null);
			}
		}
	}

	/// <summary>
	/// Shows an inventory item; null empties the icon.
	/// </summary>
	public void UpdateIcon(InventoryGameItem item) {
		UIAtlas atlas = null;
		string spriteName = string.Empty, leftText = string.Empty, rightText = string.Empty;
		int grade = 0;
		if (item != null) {
			CartonUnityHelper.CheckUIEquipmentIconInformation(item, ref atlas, ref spriteName, ref grade, ref leftText, ref rightText, false);
		}
		UpdateIcon(atlas, spriteName, grade, leftText, rightText);
	}
}
