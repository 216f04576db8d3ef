/*
 * Drives the lobby from stage-type choice to stage launch. The type buttons set _stageType and
 * open the ready panel, which first pushes the type and level to each start button. A start button
 * then calls startGameProc with its difficulty. That method checks AP and free inventory slots and
 * shows a message box when either is short. Otherwise, sendDataStartGame reports lobby-item use,
 * builds the stage info, deducts AP, saves player status and loads the next scene.
 */
using System;
using UnityEngine;

public class UILobbyGameReady : MonoBehaviour {
	public UIButton stageTypeScenarioModeButton;		// 스테이지타입 - 시나리오 모드
	public UIButton stageTypeSpecialDungeonButton;		// 스테이지타입 - 특수 던전

	public UILobbyGameStartButton[] uiLobbyGameStartButtons;

	// Ready Panel
	public UILabel				readyGameTitleLabel;			// 게임준비 타이틀 라벨

	public UIPanelOpen			panelOpenGameReady;			// 게임준비 오픈 패널
	public UIPanelOpen			panelOpenGameReadyStageType;	// 스테이지타입 선택 오픈 패널
	public UIPanelOpen			panelOpenGameSpecialDungeon;	// 특수던전 게임준비 오픈 패널
	public UIPanelOpen 			panelOpenAddAp;				// AP충전 오픈 패널


	/// <summary>
	/// Stage level, difficulty and title are set through the setters or click handlers and read
	/// later by sendDataStartGame and the label updates.
	/// </summary>
	private int _stageLevel;
	private StageType _stageType = StageType.none;
	private StageDifficulty _stageDiff = StageDifficulty.none;
	private string _gameReadyTitle = string.Empty;

	void Awake()
	{
		// Handlers are bound by method name, so renaming StageTypeScenarioModeButtonClick or
		// StageTypeSpecialDungeonButtonClick silently unbinds them.
		if ( null != stageTypeScenarioModeButton )
			stageTypeScenarioModeButton.onClick.Add( new EventDelegate(this, "StageTypeScenarioModeButtonClick" ) );
		if ( null != stageTypeSpecialDungeonButton )
			stageTypeSpecialDungeonButton.onClick.Add( new EventDelegate(this, "StageTypeSpecialDungeonButtonClick" ) );
	}

	public void SetStageDiff( StageDifficulty diff )
	{
		_stageDiff = diff;	
	}

	public void SetStageLevel( int level )
	{
		_stageLevel = level;	
	}

	public void SetGameReadyTitle( string title )
	{
		_gameReadyTitle = title;	
	}

	//-----------------------------------------------------------------------------
	//	스테이지타입 선택 패널
	//-----------------------------------------------------------------------------
	public void StageTypeScenarioModeButtonClick()
	{
		_stageType = StageType.normal;
		// Scenario mode always starts at level 0; the special path keeps whatever level
		// SetStageLevel stored.
		_stageLevel = 0;
		openGameReadyPanel( panelOpenGameReadyStageType ); // 시나리오모드 준비패널
	}

	public void StageTypeSpecialDungeonButtonClick()
	{
		_stageType = StageType.special;
		// The special path opens the dungeon list first; the ready panel opens only later, through
		// SpecialDungeonButtonClick.
		if ( null != panelOpenGameSpecialDungeon )
			panelOpenGameSpecialDungeon.OnClick();	// 특수던전 목록 패널
	}

	//-----------------------------------------------------------------------------
	//	특수던전 목록 패널
	//-----------------------------------------------------------------------------
	public void SpecialDungeonButtonClick()
	{
		openGameReadyPanel( panelOpenGameSpecialDungeon ); // 특수던전 준비패널
	}


	public void startGameProc( StageDifficulty diff ) 
	{
		_stageDiff = diff;

		// A normal stage costs 1 AP; a special stage looks up its cost by the difficulty's int
		// value, so difficulty 2 reads COUNT_AP_STAGE_SPECIAL[2].
		int _needAp = 1;
		if ( _stageType == StageType.special )
			_needAp = Constants.COUNT_AP_STAGE_SPECIAL[ (int)_stageDiff ];
		if ( PlayerBaseInformationManager.Instance.AP < _needAp ) // 에너지 충전 팝업
		{
			string msg = Localization.Get( LocalizationTag.SERVER_MESSAGE_20018 );	// "Out of AP."
			// The callback only opens the AP charge panel; the start is abandoned, and the player
			// must press start again.
			UIMessageBox.showOkCanel( msg, Localization.Get(LocalizationTag.UI_MENU_SHOP), Localization.Get(LocalizationTag.UI_MENU_CANCEL), delegate(){
				if (panelOpenAddAp != null)
					panelOpenAddAp.OnClick();
				return;
			});	
			return;
		}


		// 인벤토리 빈 공간이 부족할때 체크;
		int _emptySlot = 5; // 랜덤으로 들어오는 갯수
		// A normal stage needs 5 free slots and a special stage needs 1; the check is skipped when
		// UIInventory.Instance is null.
		if ( _stageType == StageType.special )
			_emptySlot = 1; // 특수던전은 기본 + 1개
		if ( null != UIInventory.Instance && !UIInventory.Instance.HasEmptyInventorySlot( _emptySlot ) )
		{
			string _msg = string.Format( Localization.Get( LocalizationTag.UI_MESSAGE_LACKOFINVENTORY_STARTGAME ), _emptySlot ); 
			// sendDataStartGame is the message box callback, so the game can still start without
			// the space; the AP check is not repeated on that path.
			UIMessageBox.showOkCanel( _msg, Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL), sendDataStartGame);
			return;
		}

