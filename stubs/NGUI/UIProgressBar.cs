// Stand-in for NGUI's UIProgressBar and UIScrollBar (a plain replacement written from the game's calls, not NGUI's code).
using System.Collections.Generic;
using UnityEngine;

/// <summary>A bar with a value from 0 to 1; onChange runs when the value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIScrollBar : UIProgressBar
{
}
