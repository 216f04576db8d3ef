/*
 * Builds and keeps the sorted list of achievement quest states that a recycling scroll view
 * displays. Start subscribes to the recorder's quest update event, discards queued updates,
 * creates one state per quest id in the step table, and calls Refresh to set up the viewer and
 * sort. While enabled, updates arrive through UpdateUI. While disabled they wait in the recorder's
 * queue, which OnEnable drains before sorting once. Rows read their data by index from items, so
 * every sort is followed by a forced redraw of all rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders first by State value and then by quest id, both ascending, so claimable rewards come
/// first and claimed ones last.
/// </summary>
public class UIQuestStateComparer : IComparer<UIQuestState> {
	public int Compare(UIQuestState a, UIQuestState b) {
		if(a.state > b.state) {
            return 1;
		}
        else if(a.state < b.state) {
			return -1;
		}
		
		return QuestIdCompare(a, b);
	}
	
	public int QuestIdCompare(UIQuestState a, UIQuestState b) {
        if(a.questId > b.questId) {
            return 1;
		}
        else if(a.questId < b.questId) {
			return -1;
		}
		
		return 0;
	}
}

public class UIQuestState {
	/// <summary>
	/// The numeric order of these values is the on-screen sort order used by UIQuestStateComparer.
	/// </summary>
	public enum State {
		rewardReady = 0,
		progress,
		ready,
		rewardcomplete,
		
		COUNT,
	}
	
	public int questId = -1;
    public int step = -1;
	public State state = State.ready;
}

public class UIAchievementListManager : MonoBehaviour {
	
	public enum SortType {
		doing = 0,
		receiveRewardDone,
		all,
		COUNT
	}
	
	private UIScrollViewRecycleViewer uiScrollViewRecycleViewer = null;
	public List<UIQuestState> items = new List<UIQuestState>();
	
	private bool initializeFlag = false;
	
	private UIQuestStateComparer _uiQuestStateComparer = new UIQuestStateComparer();
	
	/// <summary>
	/// Returns ready when there is no progress record or no step table. It returns rewardcomplete
	/// when the recorded step is absent from the table. Otherwise it compares the recorded value
	/// with the step target, e.g. value 10 against target 10 gives rewardReady and 9 gives
	/// progress.
	/// </summary>
	public static UIQuestState.State CheckUIQuestState(int questId) {
		bool ret = false;
		

		// 기록에 있는지 확인.
		ProgressQuest progressQuest = null;
		ret = Recorder.In.ProgressQuestList.TryGetValue(questId, out progressQuest);
		
		if(!ret || progressQuest == null) {
			return UIQuestState.State.ready;
		}
		
		
		// 데이터
		System.Collections.Generic.List<QuestStepElement> list;
		ret = QuestContainer.Instance._StepTable.TryGetValue(questId, out list);
		
		if(!ret || list == null) {
			return UIQuestState.State.ready;
		}
		
		
		// 가져온 ~값으로 데이터 검색.
		QuestStepElement stepElement = list.Find(x => x._step == progressQuest.step);
		
		if(stepElement == null) {
			return UIQuestState.State.rewardcomplete;
		}
		
		
		if(progressQuest.value >= stepElement._value) {
			return UIQuestState.State.rewardReady;
		}
		else {
			return UIQuestState.State.progress;
		}	
	}
	
    // Use this for initialization
    void Start() {
		// OnEnable runs before Start and returns while initializeFlag is false, so on the first
		// enable this is the only subscription. Later enables subscribe there, and OnDisable
		// removes the handler.
		Recorder.In.UpdateQuestUIAction += UpdateUI;
		if(Recorder.In.RecvDataUpdateQuestQueue.Count > 0) {
			// Queued updates are dropped because every state below is computed fresh from the
			// recorder.
			Recorder.In.RecvDataUpdateQuestQueue.Clear();
		}
		
		// Quest ids already present in items are skipped, so no id gets two states.
		foreach(int questId in QuestContainer.Instance._StepTable.Keys) {
			if(items.FindIndex(x => x.questId == questId) >= 0) {
				continue;
			}
			
			ProgressQuest progressQuest;
			Recorder.In.ProgressQuestList.TryGetValue(questId, out progressQuest);
			
			UIQuestState uiQuestState = new UIQuestState();
			if(progressQuest == null) {
				// 데이터에 step 값이 1부터 시작하는 것만 있어서.
				// 걍 1로 초기화.
				uiQuestState.step = 1;
			}
			else {
				uiQuestState.step = progressQuest.step;
			}
				
			uiQuestState.questId = questId;
			uiQuestState.state = CheckUIQuestState(questId);
			
			items.Add(uiQuestState);		
		}
		

		Refresh();
    }
	
	public void Refresh() {
		uiScrollViewRecycleViewer = gameObject.GetComponent<UIScrollViewRecycleViewer>();
		if(uiScrollViewRecycleViewer == null) {
			uiScrollViewRecycleViewer = gameObject.AddComponent<UIScrollViewRecycleViewer>();
		}
		
		// Sizes the viewer to items.Count with one column. Each visible row is filled through
		// onIndexChanged.
		uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);
		
		UIGrid uiGrid = gameObject.GetComponent<UIGrid>();
		if(uiGrid != null) {
			uiGrid.Reposition();
		}
		
		sortUIItem();
		
		initializeFlag = true;
	}
	
	private void onIndexChanged(RecycleItem item) {
		// Indexes past the end of items are ignored.
		if(items == null || item.index >= items.Count) {
			return;
		}
		
		UIAchievementListItem listItem = item.target.GetComponent<UIAchievementListItem>();
		if(listItem == null) {
			return;
		}
		
		if(listItem.manager == null) {
			listItem.manager = this;
		}
		
		listItem.UpdateInformation(item.index);		
	}
	
	/// <summary>
	/// Handles the recorder's quest updates while enabled. Unknown ids are ignored, and a known id
	/// re-sorts the whole list.
	/// </summary>
	public void UpdateUI(int questId) {
		UIQuestState uiQuestState = items.Find(x => x.questId == questId);
		
		if(uiQuestState != null) {
			uiQuestState.state = CheckUIQuestState(questId);
			sortUIItem();
		}		
	}
	
	/// <summary>
	/// Same state refresh as UpdateUI but without sorting, so OnEnable can apply many queued ids
	/// and sort only once.
	/// </summary>
	private void updateUIQuestState(int questId) {
		UIQuestState uiQuestState = items.Find(x => x.questId == questId);
		
		if(uiQuestState != null) {
			uiQuestState.state = CheckUIQuestState(questId);
		}		
	}	
	
	private void sortUIItem() {
		if(_uiQuestStateComparer != null) {
			items.Sort(_uiQuestStateComparer);
		}
		
		// Rows hold the state object they were last given, so after sorting every row is redrawn
		// to match the item now at its index.
		uiScrollViewRecycleViewer.ForceUpdateAllItem();
	}
	
	void OnEnable() {
		if (!initializeFlag) {
			
			return;
		}
		
		Recorder.In.UpdateQuestUIAction += UpdateUI;
		
		if(Recorder.In.RecvDataUpdateQuestQueue.Count == 0) {
			return;
		}
		
		while(Recorder.In.RecvDataUpdateQuestQueue.Count > 0) {
			int questId = Recorder.In.RecvDataUpdateQuestQueue.Dequeue();
			updateUIQuestState(questId);
		}

		
		sortUIItem();		
	}	
	
	void OnDisable() {
		Recorder.In.UpdateQuestUIAction -= UpdateUI;
	}
}
