/*
 * Fades a widget's alpha between zero and alphaMax over timeTick seconds, either once or, with
 * keepBlink, back and forth until hidden. fadeInFlag decides which end counts as shown: Show(true)
 * fades toward that state and Show(false) toward the opposite one. Each fade starts from the
 * widget's current alpha, so a reversed fade picks up where the last one stopped. AfterFadeInEvent
 * fires when a fade toward alphaMax completes.
 */
using UnityEngine;
using System.Collections;

public class UIWidgetFade : MonoBehaviour {
	public delegate void OnAfterFadeIn();
	public event OnAfterFadeIn AfterFadeInEvent;

	public UIWidget targetWidget;

	// Time info.
	private	CartonTime	timeCheck;
	public float timeTick	= 1f;

	// Effect info.
	public float	alphaMax		= 0.5f;

	public bool		keepBlink				= false;
	public bool		fadeInFlag	= true;

	void	Awake() {
		Initialize ();
	}

	public void Initialize() {
		if (targetWidget == null) {
			targetWidget = GetComponent<UISprite>();
		}

		if (timeCheck == null) {
			timeCheck	= new CartonTime(timeTick);
		}

		if (fadeInFlag == false) {
			targetWidget.alpha	= alphaMax;
		}
		else {
			targetWidget.alpha	= 0f;
		}
	}

	public void Show(bool show) {
		StopCoroutine("doFadeEffect");
		if (keepBlink == false) {
			if (show == true) {
				StartCoroutine("doFadeEffect", fadeInFlag);
			}
			else {
				StartCoroutine("doFadeEffect", !fadeInFlag);
			}
		}
		else {
			StopCoroutine ("doFadeBlink");
			if (show == true) {
				StartCoroutine("doFadeBlink");
			}
			else {
				StartCoroutine("doFadeEffect", !fadeInFlag);
			}
		}
	}

	private	IEnumerator doFadeBlink() {
		while (true) {
			yield return StartCoroutine("doFadeEffect", fadeInFlag);
			yield return StartCoroutine("doFadeEffect", !fadeInFlag);
		}
	}
	
	private	IEnumerator doFadeEffect(bool fadeInFlag) {
		if (targetWidget == null) {
			yield break;
		}

		timeCheck.Reset ();
		if (fadeInFlag == false) {
			// Starts the timer part-way so the time left matches the alpha still to cover. Fading
			// out from alpha 0.2 with alphaMax 0.5 marks 60 percent as passed, leaving 40 percent
			// of timeTick.
			timeCheck.SetPassedPercentage(1f - targetWidget.alpha / alphaMax);
		}
		else {
			timeCheck.SetPassedPercentage(targetWidget.alpha / alphaMax);
		}

		while (timeCheck.CheckTimeOver() ==	false) {
			if (fadeInFlag == false) {
				targetWidget.alpha	= alphaMax * (1f - timeCheck.GetPassedPercentage());
			}
			else {
				targetWidget.alpha	= alphaMax * timeCheck.GetPassedPercentage();
			}

			yield return null;
		}

		if (fadeInFlag == false) {
			targetWidget.alpha	= 0f;
		}
		else {
			targetWidget.alpha	= alphaMax;
		}
		
		if (fadeInFlag == true && AfterFadeInEvent != null) {
			AfterFadeInEvent();
		}
	}
}
