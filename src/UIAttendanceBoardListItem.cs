/*
 * Shows one attendance reward cell: an icon spawned from a prefab at Awake, a count label, and an
 * animation that the board samples at its first or last frame or plays. UpdateInformation resolves
 * the icon through the shared helper from the item the board assigned.
 */
using UnityEngine;

public class UIAttendanceBoardListItem : MonoBehaviour {
	public GameObject equipmentIconPrefab;
	public UILabel countLabel;
	
	public UIAttendanceBoardListBox manager;
	
	public int index = -1;
	
	public InventoryGameItem item;
	
	private UIEquipmentIcon _uiEquipmentIcon;
	private Animation _animation;
	
	void Awake() {
		if(equipmentIconPrefab == null) {
			return;
		}
		
		GameObject child = NGUITools.AddChild(gameObject, equipmentIconPrefab);
		if(child == null) {
			return;
		}
		
		_uiEquipmentIcon = child.GetComponent<UIEquipmentIcon>();
		// The animation component is read only after the icon child is created. The three
		// animation methods then use it and its clip directly.
		_animation = GetComponent<Animation>();
	}

	public void AnimationSetToStart() {
		gameObject.SampleAnimation(_animation.clip, 0.0f);
	}
	
	public void AnimationSetToEnd() {
		gameObject.SampleAnimation(_animation.clip, _animation.clip.length);
	}
	
	public void AnimationPlay() {
		if(!_animation.isPlaying) {
			_animation.Play();
		}
	}
	
	public void UpdateInformation() {
		UIAtlas atlas = null;
		string iconName = string.Empty;
		int rank = 0;
		string leftText = string.Empty;
		string rightText = string.Empty;
		
		CartonUnityHelper.CheckUIEquipmentIconInformation(
			item, 
			ref atlas, 
			ref iconName, 
			ref rank, 
			ref leftText, 
			ref rightText
		, false);
		
		if(_uiEquipmentIcon != null) {
			_uiEquipmentIcon.UpdateIcon(atlas, iconName, rank, leftText, string.Empty);
		}
		
		if(countLabel != null && item != null) {		
			// An amount of zero or less clears the label. Otherwise the label reads "x " followed
			// by the amount formatted by SeperatedPointString.
			if(item.amount > 0) {
				countLabel.text = string.Format("x {0}", CartonUnityHelper.SeperatedPointString(item.amount));
			}
			else {
				countLabel.text = string.Empty;
			}
		}
	}
}
