/*
 * Holds one boss raid entry: the stage level, its display settings, and the open and close times
 * copied from a SpecialDungeonInfo.
 */
using UnityEngine;

public class UIBossRaidInfo {
	public SpecialDungeonInfo specialDungeonInfo;
	public int level = 0;
	
	public UIBossRaidUIInfo UIInfo = null;
	
	public double openTime;
	public double closeTime;
	
	public UIBossRaidInfo() {
		
	}
	
	public UIBossRaidInfo(SpecialDungeonInfo info) {
		level = info.stageLevel;
		
		int useIndex = 0;
		
		// A stage level at or past the length of UIInfos falls back to entry 0, e.g. level 7 with
		// five entries uses index 0.
		if(info.stageLevel < UIBossRaidListManager.UIInfos.Length) {
			useIndex = info.stageLevel;
		}
		
		UIInfo = UIBossRaidListManager.UIInfos[useIndex];
		openTime = info.openTime;
		closeTime = info.closeTime;
	}
}
