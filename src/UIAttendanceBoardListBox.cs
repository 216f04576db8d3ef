/*
 * Lays out a fixed 15-cell attendance board and marks the days already passed. On the first Show,
 * initialize spawns the cells in rows of five and gives them rewards from the attendance event
 * list. It also samples each cell's animation at its start or end according to the current day.
 * Show then activates the panel, writes the day into the title, and either plays or snaps the
 * current day's cell animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAttendanceBoardListBox : MonoBehaviour {
	public GameObject prefab = null;
	public GameObject prefabParent = null;
	
	public UIPanel attendanceBoardListPanel;
	public UILabel titleLabel;	
	
	/// <summary>
	/// Current attendance day, counted from 1. It must be set before the first Show, since
	/// initialize wraps it and uses it to choose each cell's animation frame.
	/// </summary>
	public int day = 0;
	
	private bool _initializeFlag = false;
	
	private int needCount = 15;
	private int countPerLine = 5;
	
	private Vector2 startPos = new Vector2(-220.0f, 190.0f);
	private Vector2 step = new Vector2(110.0f, -160.0f);
	
	private List<UIAttendanceBoardListItem> _items = new List<UIAttendanceBoardListItem>();

	private void initialize() {
		if(prefab == null || prefabParent == null) {
			return;
		}
		
		AttendanceEventXml.Check();
		
		List<AttendanceElement> attendanceElements = AttendanceEventXml.GetList();
		
		AttendanceElement element = null;
		UIAttendanceBoardListItem listItem = null;
		
		for(int i = 0; i < needCount; i++) {
			GameObject cellObject = NGUITools.AddChild(prefabParent, prefab);
			if(cellObject == null) {
				continue;
			}
			
			// Cell i sits at column i % 5 and row i / 5 under its parent, e.g. i = 7 lands at
			// (-220 + 2*110, 190 - 160) = (0, 30).
			cellObject.transform.localPosition = new Vector3(startPos.x + (step.x * (i % countPerLine)), 
				startPos.y + (step.y * (i / countPerLine)), 
				0);
			
			listItem = cellObject.GetComponent<UIAttendanceBoardListItem>();
			if(listItem == null) {
				continue;
			}
			
			if(listItem.manager == null) {
				listItem.manager = this;
			}
			
			listItem.index = i;
			
			// Cells past the number of attendance entries are placed and indexed but get no item.
			// They are left out of _items, so no animation frame is set for them.
			if(i >= attendanceElements.Count) {
				continue;
			}
			
			element = attendanceElements[i];
			
			InventoryBaseItem baseItem = UIInventory.Instance != null ?
				UIInventory.Instance.GetBaseItem(element.item_index) : null;
			listItem.item = new InventoryGameItem(baseItem, element.item_type, 0, element.item_index, element.item_grade, element.item_count);
			

			listItem.UpdateInformation();
			
			_items.Add(listItem);
		}		
		
		
		// Wraps days past the board length, e.g. day 17 becomes 2 and day 30 becomes 15.
		if(day > needCount) {
			day = (day - 1) % needCount + 1;
		}
		
		foreach(UIAttendanceBoardListItem item in _items) {
			if(item == null) {
				continue;
			}
			
			// Cells before the current day snap to the end of their animation, and the current day
			// and later stay at the start. For example, day 3 leaves indexes 0 and 1 at the end.
			if(item.index >= day - 1) {
				item.AnimationSetToStart();
			}
			else {
				item.AnimationSetToEnd();
			}
		}
				
		_initializeFlag = true;
	}

	public bool IsShow() {
		if(attendanceBoardListPanel == null) {
			return false;
		}
		
		return NGUITools.GetActive(attendanceBoardListPanel.gameObject);
	}
	
	/// <summary>
	/// Show can be called repeatedly. When the panel is already active it returns before
	/// relabelling or animating.
	/// </summary>
	public void Show(bool playAni = false) {
		if(!_initializeFlag) {
			initialize();
		}
		
		if(IsShow()) {
			return;
		}
		
		OnLocalize();		
		
		if(attendanceBoardListPanel != null) {
			NGUITools.SetActive(attendanceBoardListPanel.gameObject, true);
		}
		
		// The current day's cell is the one with board index day - 1. playAni decides whether it
		// animates into place or jumps to its end frame.
		int index = _items.FindIndex(x => x != null && x.index == day-1);
		if(index >= 0) {
			if(playAni) {
				_items[index].AnimationPlay();
			}
			else {
				_items[index].AnimationSetToEnd();
			}
		}
	}
	
	public void Hide() {
		if(attendanceBoardListPanel != null) {
			NGUITools.SetActive(attendanceBoardListPanel.gameObject, false);
		}
	}
	
	public bool CheckAndHide() {
		if(!IsShow()) {
			return false;
		}
		
		Hide();
		return true;
	}
	
	private void OnLocalize() {
		updateLabel();
	}	
	
	private void updateLabel() {
		if(titleLabel != null) {
			titleLabel.text = string.Format(
				Localization.Get(LocalizationTag.UI_ATTENDANCE_TITLE),
				day);
		}
	
	}
}
