/*
 * Spins the object around its z axis at lap_per_second turns per second, decreasing the angle
 * unless rotatePositive is set. It uses unscaled real time, so it keeps turning while the time
 * scale is zero, and it restarts each time it is enabled.
 */
using UnityEngine;
using System.Collections;

public class UIRotation : MonoBehaviour
{
    private float _speed = 0;
    private float _value = 0;

    private float _timeNew = 0;
    private float _timeOld = 0;

    public float lap_per_second = 1f;
    public bool rotatePositive = false;

    void OnEnable()
    {
        StartCoroutine("doUpdate");
    }

    private IEnumerator doUpdate()
    {
        _timeNew = Time.realtimeSinceStartup;
        _timeOld = _timeNew;

        while(true)
        {
            _timeNew = Time.realtimeSinceStartup;

            // For example, 1 lap per second over a 0.02-second frame turns 7.2 degrees.
            _speed = 360f * lap_per_second * (_timeNew-_timeOld);

            if(!rotatePositive)
                _value -= _speed;
            else
                _value += _speed;

            // Keeps the angle within one turn in either direction.
            if (Mathf.Abs(_value) > 360f)
                _value %= 360f;

            transform.eulerAngles = new Vector3(0, 0, _value);

            _timeOld = _timeNew;
            yield return null;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
