// Stand-in for NGUI's UIPanel, UIScrollView and UIDragScrollView (a plain replacement written from the game's calls, not NGUI's code).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public class UIScrollView : MonoBehaviour
{
}

/// <summary>Lets drags on this object scroll the given scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
