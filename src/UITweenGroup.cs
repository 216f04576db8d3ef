using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A group of open/close tweens: Show plays them forward (open) or back (close) and reports the
/// end through finishAction.
/// </summary>
public class UITweenGroup : MonoBehaviour {
	public float duration = 0.3f;
	public event Action<bool> finishAction;

	public void Show(bool forward) {
		if (forward) {
			NGUITools.SetActive(gameObject, true);
		}
		if (!gameObject.activeSelf) {
			finish(forward);
			return;
		}
		StopAllCoroutines();
		StartCoroutine(play(forward));
	}

	private IEnumerator play(bool forward) {
		yield return new WaitForSeconds(duration);
		finish(forward);
	}

	private void finish(bool forward) {
		if (finishAction != null) {
			finishAction(forward);
		}
	}
}
