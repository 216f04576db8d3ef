// Stand-in for NGUI's UITextList (a plain replacement written from the game's calls, not NGUI's code).
using System.Collections.Generic;
using UnityEngine;

/// <summary>A scrolling text box that keeps the lines added to it.</summary>
public class UITextList : MonoBehaviour
{
	public readonly List<string> lines = new List<string>();

	public void Add(string text) { lines.Add(text); }
}
