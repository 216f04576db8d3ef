/*
 * Scrolls a row of prefab copies sideways without end. Awake lays out itemCount copies one
 * itemSize apart, the first centred half an item before start, and each FixedUpdate moves them all
 * by speed scaled by timeScale. An item that passes half an item beyond start is moved to one
 * itemSize behind the current rear item.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetFlow : MonoBehaviour {
	public GameObject prefab;
	public float	start			= 320f;
	public float	itemSize		= 100f;
	public int		itemCount		= 1;
	public float	speed			= 1f;
	public bool		toRightSide	= true;

	private float	_halfSize;
	private	int		_lastIdx;

	private List<Transform>	items	= new List<Transform>();

	void Awake() {
		_halfSize	= itemSize / 2f;

		Vector3	pos	= Vector3.zero;
		for (int i = 0; i < itemCount; i++) {
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			if (go == null) {
				break;
			}

			if (items.Count <= 0) {
				pos.x	= toRightSide == true ? start - _halfSize : start + _halfSize;
			}
			else {
				pos.x	= toRightSide == true ? items[items.Count-1].localPosition.x - itemSize : items[items.Count-1].localPosition.x + itemSize;
			}

			go.name	= string.Format("{0:00}", i);
			go.transform.localPosition = pos;
			items.Add(go.transform);
		}

		_lastIdx	= items.Count - 1;
	}

	void FixedUpdate() {
		if (speed == 0f) {
			return;
		}

		Vector3	pos	= Vector3.zero;
		foreach (Transform item in items) {
			pos	= item.localPosition;
			if (toRightSide == true) {
				pos.x	+= speed * Time.timeScale;
			}
			else {
				pos.x	-= speed * Time.timeScale;
			}
			item.localPosition	= pos;
		}
		
		foreach (Transform item in items) {
			pos	= item.localPosition;
			if (toRightSide == true ? pos.x > start + _halfSize : pos.x < start - _halfSize) {
				pos.x	= toRightSide == true ? items[_lastIdx].localPosition.x - itemSize : items[_lastIdx].localPosition.x + itemSize;
				// Items cross the edge in index order, so after wrapping, _lastIdx points at the
				// item that was just moved to the rear.
				_lastIdx++;
				if (_lastIdx >= items.Count) {
					_lastIdx	= 0;
				}
				item.localPosition	= pos;
			}
		}
	}
}
