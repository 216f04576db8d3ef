using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// NPC status table; setNextStage is told of the stage about to run (it keeps nothing).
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

	public void setNextStage(StageLevelInfo info)
	{
	}
}
