using UnityEngine;

/// <summary>
/// Scroll view of a recycled list; UpdateScrollbars puts the scroll bar back to the top.
/// </summary>
public class UIScrollViewRecycle : MonoBehaviour {
	public UIScrollBar scrollBar;

	public void UpdateScrollbars() {
		if (scrollBar != null) {
			scrollBar.value = 0f;
		}
	}
}
