/*
 * Each start button stands for one difficulty, and clicking it passes that difficulty to the
 * UILobbyGameReady found in Awake. UpdateUI shows one of two info groups. Normal stages get lock
 * state, best score and multiplier text. Special dungeons get reward icons and AP cost. Reward
 * icons are built lazily: three icons are created on first use and filled from the stage's
 * random-box items sorted by RandomBoxItemInfoComparer. They are rebuilt only when the stage level
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// 게임준비 시작버튼
/// </summary>
public class UILobbyGameStartButton : MonoBehaviour {

	public GameObject itemIconPrefab;
	public GameObject itemIconParent;
	public GameObject normalStageInfoGroup;	// 일반 스테이지 정보 영역
	public GameObject specialStageInfoGroup;	// 특수 스테이지 정보 영역
	public GameObject stageLock;				// 잠금 용도 오브젝트
	public UILabel stageLockNoticeLabel;		// 잠금 안내 라벨
	public UILabel stageBestScoreValueLabel;	// 스테이지 베스터 점수 값 라벨
	public UILabel stageMultiplierNoticeLabel;	// 스테이지 배수 안내 라벨

	public UILabel needApLabel;					// 특수던전 필요 AP 라벨

	/// <summary>
	/// Its int value indexes maxScores, MULTIPLIER_STAGE_NORMAL and COUNT_AP_STAGE_SPECIAL.
	/// </summary>
	public StageDifficulty	stageDiff;

	private UILobbyGameReady _uiLobbyGameReady;
	private RandomBoxItemInfoComparer _randomBoxItemInfoComparer;

	private List<UIEquipmentIcon> _itemsIcons;
	private List<RandomBoxItemInfoElement> _randomBoxItems;
	private bool _isSpecialStage = false;
	/// <summary>
	/// Starting at -1 makes the first special update always build the icons.
	/// </summary>
	private int _itemIconStageLevel = -1;
	void Awake()
	{
		_uiLobbyGameReady = FindObjectOfType<UILobbyGameReady>();
	}

	void OnClick()
	{
		// Without a ready screen, clicks do nothing.
		if ( null == _uiLobbyGameReady )
			return;
		_uiLobbyGameReady.startGameProc( stageDiff );
	}

	public void UpdateUI(StageType stageType, int stageLevel)
	{
		switch ( stageType )
		{
		case StageType.special:
			_isSpecialStage = true;
			break;
		default:
			_isSpecialStage = false;
			break;
		}

		
		NGUITools.SetActive( normalStageInfoGroup, !_isSpecialStage );
		NGUITools.SetActive( specialStageInfoGroup, _isSpecialStage );
		
		if ( !_isSpecialStage )
		{
			// 잠금 확인
			bool isLocked = false;
			// Locked when this difficulty is above the highest unlocked normal difficulty; for
			// example, a maximum of 1 locks difficulty 2.
			if ( PlayerBaseInformationManager.Instance.maxNormalStageDifficulty < (int)stageDiff )
				isLocked = true;

			if ( null != stageLock )
			{
				NGUITools.SetActive( stageLock, isLocked );
				if ( null != stageLockNoticeLabel && isLocked )
				{
					// The notice names the previous difficulty, so difficulty 2 asks for
					// difficulty 1 to be cleared.
					stageLockNoticeLabel.text = string.Format( Localization.Get(LocalizationTag.UI_MESSAGE_LOCKED_START), CartonUnityHelper.StageDifficultyString( (StageDifficulty)((int)stageDiff-1) ) );
				}
			}


			//Best Score 표시
			if ( null != stageBestScoreValueLabel )
			{
				int bestScore = 0;
				// Shows 0 when the manager, the score array or an entry for this difficulty is
				// missing.
				if (PlayerBaseInformationManager.Instance != null 
					&& PlayerBaseInformationManager.Instance.maxScores != null
					&& PlayerBaseInformationManager.Instance.maxScores.Length > (int)stageDiff)
				bestScore = PlayerBaseInformationManager.Instance.maxScores[ (int)stageDiff ]; 
				stageBestScoreValueLabel.text = CartonUnityHelper.SeperatedPointString( bestScore );
			}

			//배수 정보 표시
			if ( null != stageMultiplierNoticeLabel )
			{
				string multiplierStr = string.Empty;
				// Text appears only for multipliers above 1; a multiplier of 1, or no table entry,
				// leaves the label blank.
				if ( Constants.MULTIPLIER_STAGE_NORMAL.Length > (int)stageDiff && Constants.MULTIPLIER_STAGE_NORMAL[ (int)stageDiff ] > 1 )
					multiplierStr = string.Format( Localization.Get( LocalizationTag.UI_MESSAGE_STAGE_MULTIPLIER ), Constants.MULTIPLIER_STAGE_NORMAL[ (int)stageDiff ] );
				stageMultiplierNoticeLabel.text = multiplierStr;
			}
		}
		else
		{ 
			// 특수 던전
			// 던전의 스테이지 레벨에 따른 보상이 바뀌기 때문에 갱신
			if ( _itemIconStageLevel != stageLevel )
			{
				_itemIconStageLevel = stageLevel;
				updateItemIcons( stageLevel );
			}

			// 요구 AP량 갱신
			if ( null != needApLabel )
				needApLabel.text = Constants.COUNT_AP_STAGE_SPECIAL[ (int)stageDiff ].ToString();
		}
	}


	/// <summary>
	/// 아이템 아이콘 초기화
	/// </summary>
	private void initItemIcons()
	{
		_itemsIcons = new List<UIEquipmentIcon>();

		if ( null != itemIconParent && null != itemIconPrefab )
		{
			// Three icons are placed 68 units apart at 0.65 scale, at x = 0, 68 and 136.
			for ( int i = 0; i < 3; i++ )
			{
				GameObject newItemIcon = NGUITools.AddChild( itemIconParent, itemIconPrefab );
				if ( null != newItemIcon )
				{
					newItemIcon.transform.localPosition = new Vector3( 68.0f * i, 0.0f, 0.0f );
					newItemIcon.transform.localScale = new Vector3( 0.65f, 0.65f, 0.65f );
				}
				_itemsIcons.Add( newItemIcon.GetComponent<UIEquipmentIcon>() );
			}
		}
	}


	private void updateItemIcons( int stageLevel )
	{
		// Icons are created on first use; if the prefab or parent is unassigned, the list stays
		// empty and later loops do nothing.
		if ( null == _itemsIcons )
			initItemIcons();

		// 아이템 리셋
		foreach( UIEquipmentIcon eachIcon in _itemsIcons )
		{
			if ( null == eachIcon )
				continue;
			// Every icon is blanked first, so an icon stays empty when the reward or random-box
			// lookup below fails.
			eachIcon.UpdateIcon( null, string.Empty, 0, string.Empty, string.Empty );
		}


		// _itemIconStageLevel was just set equal to stageLevel by UpdateUI.
		StageRewardElement rewards = StageRewardXml.GetStageReward( StageType.special, stageDiff, _itemIconStageLevel );
		if ( null == rewards )
			return;

		RandomBoxItemElement randomBoxItemElement = RandomBoxItemXml.GetRandomBoxItem( rewards.reward_item );
		if ( null == randomBoxItemElement )
			return;

		// Sorting a new list leaves the order of randomBoxItemElement.items untouched.
		_randomBoxItems = new List<RandomBoxItemInfoElement>( randomBoxItemElement.items );

		if ( null == _randomBoxItemInfoComparer )
			_randomBoxItemInfoComparer = new RandomBoxItemInfoComparer();

		// The comparer's specificItemIndexList is passed in before sorting, so whatever it holds
		// after this call sets the first sort key.
		CartonUnityHelper.BossRaidStageSpecificItemIdx( stageLevel, _randomBoxItems, _randomBoxItemInfoComparer.specificItemIndexList );
		_randomBoxItems.Sort( _randomBoxItemInfoComparer );

		// With fewer items than icons, the extra icons are blanked; with more, only the first
		// three sorted items are shown.
		for ( int pos=0; pos < _itemsIcons.Count; pos++ )
		{
			if ( null == _itemsIcons[ pos ] )
				continue;
			if ( pos >= _randomBoxItems.Count )
			{
				_itemsIcons[ pos ].UpdateIcon( null, string.Empty, 0, string.Empty, string.Empty );
				continue;
			}

			RandomBoxItemInfoElement currItem = _randomBoxItems[ pos ];

			// 보상
			InventoryGameItem inventoryItem = new InventoryGameItem( 
			                                  UIInventory.Instance.GetBaseItem( currItem.item_index ),
			                                  currItem.type, 0, currItem.item_index, currItem.grade, currItem.count ); 


			UIAtlas iconAtlas = null;	string spriteName = string.Empty;	int grade = 0;
			string leftText = string.Empty;	string rightText = string.Empty;
			// The helper fills these ref values from the item, and they are then passed straight
			// to the icon.
			CartonUnityHelper.CheckUIEquipmentIconInformation( inventoryItem, ref iconAtlas, ref spriteName, ref grade, 
			                                                  ref leftText, ref rightText, false );
			_itemsIcons[ pos ].UpdateIcon( iconAtlas, spriteName, grade, leftText, rightText);
		}
	}
}


/// <summary>
/// Sorts non-null entries first, then by position in specificItemIndexList with later positions
/// first, then by type ascending, then by grade, item index and count, each descending.
/// </summary>
public class RandomBoxItemInfoComparer: IComparer<RandomBoxItemInfoElement>
{
	public List<int> specificItemIndexList = new List<int>();

	public int Compare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		return nullCompare( a, b );
	}

	// NULL 체크
	private int nullCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		if ( null == a && null == b )
			return 0;
		if ( null != a && null == b )
			return -1;
		if ( null == a && null != b )
			return 1;
		return specificIndexCompare( a, b );
	}

	//특정 index 체크
	private int specificIndexCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		// FindIndex gives -1 for absent items, so listed items come before unlisted ones. With the
		// list [7, 9], item 9 (1) sorts before item 7 (0), which sorts before item 3 (-1).
		int aIdx = specificItemIndexList.FindIndex( x => x == a.item_index );
		int bIdx = specificItemIndexList.FindIndex( x => x == b.item_index );
		if ( aIdx > bIdx )
			return -1;
		if ( aIdx < bIdx )
			return 1;
		return typeCompare( a, b );
	}

	// type 체크
	private int typeCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		// Type is the only key that sorts ascending.
		if ( a.type < b.type )
			return -1;
		if ( a.type > b.type )
			return 1;
		return gradeCompare( a, b );
	}

	// grade 체크
	private int gradeCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		if ( a.grade > b.grade )
			return -1;
		if ( a.grade < b.grade )
			return 1;
		return indexCompare( a, b );
	}

	// index 체크
	private int indexCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		if ( a.item_index > b.item_index )
			return -1;
		if ( a.item_index < b.item_index )
			return 1;
		return amountCompare( a, b );
	}

	// amount 체크
	private int amountCompare( RandomBoxItemInfoElement a, RandomBoxItemInfoElement b )
	{
		if ( a.count > b.count )
			return -1;
		if ( a.count < b.count )
			return 1;
		return 0;
	}
}
