/*
 * Fills the weapon variant of the inventory item menu by overriding hooks of
 * UIInventoryItemMenuBase. initialze caches the portrait's control and texture, and setActive
 * toggles the portrait. setToolTip writes the name, description, attack, current and maximum
 * level, and experience. setIcon loads the card image for the item's index and grade and sets
 * every grade sprite to that grade.
 */
using UnityEngine;
using System.Text;

public class UIInventoryItemMenuWeapon : UIInventoryItemMenuBase {
	public GameObject portrait = null;
	public UILabel nameLabel = null;
	public UILabel descriptionLabel = null;
	public UILabel levelCurValueLabel = null;
	public UILabel levelMaxValueLabel = null;
	public UILabel expValueLabel = null;
	public UILabel atkValueLabel = null;
	
	public UISpriteChange[] gradeSpriteChanges = null;
	
	public string _unloadedTargetName;
	private UIWeaponPortraitControl _portraitControl = null;
	private UITexture _portraitTexture = null;
	protected override void initialze() {
		if(portrait != null) {
			_portraitControl = portrait.GetComponent<UIWeaponPortraitControl>();
			_portraitTexture = portrait.GetComponent<UITexture>();
		}
	}
	protected override void setActive(bool show) {
		NGUITools.SetActive(portrait, show);
	}	
	protected override void setToolTip(InventoryGameItem item) {
		if(item == null) {
			return;
		}
		
		// level is reused for the current level, the level cap and the first exp-info value, so
		// each label reads it right after its own assignment.
		int level = 0;
		int exp = 0;
		string name = string.Empty,
				description = string.Empty,
				atkText = string.Empty;
		
		CartonUnityHelper.GetItemTooltipString(item, out name, out description, out atkText);
		
		
		StringBuilder sb = new StringBuilder();
		{
			sb.Append(description);
		}
		
		if(atkValueLabel != null) {
			atkValueLabel.text = atkText;
		}
		
		if(nameLabel != null) {
			nameLabel.text = name;
		}		
		if(levelCurValueLabel != null) {
			level = WeaponLevelupContainer.Instance != null ? WeaponLevelupContainer.Instance.GetLevel(item.exp) : 0;
			levelCurValueLabel.text = string.Format("LV.{0}", level);
		}
		if(levelMaxValueLabel != null) {
			level = EquipStoreContainer.Instance != null ? EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade) : 0;
			levelMaxValueLabel.text = string.Format("/ {0}", level);
		}
		
		// When the levelup container is missing, level and exp keep whatever was assigned above
		// before the exp label is written.
		if(WeaponLevelupContainer.Instance != null) {
			WeaponLevelupContainer.Instance.GetExpInfo(item.currentType, item.grade, item.exp, out level, out exp);
		}
		if(expValueLabel != null) {
			expValueLabel.text = string.Format("{0} / {1}", 
				CartonUnityHelper.SeperatedPointString(level),
				CartonUnityHelper.SeperatedPointString(exp));
		}
		
		if(descriptionLabel != null) {
			descriptionLabel.text = sb.ToString();
		}
		
		// The portrait control is reset after every tooltip update.
		if(_portraitControl != null) {
			_portraitControl.Reset();
		}
	}
	
	protected override void setIcon(InventoryGameItem item) {
		if(_portraitTexture != null) {
			Texture2D targetTexture = null;
			if(item != null) {
				// The card image depends on both index and grade. A null item leaves targetTexture
				// null, which clears the portrait.
				var targetName = ManagedAssetNames.getCardImageName(item.index, item.grade);
				targetTexture = ManagedAssetManager.getAsset(targetName) as Texture2D;
			}
			
			_portraitTexture.mainTexture = targetTexture;
		}
		
		if(gradeSpriteChanges != null && gradeSpriteChanges.Length > 0) {
			foreach(var target in gradeSpriteChanges) {
				// A null item sets every grade sprite to index 0.
				target.index = item != null ? item.grade : 0;
			}
		}
	}
}
