using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIOnPressShowTooltip : MonoBehaviour {
	public InventoryGameItem	item;

	private bool onPressFlag;
	
	private void OnPress ( bool isPressed )
	{
		onPressFlag = isPressed;
		StopAllCoroutines();
		
		if ( isPressed ) {
			StartCoroutine(doOnPressShowToolTip());
		} else {
			ShowTooltip(false);
		}
	}

	/// <summary>
	/// Any drag movement cancels the pending tooltip.
	/// </summary>
	private void OnDrag ( Vector2 delta )
	{
		// 드래그시 일정 이동거리 이상이면 show 카운트 취소시킴
		if(delta.magnitude > 0.0f)
			onPressFlag = false;
	}

	// hold시 일정 시간 이내에 release안할경우 아이템 툴팁 표시 
	private IEnumerator doOnPressShowToolTip ()
	{
		// A press must be held for 0.35 seconds without drag or release before the tooltip
		// appears.
		yield return new WaitForSeconds(0.35f);
		
		if (onPressFlag) {
			ShowTooltip(true);
		}
	}
	
	// 아이템 툴팁 표시(or 숨김)
	private void ShowTooltip (bool show)
	{
		// With no item assigned, the tooltip is hidden even when show is requested.
		InventoryGameItem showItem = show ? item : null;

		if ( null != showItem ) {
			UiInventoryTooltip.ShowText( showItem );
		}
		else {
			UiInventoryTooltip.HideText();
		}
	}
}
