/*
 * Tracks quest and achievement progress through a lazily created singleton. CheckQuestType groups
 * step definitions by quest type. proc turns a game event (type plus condition) into a pending
 * increment on each quest whose current step matches, queuing its id for
 * SendDataUpdateQuestAction, and ResetQuestValue later drains that queue and clears the
 * increments. UpdateQuest applies confirmed values to both the in-memory record and the saved
 * player quest list, clamps them to the quest maximum and announces newly reached achievement
 * steps. _completeSteps keeps the highest step already counted per quest so no step is announced
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Recorder : ScriptableObject
{
	#region PublicFields
	public Action SendDataUpdateQuestAction;
	public Action<int> UpdateQuestUIAction;
	#endregion

	#region PrivateFields
	private Dictionary<int,ProgressQuest> _recordList = new Dictionary<int,ProgressQuest>();
	/// <summary>
	/// Ids with increments from proc that are not yet sent; each id is queued at most once.
	/// </summary>
	private Queue<int>  _sendDataUpdateQuestQueue = new Queue<int>();
	/// <summary>
	/// Ids whose values UpdateQuest applied.
	/// </summary>
	private Queue<int>  _recvDataUpdateQuestQueue = new Queue<int>();
	/// <summary>
	/// Quest id mapped to the highest step already counted as complete.
	/// </summary>
	private Dictionary<int,int> _completeSteps = new Dictionary<int, int>();
	/// <summary>
	/// Quest type name mapped to every step element of that type, which proc searches for matching
	/// conditions.
	/// </summary>
	public Dictionary<string, List<QuestStepElement>> _QuestTypes = new Dictionary<string, List<QuestStepElement>>();
	#endregion

	private StageLevelInfo curStage;
	#region Functions

	public Dictionary<int, ProgressQuest> ProgressQuestList{ get { return _recordList;} }
	public Queue<int> SendDataUpdateQuestQueue { get{ return _sendDataUpdateQuestQueue; } }
	public Queue<int> RecvDataUpdateQuestQueue { get{ return _recvDataUpdateQuestQueue; } }
	private static Recorder instance;
	public static Recorder In
	{
		get
		{
			if (null == instance)
			{
				// Created on first access with CreateInstance and kept in the static field
				// afterwards.
				instance = ScriptableObject.CreateInstance("Recorder") as Recorder;
			}
			return instance;
		}
	}

	/// <summary>
	/// Clears records and completed steps but leaves both queues and _QuestTypes untouched.
	/// </summary>
	public void Reset()
	{
		if(_recordList == null)
			_recordList = new Dictionary<int, ProgressQuest>();
			
		_recordList.Clear();
		
		if(_completeSteps == null)
			_completeSteps = new Dictionary<int, int>();
			
		_completeSteps.Clear();
	}

	public void loadProgressQuest(int questId, int questStep, int questValue, bool updateQuest = false)
	{
		// An existing record wins, so loading the same quest twice keeps the first values.
		if (_recordList.ContainsKey(questId))
		{
			return;
		}

		ProgressQuest progressQuest = new ProgressQuest();
		progressQuest.id = questId;
		progressQuest.step = questStep;
		progressQuest.value = questValue;

		QuestStepElement questStepElement = QuestContainer.Instance.GetQuestStepElement(progressQuest.id, progressQuest.step);
		if (questStepElement != null)
		{
			progressQuest.stepMaxValue = questStepElement._value;
		}

		progressQuest.questMaxValue = QuestContainer.Instance.GetQuestMaxValueInSteps(progressQuest.id);
		_recordList.Add(questId, progressQuest);

		// UpdateQuest passes true and works out completed steps itself; with false, the completed
		// step is derived from the loaded value below.
		if (updateQuest)
		{
			return;
		}

		List<QuestStepElement> elements = null;
		QuestContainer.Instance._StepTable.TryGetValue(progressQuest.id, out elements);
		if (elements == null)
		{
			return;
		}

		int successStep = 0;
		// Assumes elements ascend in value. With step values 10, 50 and 100 and questValue 60,
		// successStep ends at 2 and the scan stops at 100.
		for (int j = 0; j < elements.Count; ++j)
		{
			questStepElement = elements[j];
			
			if (questStepElement._value <= questValue)
			{
				successStep = questStepElement._step;
			} 
			else
			{
				break;
			}
		}

		// Add throws if a completed step is already stored for this quest.
		_completeSteps.Add(progressQuest.id, successStep);
	}

	public void setStageLevelInfo()
	{
		curStage = SceneManager.getStageLevelInfo();
	}



	#region quest process

	public void Kill(QuestKillType subType = QuestKillType.NONE)
	{
		proc(QuestType.Kill, subType.ToString());
	}

	public void proc(QuestType type, string condition, bool checkStageLevelInfoOnly = false)
	{
		if(isAvailableState(checkStageLevelInfoOnly) == false)
		{
			return;
		}
		
		List<QuestStepElement> elements = null;
		bool isTypeExist = _QuestTypes.TryGetValue(type.ToString(), out elements);
		
		if(isTypeExist == false)
		{
			return;
		}
		
		foreach(QuestStepElement element in elements)
		{
			if(element == null)
				continue;
				
			if(element._condition.Equals(condition) == false)
				continue;
				
			// A quest with no record counts as being on step 1.
			int step = 1;
			if(_recordList.ContainsKey(element._id))
			{
				step = _recordList[element._id].step;
			}
			
			// Only the element for the quest's current step counts, so events for later steps are
			// ignored until NextStepQuest advances it.
			if(step != element._step)
				continue;
			
			updateQuestValue(element._id);
		}
	}

	public void SendDataUpdateQuest()
	{
		if(0 < _sendDataUpdateQuestQueue.Count && SendDataUpdateQuestAction != null)
			SendDataUpdateQuestAction();
	}

	/// <summary>
	/// The in-memory step and the saved currentStep are advanced separately, so either one moves
	/// even when the other is absent.
	/// </summary>
	public void NextStepQuest(int id)
	{
		ProgressQuest progressQuest = null;
		if (_recordList.TryGetValue(id, out progressQuest))
		{
			++progressQuest.step;
			
			QuestStepElement questStepElement = QuestContainer.Instance.GetQuestStepElement(progressQuest.id, progressQuest.step);
			if (questStepElement != null)
			{
				progressQuest.stepMaxValue = questStepElement._value;
			}

			if (UpdateQuestUIAction != null)
			{
				UpdateQuestUIAction(id);
			}
		}

		UserQuest userQuest = null;
		if (PlayerBaseInformationManager.Instance.questList.TryGetValue(id, out userQuest))
		{
			userQuest.currentStep += 1;
			
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.quests, PlayerBaseInformationManager.Instance.questList);
			PlayerStatusManager.Instance.SaveData();
		}
	}
	
	public void UpdateQuest(int questId, int questValue)
	{
		if (!ProgressQuestList.ContainsKey(questId))
		{
			// A new record is created with questValue as its value, so the value is not added a
			// second time here.
			loadProgressQuest (questId, 1, questValue, true);
		}
		else
		{
			ProgressQuest progressQuest = ProgressQuestList[questId];
			progressQuest.value += questValue;
		}

		if (!PlayerBaseInformationManager.Instance.questList.ContainsKey(questId))
		{
			UserQuest userQuest = new UserQuest();
			userQuest.currentStep = 1;
			userQuest.questValue = questValue;

			PlayerBaseInformationManager.Instance.questList.Add(questId, userQuest);
		}
		else
		{
			UserQuest userQuest = PlayerBaseInformationManager.Instance.questList[questId];
			userQuest.questValue += questValue;
		}

		// Clamps both copies. With a max of 100, a value of 95 and a questValue of 10, both end at
		// 100.
		int maxQuestValue = QuestContainer.Instance.GetQuestMaxValueInSteps(questId);
		if (ProgressQuestList[questId].value > maxQuestValue)
		{
			ProgressQuestList[questId].value = maxQuestValue;
		}
		
		if (PlayerBaseInformationManager.Instance.questList[questId].questValue > maxQuestValue)
		{
			PlayerBaseInformationManager.Instance.questList[questId].questValue = maxQuestValue;
		}

		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.quests, PlayerBaseInformationManager.Instance.questList);
		PlayerStatusManager.Instance.SaveData();

		RecvDataUpdateQuestQueue.Enqueue(questId);

		if (UIAchievementListManager.CheckUIQuestState(questId) == QuestState.Enable)
		{
			// Completed achievements
			{
				ProgressQuest progressQuest = ProgressQuestList[questId];
				
				if (!_completeSteps.ContainsKey(progressQuest.id))
				{
					_completeSteps.Add(progressQuest.id, 0);
				}

				int nextStep = progressQuest.step + 1;
				List<QuestStepElement> elements = null;
				QuestContainer.Instance._StepTable.TryGetValue(questId, out elements);
				
				// The current step is announced only if it is higher than the last step counted as
				// complete.
				if(elements != null && progressQuest.step > _completeSteps[questId])
				{
					_completeSteps[questId] = progressQuest.step;
					QuestStepElement curStep = elements.Find(x => x != null && x._step == progressQuest.step);
					
					if(curStep != null)
					{
						if(_uiAchievementCompleteBox == null)
						{
							_uiAchievementCompleteBox = UnityEngine.Object.FindObjectOfType<UIAchievementCompleteBox>();
						}
						
						if(_uiAchievementCompleteBox != null)
						{
							_uiAchievementCompleteBox.Show(Localization.Get(curStep._titleId), Localization.Get(curStep._descriptionId));
						}	
					}
				}
				
				// Assumes the last element holds the highest step. The loop announces each later
				// step whose value is already reached and stops at the first one not reached. With
				// step 1 complete, a value of 120 and steps 2, 3 and 4 at 50, 100 and 200, it
				// announces steps 2 and 3.
				if(elements != null && nextStep < elements[elements.Count - 1]._step)
				{
					for(int i = 0; i < elements.Count; ++i)
					{
						QuestStepElement stepElement = elements[i];
						
						if(stepElement._step <= _completeSteps[questId])
							continue;
						
						// NOTE 현재 퀘스트값이 해당 스텝의 퀘스트값보다 작은 경우 업적 달성 메시지 처리
						if(stepElement._value > progressQuest.value) 
							break;
						
						_completeSteps[questId] = stepElement._step;

						if(_uiAchievementCompleteBox == null)
						{
							_uiAchievementCompleteBox = UnityEngine.Object.FindObjectOfType<UIAchievementCompleteBox>();
						}
						
						if(_uiAchievementCompleteBox != null)
						{
							_uiAchievementCompleteBox.Show(Localization.Get(stepElement._titleId), Localization.Get(stepElement._descriptionId));
						}	
					}
				}

				LobbyScene lobbyScene = FindObjectOfType(typeof(LobbyScene)) as LobbyScene;
				if(lobbyScene != null && lobbyScene.questCountViewer != null)
				{
					lobbyScene.questCountViewer.UpdateCountUI(true, string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Skips elements with no type and elements already listed with the same id and step, so
	/// loading the table again adds no duplicates.
	/// </summary>
	public void CheckQuestType(QuestStepElement element)
	{
		if(element == null)
			return;
			
		if(string.IsNullOrEmpty(element._type))
			return;
		
		List<QuestStepElement> elements = null;
		if(_QuestTypes.ContainsKey(element._type) == false)
		{
			elements = new List<QuestStepElement>();
			elements.Add(element);
			
			_QuestTypes.Add(element._type, elements);
		}
		else
		{
			elements = _QuestTypes[element._type];
			
			int finded = elements.FindIndex(x => x != null && x._id == element.id && x._step == element._step);
			if(finded >= 0)
			{
				return;
			}
			
			elements.Add(element);
		}
	}
	
	public void ResetQuestValue()
	{
		if(_sendDataUpdateQuestQueue.Count <= 0)
			return ;
		
		int id = 0;
		ProgressQuest item = null;
		bool isExist = false;
		while (In.SendDataUpdateQuestQueue.Count > 0)
		{
			id = _sendDataUpdateQuestQueue.Dequeue();
			isExist = _recordList.TryGetValue(id, out item);
			
			if(isExist == false)
				continue;
			
			// Only the pending increment is cleared; value stays as it was.
			item.added = 0;
		}
	}
	
	void updateQuestValue(int _id, int addValue = 1)
	{
		ProgressQuest item = null;
		if (_recordList.TryGetValue(_id, out item))
		{	
			// A quest at its maximum value gets no increment and is not queued.
			if (item.value >= item.questMaxValue) 
				return;
				
			item.added = item.added + addValue;
		}
		else
		{	
			item = new ProgressQuest();
			item.id = _id;
			item.value = 0;
			item.step = 1;
			
			QuestStepElement questStepElement = QuestContainer.Instance.GetQuestStepElement(item.id, item.step);
			if (questStepElement != null)
			{
				item.stepMaxValue = questStepElement._value;
			}
			
			item.questMaxValue = QuestContainer.Instance.GetQuestMaxValueInSteps(item.id);
			item.added = addValue;
			_recordList.Add(_id, item);
		}
		
		// One queue entry per quest, however many increments build up.
		if (!_sendDataUpdateQuestQueue.Contains(item.id))
			_sendDataUpdateQuestQueue.Enqueue(item.id);
	}
	
	/// <summary>
	/// Outside the in-game scene, events always count unless checkStageLevelInfoOnly is set.
	/// Otherwise they are dropped only when the stage stored by setStageLevelInfo is free play.
	/// </summary>
	bool isAvailableState(bool checkStageLevelInfoOnly = false)
	{
		// CHECK : 인게임 예외처리
		if(SceneManager.getSceneName() != SceneNames.InGame && checkStageLevelInfoOnly == false)
			return true;
		
		// CHECK : 프리플레이 처리
		if(curStage != null && curStage._type == StageType.freePlay )
			return false;
		
		return true;
	}
	#endregion

	#endregion
	#region UI
	private UIAchievementCompleteBox _uiAchievementCompleteBox;
	#endregion
}
