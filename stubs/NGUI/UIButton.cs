// Stand-in for NGUI's UIButton (a plain replacement written from the game's calls, not NGUI's code).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A tap: runs the onClick list with current set to this button.</summary>
	void OnClick()
	{
		if (!enabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}
