/*
 * Turns a load_ranking reply into numbered text lines and shows them in a single label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Ranking list from load_ranking: "data" holds rows with user_name and score, best first.
/// </summary>
public class UIRankingListManager : MonoBehaviour {
	public UILabel listLabel;

	public List<string> lines = new List<string>();

	public void LoadRanking(Dictionary<string, object> resultData) {
		lines.Clear();
		object data = null;
		// If "data" is missing or not enumerable, no lines are built and the label is cleared.
		resultData.TryGetValue("data", out data);
		IEnumerable rows = data as IEnumerable;
		if (rows != null) {
			foreach (object row in rows) {
				Dictionary<string, object> d = row as Dictionary<string, object>;
				if (d == null) {
					continue;
				}
				object name = null, score = null;
				d.TryGetValue("user_name", out name);
				d.TryGetValue("score", out score);
				// The rank is lines.Count + 1, so skipped rows do not use up a number. A missing
				// name or score prints as empty.
				lines.Add(string.Format("{0}. {1} {2}", lines.Count + 1, name, score));
			}
		}
		if (listLabel != null) {
			listLabel.text = string.Join("\n", lines.ToArray());
		}
	}
}
