using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Quest kinds that Recorder.proc counts; a step's _type holds one of these names.
/// </summary>
public enum QuestType
{
	Kill = 0,
}

/// <summary>
/// Recorder compares UIAchievementListManager.CheckUIQuestState with Enable: a quest is Enable when
/// its current step's target is reached and the reward is ready.
/// </summary>
public static class QuestState
{
	public const UIQuestState.State Enable = UIQuestState.State.rewardReady;
}

/// <summary>
/// One step of a quest: reaching _value completes step _step and grants _rewardCount of
/// _rewardType/_rewardIndex. _type and _condition say what Recorder.proc counts for it.
/// </summary>
public class QuestStepElement
{
	public int _id;
	public int _step;
	public int _value;
	public string _type;
	public string _condition;
	public LocalizationTag _titleId;
	public LocalizationTag _descriptionId;
	public int _rewardType;
	public int _rewardIndex;
	public int _rewardCount;

	public int id { get { return _id; } }
}

/// <summary>
/// Quest table from AssetDatas/QuestContainer, loaded on first use of Instance. Steps are kept per
/// quest id in ascending step order, and each is registered with Recorder by its type.
/// </summary>
public class QuestContainer
{
	private static QuestContainer instance;
	public static QuestContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestContainer();
			}
			return instance;
		}
	}

	public Dictionary<int, List<QuestStepElement>> _StepTable = new Dictionary<int, List<QuestStepElement>>();

	private QuestContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("QuestContainer"))
		{
			QuestStepElement e = new QuestStepElement();
			e._id = row.Int("id");
			e._step = row.Int("step");
			e._value = row.Int("value");
			e._type = row.GetAttribute("type");
			e._condition = row.GetAttribute("condition");
			e._titleId = row.Enum<LocalizationTag>("title");
			e._descriptionId = row.Enum<LocalizationTag>("description");
			e._rewardType = (int)row.Enum<ItemType>("reward_type");
			e._rewardIndex = row.Int("reward_index");
			e._rewardCount = row.Int("reward_count");

			List<QuestStepElement> steps;
			if (!_StepTable.TryGetValue(e._id, out steps))
			{
				steps = new List<QuestStepElement>();
				_StepTable.Add(e._id, steps);
			}
			steps.Add(e);
			Recorder.In.CheckQuestType(e);
		}

		foreach (List<QuestStepElement> steps in _StepTable.Values)
		{
			steps.Sort((a, b) => a._step.CompareTo(b._step));
		}
	}

	/// <summary>Null when the quest or the step is not in the table.</summary>
	public QuestStepElement GetQuestStepElement(int questId, int step)
	{
		List<QuestStepElement> steps;
		if (!_StepTable.TryGetValue(questId, out steps))
		{
			return null;
		}
		return steps.Find(x => x._step == step);
	}

	/// <summary>The target value of the quest's last step; 0 for an unknown quest.</summary>
	public int GetQuestMaxValueInSteps(int questId)
	{
		List<QuestStepElement> steps;
		if (!_StepTable.TryGetValue(questId, out steps) || steps.Count == 0)
		{
			return 0;
		}
		return steps[steps.Count - 1]._value;
	}
}
