using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// NPC status table from AssetDatas/R_NpcStatusContainer; setNextStage picks the rows for the stage
/// about to run.
/// </summary>
public class R_NpcStatusContainer
{
	private static R_NpcStatusContainer instance;
	public static R_NpcStatusContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new R_NpcStatusContainer();
			}
			return instance;
		}
	}

	public StageLevelInfo curStage;

	public void setNextStage(StageLevelInfo info)
	{
		curStage = info;
	}
}
