// Stand-in for NGUI's UIInput (a plain replacement written from the game's calls, not NGUI's code).
using UnityEngine;

/// <summary>A text field; its label shows what was typed.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = "";

	public string value
	{
		get { return label != null ? label.text : mValue; }
		set { mValue = value ?? ""; if (label != null) label.text = mValue; }
	}
}
