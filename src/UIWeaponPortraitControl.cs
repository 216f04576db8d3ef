/*
 * Each click plays the object's animation clip, alternating between forward and backward. Before a
 * forward play it raises the target panel to targetDepth, and after a backward play ends it
 * restores the depth captured in Awake. Clicks made during a play are ignored until a coroutine,
 * timed to the clip length, clears the flag. Reset returns to the forward state and samples the
 * clip's first frame.
 */
using UnityEngine;
using System.Collections;

public class UIWeaponPortraitControl : MonoBehaviour
{
	public	UIPanel		targetPanel		= null;
	public	int			targetDepth		= 0;
	private	int			targetPanelOriginalDepth;

	private	bool		clicked					= false;
	private	bool		revertToOriginalDepth	= false;
	private	bool		forward					= true;

	void	Awake() {
		if (targetPanel != null) {
			targetPanelOriginalDepth	= targetPanel.depth;
		}
	}
	
	void OnClick() {
		if (clicked == true) {
			return;
		}
		clicked	= true;

		// The speed is always plus or minus one, so the clip length covers a play in either
		// direction.
		StartCoroutine("doCheckFinished", GetComponent<Animation>().clip.length);

		if (forward == true) {
			if (targetPanel != null) {
				targetPanel.depth	= targetDepth;
			}
			GetComponent<Animation>() [GetComponent<Animation>().clip.name].normalizedTime	= 0.0f;
			GetComponent<Animation>() [GetComponent<Animation>().clip.name].speed	= 1.0f;
			GetComponent<Animation>().Play ();
		}
		else {
			revertToOriginalDepth	= true;
			GetComponent<Animation>() [GetComponent<Animation>().clip.name].normalizedTime	= 1.0f;
			GetComponent<Animation>() [GetComponent<Animation>().clip.name].speed	= -1.0f;
			GetComponent<Animation>().Play ();
		}
		forward	= !forward;
	}

	private	IEnumerator	doCheckFinished(float time) {
		yield return	new	WaitForSeconds(time);
		if (targetPanel != null && revertToOriginalDepth ==	true) {
			targetPanel.depth	= targetPanelOriginalDepth;
			revertToOriginalDepth	= false;
		}
		clicked	= false;
	}

	public	void	Reset() {
		forward	= true;
		clicked	= false;
		gameObject.SampleAnimation (GetComponent<Animation>().clip, 0f);
	}
}
