/*
 * Describes how a boss raid is displayed: a name text tag, background and landmark images, and the
 * top and bottom gradient colours of the name. The parameterless constructor leaves both tags at
 * NULL and both colours at their default Color32 values.
 */
using UnityEngine;

public class UIBossRaidUIInfo {
	public LocalizationTag nameLocalTag = LocalizationTag.NULL;
	public ImageTag backgroundImageTag = ImageTag.NULL;
	public ImageTag landmarkImageTag = ImageTag.NULL;
	public Color32 nameGradientTopColor = new Color32();
	public Color32 nameGradientBottomColor = new Color32();
	
	public UIBossRaidUIInfo() {
	}
	public UIBossRaidUIInfo(LocalizationTag nameLocalTag, ImageTag backgroundImageTag, ImageTag landmarkImageTag, Color32 nameGradientTopColor, Color32 nameGradientBottomColor) {
		this.nameLocalTag = nameLocalTag;
		this.backgroundImageTag = backgroundImageTag;
		this.landmarkImageTag = landmarkImageTag;
		this.nameGradientTopColor = nameGradientTopColor;
		this.nameGradientBottomColor = nameGradientBottomColor;
	}	
}