		sendDataStartGame();
	}


	private void sendDataStartGame()
	{
		// PlayerBaseInformationManager.Instance.gold 가 음수 또는 과도하게 증가하는 문제 해결
		PlayerBaseInformationManager.Instance.gold += PlayerStatusManager.Instance.usedGoldToBuyLobbyItem;

		//소비한 로비 아이템 변경 내역 전송
		var itemChnageList = new System.Collections.Generic.List<object>();
		// The first entry reports the total gold spent on lobby items as a single gold record.
		itemChnageList.Add ( new int[] { (int)ItemType.etc, 0, (int)PresentType.gold, 0, PlayerStatusManager.Instance.usedGoldToBuyLobbyItem } ); //gold를 소비한 건 우선 따로 계산
		int itemValue = 0;
		// Only checked items with a positive stored count are reported, each with amount 1; items
		// bought with gold while their count was 0 are covered by the gold entry instead.
		for (int i = 0; i < PlayerStatusManager.Instance.purchasedLobbyItems.Length; i++) 
		{
			if (false == PlayerStatusManager.Instance.purchasedLobbyItems [i])
				continue;

			PlayerBaseInformationManager.Instance.lobbyItem.TryGetValue(i, out itemValue);
			if (itemValue > 0)
			{
				itemChnageList.Add ( new int[] { (int)ItemType.lobby_item, 0, i, 0, 1 } ); //loppyItem을 소비한 건 로컬 수치 계산에서 이미 임의로 조정됐으므로 서버로는 수치 변경 없이 소비 여부만 보냄
			}
		}

		PlayerBaseInformationManager.Instance.InsertRemoveItemList( itemChnageList.ToArray(), false);
		
		StageLevelInfo stageInfo = new StageLevelInfo();
		stageInfo._type = _stageType;
		stageInfo._difficulty = _stageDiff;
		stageInfo._level = _stageLevel;
		// Clears the previous stage's reward before the new stage loads.
		PlayerBaseInformationManager.Instance.ResetStageReward ();	//이전 결과패널이 늦게 초기화되는 걸 막기 위해 2014/11/24 추가

		SceneManager.LoadStageInfo(stageInfo);

		
		// The AP charge timer starts only when none is running (0), at the current UTC+9 Unix time
		// plus the charge interval.
		if ( PlayerBaseInformationManager.Instance.ApChargeTime == 0 )
		{
			DateTime dt = DateTime.UtcNow.AddHours( 9 );
			double nowTime = CartonUnityHelper.ConvertToUnixTimeStampKorea( dt );
			PlayerBaseInformationManager.Instance.ApChargeTime = nowTime + Constants.TIME_SECOND_AP_CHARGE;
		}
		// Same AP cost as in startGameProc; _stageDiff has not changed since that check.
		int _needAp = 1;
		if ( _stageType == StageType.special )
			_needAp = Constants.COUNT_AP_STAGE_SPECIAL[ (int)_stageDiff ];
		PlayerBaseInformationManager.Instance.AP -= _needAp;

		UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);

		// Gold, lobby items, AP and the last AP use time are written to player status before
		// SaveData persists them.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, PlayerBaseInformationManager.Instance.gold);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbyItems, PlayerBaseInformationManager.Instance.lobbyItem);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.ap, PlayerBaseInformationManager.Instance.AP);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.apLastUseTime, CartonUnityHelper.ConvertToUnixTimeStampKorea(DateTime.UtcNow.AddHours(9)));
		PlayerStatusManager.Instance.SaveData();		

		//스테이지 정보를 셋팅하고 난 뒤라야 Stage씬에서 턴 정보를 이용해 몬스터 목록(enemydata: 턴이 끝나는 조건분류?)을 셋팅해준다
		bool firstTutorial = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.firstTutorialScene);
		// The first start goes to the tutorial instead, with LoadPage recorded as the scene after
		// it and the flag cleared so this happens once.
		if(firstTutorial)
		{
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.LoadPage);
			PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.firstTutorialScene, false);
			SceneManager.LoadScene (SceneNames.Tutorial);
		}
		else
		SceneManager.LoadScene(SceneNames.LoadPage);
	}


	/// <summary>
	/// 게임준비패널 열기
	/// </summary>
	private void openGameReadyPanel( UIPanelOpen backTo )
	{
		// Without the ready panel, neither the labels nor the back target are updated.
		if ( null == panelOpenGameReady )
			return;

		// Labels are refreshed before the panel opens, so it shows the current type and level.
		updateStageLabels();
		updateReadyGameTitleLabel();

		// backTo is the panel the ready panel returns to: the stage-type panel for scenario mode
		// or the dungeon list for special.
		panelOpenGameReady.backTo = backTo;
		panelOpenGameReady.OnClick();
	}

	private void updateReadyGameTitleLabel()
	{
		if ( null != readyGameTitleLabel )
		{
			// Special stages show the title given to SetGameReadyTitle; every other type shows the
			// localized stage label.
			switch( _stageType )
			{
			case StageType.special:
				readyGameTitleLabel.text = _gameReadyTitle;
				break;
			default:
				readyGameTitleLabel.text = Localization.Get(LocalizationTag.UI_MENU_STAGE);
				break;
			}
		}
	}

	private void updateStageLabels()
	{
		if ( null != uiLobbyGameStartButtons )
		{
			// Unassigned slots in the array are skipped.
			foreach( UILobbyGameStartButton uiLobbyGameStartButton in uiLobbyGameStartButtons )
			{
				if ( null == uiLobbyGameStartButton )
					continue;
				uiLobbyGameStartButton.UpdateUI( _stageType, _stageLevel );
			}	
		}	
	}
}
