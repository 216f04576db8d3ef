/*
 * Plays a set of tween groups as one unit. Open or Close passes the direction to every non-null
 * group, and the finish callbacks from the groups are counted until all have reported. At that
 * point the enable or disable event list runs, and after a close the object is deactivated. Open
 * first reactivates the object so its groups can play.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITweenGroupList : MonoBehaviour {
	public UITweenGroup[]	targets;
	[HideInInspector]
	public List<EventDelegate>	onFinishedEnableEvent	= new List<EventDelegate>();
	[HideInInspector]
	public List<EventDelegate>	onFinishedDisableEvent	= new List<EventDelegate>();

	/// <summary>
	/// Every non-null target must report once through onFinished before the finish events fire;
	/// null entries in targets are not counted.
	/// </summary>
	private int	itemCountMaxInProcess;	// Process count.
	private int	itemCountCurInProcess;

	private bool	showFlag = true;

	void Start() {
		Initialize();
	}

	private void Initialize() {
		if (targets ==	null) {
			return;
		}
		foreach (UITweenGroup item in targets) {
			if (item == null) {
				continue;
			}
			// Only groups that receive the callback add to the total that onFinished waits for, so
			// null slots never hold up the finish events.
			item.finishAction	+= onFinished;
			itemCountMaxInProcess++;
		}
	}
	
	private void Show(bool forward) {
		if (forward && this.gameObject.activeSelf ==	false) {
			NGUITools.SetActive (this.gameObject, true);
		}
		if (targets ==	null) {
			return;
		}
		// The count restarts at zero on each Show call, so the finish events need a full set of
		// reports after the latest Open or Close.
		itemCountCurInProcess	= 0;
		foreach (UITweenGroup item in targets) {
			if (item == null) {
				continue;
			}
			item.Show(forward);
		}
		showFlag	= forward;
	}

	public void Open() {
		Show (true);
	}
	public void Close() {
		Show (false);
	}

	private void onFinished(bool show) {
		itemCountCurInProcess++;
		if (itemCountCurInProcess < itemCountMaxInProcess) {
			return;
		}

		if (showFlag ==	false) {
			if (onFinishedDisableEvent !=	null && onFinishedDisableEvent.Count >	0) {
				EventDelegate.Execute(onFinishedDisableEvent);
			}
			// Deactivation waits until every counted group has finished, so the closing tweens
			// play out before the object disappears.
			this.gameObject.SetActive (false);
		}
		else {
			if (onFinishedEnableEvent !=	null && onFinishedEnableEvent.Count >	0) {
				EventDelegate.Execute(onFinishedEnableEvent);
			}
		}
	}
}
