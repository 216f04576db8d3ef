/*
 * Decides which inventory item menu buttons are visible for a menu type and an item, and stacks
 * the visible ones into preset positions. Show resets the position counter, then activates buttons
 * in a fixed order: close, sell, level-up or compound, then equip or unequip. Each activated
 * button takes the next entry of specifiedLocalPositions, so the call order decides where each
 * button lands. For example, equip with a weapon below its cap places close, sell, level-up and
 * equip in slots 0 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryItemMenuShowButton : MonoBehaviour {
	public Transform equipButtonTransform;
	public Transform unequipButtonTransform;
	public Transform sellButtonTransform;
	public Transform levelupButtonTransform;
	public Transform compoundButtonTransform;
	public Transform closeButtonTransform;
	
	private int specifiedLocalPostionIndex = 0;
	
	/// <summary>
	/// Slots filled in activation order. A button activated past the end of the list is placed at
	/// the origin.
	/// </summary>
	public List<Vector3> specifiedLocalPositions = new List<Vector3>();
	
	public void Show(UIInventoryItemMenu.showType showType, InventoryGameItem item) {
		specifiedLocalPostionIndex = 0;

		setActive(closeButtonTransform, true);
		
		// catalogue shows only close. unequip hides sell and passes true, and equip shows sell and
		// passes false. The flag picks unequip over equip and hides compound when the weapon is at
		// its cap.
		switch(showType) {
		case UIInventoryItemMenu.showType.catalogue:
			setActive(sellButtonTransform, false);
			SetActiveLevelupCompoundButton(false, null);
			setActiveEquipUnEquipButton(false, null);
			break;
		case UIInventoryItemMenu.showType.unequip:
			setActive(sellButtonTransform, false);
			SetActiveLevelupCompoundButton(true, item);
			setActiveEquipUnEquipButton(true, item);
			break;
		case UIInventoryItemMenu.showType.equip:
			setActive(sellButtonTransform, true);
			SetActiveLevelupCompoundButton(false, item);
			setActiveEquipUnEquipButton(false, item);
			
			break;
		}
	}
	
	private void setActiveEquipUnEquipButton(bool unequip, InventoryGameItem item) {
		// Only weapons and artifacts get an equip or unequip button. Any other type, or a null
		// item, hides both.
		if(item != null && (item.currentType == ItemType.weapon || item.currentType == ItemType.artifact)) {
			if(!unequip) {
				setActive(equipButtonTransform, true);
				setActive(unequipButtonTransform, false);
			}
			else {
				setActive(equipButtonTransform, false);
				setActive(unequipButtonTransform, true);
			}
		}
		else {
			setActive(equipButtonTransform, false);
			setActive(unequipButtonTransform, false);
		}
	}	
	
	/// <summary>
	/// For a weapon, the level comes from exp and the cap from type and grade. Below the cap only
	/// level-up shows. At or above the cap, level-up hides and compound shows unless the flag is
	/// true, e.g. level 10 with cap 10 and false shows compound. Missing containers make both
	/// values 0, which counts as capped.
	/// </summary>
	private void SetActiveLevelupCompoundButton(bool unequip, InventoryGameItem item) {
		if(item != null && item.currentType == ItemType.weapon) {
			int level = WeaponLevelupContainer.Instance != null ? WeaponLevelupContainer.Instance.GetLevel(item.exp) : 0;
			int levelMax = EquipStoreContainer.Instance != null ? EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade) : 0;
			
			if(level >= levelMax) {
				setActive(levelupButtonTransform, false);
				
				if(unequip) {
					setActive(compoundButtonTransform, false);
				}
				else {
					setActive(compoundButtonTransform, true);
				}
			}
			else {
				setActive(levelupButtonTransform, true);
				setActive(compoundButtonTransform, false);
			}			
			
		}
		else {
			setActive(levelupButtonTransform, false);
			setActive(compoundButtonTransform, false);
		}
	}
	
	private void setActive(Transform target, bool active) {
		if(target == null) {
			return;
		}
		
		NGUITools.SetActive(target.gameObject, active);
		// Hidden buttons take no slot, so the visible buttons pack together without gaps.
		if(active) {
			setLocalPositionInList(target);
		}
	}
	
	private void setLocalPositionInList(Transform target) {
		if(target != null) {
			target.localPosition = (specifiedLocalPositions != null && specifiedLocalPostionIndex < specifiedLocalPositions.Count) ? 
				specifiedLocalPositions[specifiedLocalPostionIndex] : Vector3.zero;
			specifiedLocalPostionIndex++;
		}
	}
}
