/*
 * Places each target widget on a grid centred on the local origin. Columns split areaWidth
 * equally, and each row steps down by rowHeight.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spreads its widgets evenly across areaWidth, horizonalCount to a row.
/// </summary>
public class UIGroupAutoResizing : MonoBehaviour {
	public List<UIWidget> targets = new List<UIWidget>();
	public int horizonalCount = 1;
	public int areaWidth = 0;
	public float rowHeight = 0f;

	public void Apply() {
		int count = Mathf.Max(1, horizonalCount);
		float cell = (float)areaWidth / count;
		for (int i = 0; i < targets.Count; i++) {
			if (targets[i] == null) {
				continue;
			}
			// Example: areaWidth 300 with three columns gives a cell of 100, so index 4 sits at x
			// = -150 + 100 * 1.5 = 0 in row 1. A null target still keeps its place in the grid.
			float x = -areaWidth * 0.5f + cell * (i % count + 0.5f);
			targets[i].transform.localPosition = new Vector3(x, -rowHeight * (i / count), 0f);
		}
	}
}
