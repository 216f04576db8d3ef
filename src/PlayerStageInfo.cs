/*
 * Holds the key of the current stage, which reset clears back to empty. It also holds a special
 * dungeon's stage level along with its open and close times, kept as doubles.
 */
using UnityEngine;

public class PlayerStageInfo {
	public	string			stageKey	= string.Empty;

	public	void	reset() {
		stageKey			= string.Empty;
	}
}

public	class SpecialDungeonInfo {
	public	int				stageLevel;
	public	double			openTime;
	public	double			closeTime;

	public SpecialDungeonInfo() {
	}

	public SpecialDungeonInfo(int stageLevel, double openTime, double closeTime) {
		this.stageLevel	= stageLevel;
		this.openTime	= openTime;
		this.closeTime	= closeTime;
	}
}
