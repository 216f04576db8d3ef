// Stand-in for NGUI's UIGrid (a plain replacement written from the game's calls, not NGUI's code).
using UnityEngine;

/// <summary>Lays out its active children in cells, left to right and top to bottom
/// (or top to bottom, then left to right, when vertical), maxPerLine to a line (0 = one line).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? n / maxPerLine : 0;
			int cell = maxPerLine > 0 ? n % maxPerLine : n;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cell * cellWidth, -line * cellHeight, t.localPosition.z)
				: new Vector3(line * cellWidth, -cell * cellHeight, t.localPosition.z);
			n++;
		}
	}

	void Start() { Reposition(); }
}
