/*
 * Forwards a click on this object to UIPanelOpenManager.moveBack.
 */
using UnityEngine;

public class UIOnClickMoveBack : MonoBehaviour {
	private void OnClick ()
	{
		UIPanelOpenManager.moveBack();
	}
}
