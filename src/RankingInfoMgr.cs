using System.Collections.Generic;

/// <summary>
/// One line of the local ranking: rank (0-based), score and name.
/// </summary>
[System.Serializable]
public class UIRankingInfo {
	public	int		uid;
	public	int		ranking;
	public	string	name	= string.Empty;
	public	int		score;
}

/// <summary>
/// Ranking lists shown by the lobby, cleared when the lobby starts.
/// </summary>
public class RankingInfoMgr {
	static	RankingInfoMgr	instance;
	public static RankingInfoMgr Instance {
		get {
			if (instance == null) {
				instance	= new RankingInfoMgr();
			}
			return instance;
		}
	}

	public	List<List<UIRankingInfo>>	m_listsRankingInfo	= new List<List<UIRankingInfo>>();
}
