/*
 * Shows the time left until the next AP point on the attached label and refills AP once that time
 * has passed. A coroutine runs once a second while the component is enabled. Each run reads and
 * writes the AP count and the charge timestamp on the shared player information manager, then
 * schedules the next run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public	class PlayerApTimer : MonoBehaviour {
	private	UILabel	apTimerLabel;

	void Awake() {
		apTimerLabel	= GetComponent<UILabel>();
	}

	void OnEnable() {
		StartCoroutine("updateApTimer");
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	private	IEnumerator updateApTimer() {
		// Set remain time.
		string	remainTime	= "0:00";
		// Charging only runs while a charge time is set and AP is below the cap. Otherwise the
		// label reads MAX and the charge time is cleared.
		if (PlayerBaseInformationManager.Instance.ApChargeTime > 0 && PlayerBaseInformationManager.Instance.AP < Constants.COUNT_AP_MAX) {
			double	remainSecond	= PlayerBaseInformationManager.Instance.ApChargeTime - CartonUnityHelper.ConvertToUnixTimeStamp (System.DateTime.Now);
			// Charge ap.
			if (remainSecond <= 0) {	// Charge.
				// Adds one AP for the charge that is due, then one more for each further full
				// period that has passed. With a 300-second period and remainSecond -650, the loop
				// adds AP three times, with remainSecond going -650, -350, -50, and stops there
				// because 50 is below 300.
				while (PlayerBaseInformationManager.Instance.AP < Constants.COUNT_AP_MAX) {
					PlayerBaseInformationManager.Instance.AP ++;
					if (System.Math.Abs(remainSecond) < Constants.TIME_SECOND_AP_CHARGE) {	// if remainSecond value is near to zero, let it stop.
						break;
					}
					remainSecond += Constants.TIME_SECOND_AP_CHARGE;
				}

				// Set charge time.
				if (PlayerBaseInformationManager.Instance.AP < Constants.COUNT_AP_MAX) {
					// remainSecond is zero or negative here, so the time already spent carries
					// over: in the example above the next charge comes 300 - 50 = 250 seconds from
					// now.
					PlayerBaseInformationManager.Instance.ApChargeTime	= CartonUnityHelper.ConvertToUnixTimeStamp (System.DateTime.Now) + Constants.TIME_SECOND_AP_CHARGE + remainSecond;
				}
				else {
					PlayerBaseInformationManager.Instance.ApChargeTime	= 0;
				}

				// Update ap.
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
			}
			else {
				// Shows whole minutes and zero-padded seconds, so 125.7 seconds shows as 2:05.
				remainTime	= string.Format ("{0}:{1}", (int)(remainSecond/60), ((int)(remainSecond%60)).ToString("00"));
			}
		}
		else {
			remainTime		= "MAX";
			PlayerBaseInformationManager.Instance.ApChargeTime	= 0;
		}
		if (apTimerLabel !=	null) {
			apTimerLabel.text	= remainTime;
		}

		yield return	new WaitForSeconds (1f);
		// Each run starts a fresh copy of itself by name after its one-second wait; OnDisable ends
		// the chain through StopAllCoroutines.
		StartCoroutine ("updateApTimer");
	}
}
