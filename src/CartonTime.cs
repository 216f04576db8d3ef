using UnityEngine;

/// <summary>
/// Measures one period of timeTick seconds on the game clock.
/// </summary>
public class CartonTime {
	private	float	_timeTick;
	private	float	_startTime;

	public CartonTime(float timeTick) {
		_timeTick	= timeTick;
		Reset();
	}

	public void Reset() {
		_startTime	= Time.time;
	}

	/// <summary>
	/// Moves the start back so that the given part (0..1) of the period counts as passed.
	/// </summary>
	public void SetPassedPercentage(float percentage) {
		_startTime	= Time.time - Mathf.Clamp01(percentage) * _timeTick;
	}

	public float GetPassedPercentage() {
		if (_timeTick <= 0f) {
			return 1f;
		}
		return Mathf.Clamp01((Time.time - _startTime) / _timeTick);
	}

	public bool CheckTimeOver() {
		return Time.time - _startTime >= _timeTick;
	}
}
