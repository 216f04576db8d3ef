using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 아이템, 몬스터, 장애물 등의 스포너들의 부모 스포너.
/// 스포너들의 공통 로직을 갖고 있는 부모 스포너.
/// </summary>
public class BaseSpawner : RecycleObject {
    /// <summary>
    /// Finishes only after every child of obj has been removed; if none ever is, it waits forever.
    /// </summary>
    protected IEnumerator CheckChildCountZero(GameObject obj)
    {
        Transform objTrans = obj.transform;

        while (true)
        {
            if (objTrans.childCount == 0)
            {
                break;
            }

            yield return null;
        }
    }
	
	/// <summary>
	/// 미터를 초로 전환한다.
	/// </summary>
	/// <returns>
	/// 초.
	/// </returns>
	/// <param name='meter'>
	/// Meter.
	/// </param>
	public float convertMeterToTime(int meter) {
		// 50 m at a weight of 10 m/s gives 5 s.
		return (float)meter / Constants.METER_WIEGHT;
	}
}
