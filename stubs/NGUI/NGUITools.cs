// Stand-in for NGUI's NGUITools helpers (a plain replacement written from the game's calls, not NGUI's code).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Activates or deactivates the object itself; its children keep their own state
	/// (UIMessageBox hides its cancel button before showing the panel).</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Makes a copy of the prefab, which wakes at once even under a hidden parent (the attendance board fills
	/// its cells before showing its panel), and puts it under the parent with local position zero, no rotation and unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, (Transform)null);
		Transform t = go.transform;
		if (parent != null) t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}
}
