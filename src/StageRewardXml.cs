using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reward of one stage level: gold and exp drawn from min to max, and the random box index
/// reward_item that gives the reward item.
/// </summary>
public class StageRewardElement
{
	public int reward_item;
	public int min_gold;
	public int max_gold;
	public int min_exp;
	public int max_exp;
}

/// <summary>
/// Stage rewards from AssetDatas/StageRewardXml, keyed by stage type, difficulty and level, loaded on
/// first use.
/// </summary>
public static class StageRewardXml
{
	private static Dictionary<string, StageRewardElement> _table;

	/// <summary>Null for a stage level not in the table.</summary>
	public static StageRewardElement GetStageReward(StageType type, StageDifficulty difficulty, int level)
	{
		if (_table == null)
		{
			_table = new Dictionary<string, StageRewardElement>();
			foreach (XmlElement row in AssetDataXml.Rows("StageRewardXml"))
			{
				StageRewardElement e = new StageRewardElement();
				e.reward_item = row.Int("reward_item");
				e.min_gold = row.Int("min_gold");
				e.max_gold = row.Int("max_gold");
				e.min_exp = row.Int("min_exp");
				e.max_exp = row.Int("max_exp");
				_table[row.Enum<StageType>("type") + "/" + row.Enum<StageDifficulty>("difficulty") + "/" + row.Int("level")] = e;
			}
		}

		StageRewardElement element;
		_table.TryGetValue(type + "/" + difficulty + "/" + level, out element);
		return element;
	}
}
