/*
 * Fills one row of the achievement list from the manager's quest state at a given index, and pays
 * out the row's reward when its button is pressed. UpdateInformation looks up the quest's step
 * table and the player's recorded progress and picks the step to display. It then sets the title,
 * the progress text, the background colour, and which of the reward, receive and done groups are
 * active. OnReceiveButtonClick grants gold or cash for the current step, then asks the recorder to
 * advance the quest. Enabling or relocalizing the row redraws it with its last index.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UIAchievementListItem : MonoBehaviour {
		
	/// <summary>
	/// Stays -1 until the list manager assigns a row index through UpdateInformation.
	/// </summary>
	public int index = -1;
	
	public GameObject equipmentIconPrefab;
	public GameObject equipmentIconParent;
	
	public UILabel nameLabel;
	public UILabel conditionLabel;
	public UILabel rewardItemCountLabel;
	
	public GameObject rewardItemGroup;
	public GameObject ReceiveButtonGroup;
	public GameObject rewardCompleteGroup;
	
	public UISprite backgroundSprite;
	public Color normalBackgroundColor;
	public Color disableBackgroundColor;
	
	public UIAchievementListManager manager;
	
	private UIEquipmentIcon _uiEquipmentIcon;
	private UIQuestState _uiQuestState = null;
	
	/// <summary>
	/// Creates the reward icon once. Without both the prefab and the parent the icon stays null,
	/// and the icon update below is skipped.
	/// </summary>
	void Awake() {
		if(equipmentIconParent == null || equipmentIconPrefab == null) {
			return;
		}
		
		GameObject child = NGUITools.AddChild(equipmentIconParent, equipmentIconPrefab);
		_uiEquipmentIcon = child.GetComponent<UIEquipmentIcon>();

	}
	
	public void UpdateInformation(int newIndex) {
		index = newIndex;
		if(manager != null) {
			// The row reads its state from the manager's sorted items list, so newIndex must lie
			// within that list.
			_uiQuestState = manager.items[newIndex];
		}
		else {
			_uiQuestState = null;
		}
		
		if(_uiQuestState == null) {
			return;
		}
		
		bool ret = false;
		
		// 데이터
		System.Collections.Generic.List<QuestStepElement> list;
		ret = QuestContainer.Instance._StepTable.TryGetValue(_uiQuestState.questId, out list);
		
		if(ret == false) {
			return;
		}
		
		
		QuestStepElement element = null;
		
		
		
		
		
		ProgressQuest pq;
		ret = Recorder.In.ProgressQuestList.TryGetValue(_uiQuestState.questId, out pq);
		
		// With no recorded progress, the table's first step is shown. With progress, the step
		// matching the recorded step is used, and if none matches, the last step in the table is
		// shown.
		if(ret == false) {
			element = list.Count > 0 ? list[0] : null;
		}
		else {
			_uiQuestState.step = pq.step;
			
			// 정상적인 step의 데이터
			element = list.Find(x => x != null && x._step == _uiQuestState.step);
			if(element == null) {
				element = list[list.Count - 1];
			}
		}
		
		
		// 데이터 저장.
		int conditionValue = 0;
		int rewardItemIndex = 0;
		int rewardCount = 0;
		
		if(element != null) {
			conditionValue = element._value;
			rewardItemIndex = element._rewardIndex;
			rewardCount = element._rewardCount;
		}
		
		// name - title
		if(nameLabel != null) {
			StringBuilder sb = new StringBuilder();
			sb.Append(Localization.Get(element._titleId));			
			nameLabel.text = sb.ToString();
		}
		
		// 달성조건 - description
		if(conditionLabel != null) {
			// The text reads as the description followed by (current/target), e.g. a value of 3
			// against a target of 10 gives "(3/10)". With no progress record, the current value
			// stays 0.
			int curValue = 0;
			if(pq != null) {
				curValue = pq.value;
			}
			conditionLabel.text = string.Format("{0}({1}/{2})", 
				Localization.Get(element._descriptionId), 
				curValue, 
				conditionValue);
		}
		
		if(backgroundSprite != null) {
			// Claimed achievements use the disable colour; every other state uses the normal one.
			if(_uiQuestState.state == UIQuestState.State.rewardcomplete) {
				backgroundSprite.color = disableBackgroundColor;				
			}
			else {
				backgroundSprite.color = normalBackgroundColor;	
			}
		}
		
		
		
		
		bool update_reward_item = false;
		
		// Every state shows the reward item group. Only the receive button (rewardReady) and the
		// done marker (rewardcomplete) differ.
		switch(_uiQuestState.state) {
		case UIQuestState.State.rewardcomplete:
			update_reward_item = true;
			
			NGUITools.SetActive(rewardItemGroup, update_reward_item);
			NGUITools.SetActive(ReceiveButtonGroup, false);
			NGUITools.SetActive(rewardCompleteGroup, true);
			break;
		case UIQuestState.State.rewardReady:
			update_reward_item = true;
			
			NGUITools.SetActive(rewardItemGroup, update_reward_item);
			NGUITools.SetActive(ReceiveButtonGroup, true);
			NGUITools.SetActive(rewardCompleteGroup, false);			
			break;
		default:
			update_reward_item = true;
			
			NGUITools.SetActive(rewardItemGroup, update_reward_item);
			NGUITools.SetActive(ReceiveButtonGroup, false);
			NGUITools.SetActive(rewardCompleteGroup, false);			
			break;			
		}
		
		if(rewardItemGroup != null && update_reward_item) {		
			if(_uiEquipmentIcon != null) {
				UIAtlas atlas = null;
				string iconName = string.Empty;
				int rank = 0;
				string leftText = string.Empty;
				string rightText = string.Empty;
				
				// The reward is wrapped in a temporary etc-type item so the shared helper can
				// resolve its atlas, icon and rank. The right-hand text it returns is not
				// displayed.
				CartonUnityHelper.CheckUIEquipmentIconInformation(
					new InventoryGameItem(null, 
					ItemType.etc, 
					0, 
					rewardItemIndex, 
					0, 
					rewardCount), 
					ref atlas, 
					ref iconName, 
					ref rank, 
					ref leftText, 
					ref rightText
					, false
				);
				
				_uiEquipmentIcon.UpdateIcon(atlas, iconName, rank, leftText, string.Empty);
			}
		
			if(rewardItemCountLabel != null) {
				rewardItemCountLabel.text = CartonUnityHelper.SeperatedPointString(rewardCount);
			}
		}
	}
	
	public void OnReceiveButtonClick() {
		if(_uiQuestState == null) {
			return;
		}
		
		ProgressQuest progressQuest = null;
		if(Recorder.In.ProgressQuestList.TryGetValue(_uiQuestState.questId, out progressQuest) == false) {
			return;
		}

		// 현재 진행 중인 데이터.
		QuestStepElement currentQuestStepElement = QuestContainer.Instance.GetQuestStepElement(progressQuest.id, progressQuest.step);
		
		if(currentQuestStepElement == null) {
			return;
		}
		
		
		// Each entry is {reward type, 0, reward index, 0, count}. The same array is added to the
		// player's resources and then shown in the receive box.
		ArrayList addPlayerResourceList = new ArrayList();
		
		UIReceiveItemBox receiveItemBox;
		
		// Only etc rewards whose index is cash or gold add anything here. Other types and indexes
		// add nothing, and the step advance below still runs.
		switch((ItemType)currentQuestStepElement._rewardType) {
		case ItemType.etc:
			switch((PresentType)currentQuestStepElement._rewardIndex) {
			case PresentType.cash:
			case PresentType.gold:
				addPlayerResourceList.Add(new int[] {
						currentQuestStepElement._rewardType,
						0,
						currentQuestStepElement._rewardIndex,
						0,
						currentQuestStepElement._rewardCount
				});
				
				PlayerBaseInformationManager.Instance.InsertRemoveItemList(addPlayerResourceList.ToArray(), true);
				
				// Gold and cash are copied from the base information into the player status and
				// saved after the insert, so the status reflects the new totals.
				PlayerStatusManager.Instance.setValue(
					PlayerStatusManager.PlayerStatus.gold, 
					PlayerBaseInformationManager.Instance.gold);
				
				PlayerStatusManager.Instance.setValue(
					PlayerStatusManager.PlayerStatus.cash, 
					PlayerBaseInformationManager.Instance.cash);			
				PlayerStatusManager.Instance.SaveData();
				
				receiveItemBox = GameObject.FindObjectOfType(typeof(UIReceiveItemBox)) as UIReceiveItemBox;
				if(receiveItemBox != null) {
					receiveItemBox.Show(addPlayerResourceList.ToArray());
				}
				break;
			}
			break;
		
		default:
			// 나머지는 아직 모름.
			break;
		}

		// Reached whenever a progress record and a current step element exist, whichever reward
		// branch ran.
		Recorder.In.NextStepQuest(progressQuest.id);
		
		
	}
	
	/// <summary>
	/// Redraws with the stored index each time the row becomes active.
	/// </summary>
	private void OnEnable() {
		OnLocalize();
	}
	
	private void OnLocalize() {
		UpdateInformation(index);
	}


}
