using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class LobbyScene : MonoBehaviour
{
#region define
    public enum LoadState
    {
        lobby,
        reward,
        exitGame,
        option,
        exitFreePlay,
        COUNT
    }
#endregion

#region public member
    //화면 출력 패널 오브젝트
    public UIPanelOpen initPanelOpenLobby;
    public UIPanelOpen panelOpenManagement;
    public UIPanelOpen panelOpenWeaponLevelup;
    public UIPanelOpen panelOpenWeaponCompound;
    public UIPanelOpen panelOpenSelling;
    public UIPanelOpen panelOpenReward;
    public UIPanelOpen panelOpenAddGold;
    public UIPanelOpen panelOpenAddCash;
    public UIPanelOpen panelOpenShopEvent;
    public UIPanelOpen panelOpenOption;

    //카운터 오브젝트
    public UICountViewer postCountViewer;
    public UICountViewer questCountViewer;

    //보상화면
    public UIRewardItemListManager uiRewardItemListMgr;



    public GameObject gpgMenuGroup;
    public UISprite gpgIconSprite;
    public UISprite gpgAchievementIconSprite;
    public UISprite gpgLeaderBoardIconSprite;
    public UITextList noticeTextList;
    public UIButton signFacebookButton;
    public UILabel signFacebookStateLabel;
#endregion

#region private member
    private UIOption _uiOption = null;
    private UIShopRandomEquipResult _uiShopRandomEquipResult = null;
    private UIUserLevelUpBox _uiUserLevelUpBox = null;
    private UIAchievementCompleteBox _uiAchievementCompleteBox = null;
    private UIReceiveItemBox _uiReceiveItemBox = null;
    private UIAttendanceBoardListBox _uiAttendanceBoardListBox = null;
    private UISignFacebookBox _uiSignFacebookBox = null;
    private UIItemCatalogueViewer _uiItemCatalogueViewer = null;
    private UINewRankingNameInputBox _uiNewRankingNameInputBox = null;

    private bool _canOpenWeaponLevelup = false;
    private bool _canOpenWeaponCompound = false;
    private bool _showGpgMenuGroup = false;

    private bool _showAtLastPacketFlag = false;
    
    private ArtifactManager _artifactMgr;
#endregion

#region protected member
#endregion

#region property
#endregion

#region MonoBehavior Functions
    void Awake()
    {
        CartonUnityHelper.ResetMasterAudioCheck();

        _uiOption = FindObjectOfType<UIOption>();
        if(_uiOption != null)
        {
            _uiOption.Initialize();
        }

        _uiShopRandomEquipResult = FindObjectOfType<UIShopRandomEquipResult>();
        _uiUserLevelUpBox = FindObjectOfType<UIUserLevelUpBox>();
        _uiAchievementCompleteBox = FindObjectOfType<UIAchievementCompleteBox>();
        _uiReceiveItemBox = FindObjectOfType<UIReceiveItemBox>();
        _uiAttendanceBoardListBox = FindObjectOfType<UIAttendanceBoardListBox>();
        _uiSignFacebookBox = FindObjectOfType<UISignFacebookBox>();
        _uiItemCatalogueViewer = FindObjectOfType<UIItemCatalogueViewer>();
        _uiNewRankingNameInputBox = FindObjectOfType<UINewRankingNameInputBox>();
        _artifactMgr = FindObjectOfType<ArtifactManager>();

        NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);

        updateUIGpgIcon();
        
        StartCoroutine("LobbyAssetBundleLoad");

        BgmFileNames[] playList = null;
        playList = new BgmFileNames[]{
            BgmFileNames.bgm_lobby
        };
        CartonUnityHelper.MasterAudioCreatePlayList(BgmPlayListNames.lobbyBGM, playList);

        LoadState state = PlayerStatusManager.Instance.getValue<LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);
        if ( state != LoadState.option )
        {
            CartonUnityHelper.PlayBgm(BgmPlayListNames.lobbyBGM, 0, false);
        }

        if (signFacebookButton != null)
        {
            signFacebookButton.onClick.Add(new EventDelegate(this, "SignFacebookButtonClick"));
        }
    }

    IEnumerator LobbyAssetBundleLoad()
    {
        string[] bundleNames = new string[]{
            "Card",
            "CardUpdate"
        };

        foreach (string bundleName in bundleNames) {
            AssetBundleRef bundleRef = AssetBundleManager.getAssetBundleRef(bundleName);
            if (bundleRef != null) {
                yield return StartCoroutine(AssetBundleManager.CacheAssetBundle(bundleRef));
            }
        }

        foreach (string bundleName in bundleNames) {
            ManagedAssetManager.assetAllLoad(bundleName);
        }

        AssetBundleManager.ClearUsedAssetBundleDic();
    }

    void Start()
    {
        LoadState state = PlayerStatusManager.Instance.getValue<LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);
        
        bool saveData = true;

        switch( state ) {
            case LoadState.exitGame: 
                StartOpenLobbyByExitGame(); 
                break;
            case LoadState.reward:   
                saveData = false; 
                StartOpenReward(); 
                break;
            case LoadState.option:   
                StartOpenLobby( false, panelOpenOption );
                break;
            case LoadState.exitFreePlay:
                StartOpenLobby(false, null);
                break;
            default:
                StartOpenLobby(true, null);
                showLocalNotice();
                break;
        }
        
        if ( saveData ) {
            PlayerStatusManager.Instance.ResetSavedInGameData();
        }
    }

    void Update()
    {
#if UNITY_ANDROID
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (UILoading.IsShow())
            {
                return;
            }

            if (UIMessageBox.CheckAndHide())
            {
                return;
            }

            if (UIMessageBoxIconAmount.CheckAndHide())
            {
                return;
            }

            if (UIMessageBoxImage.CheckAndHide())
            {
                return;
            }

            if (_uiUserLevelUpBox != null && _uiUserLevelUpBox.CheckAndHide())
            {
                return;
            }

            if (_uiAchievementCompleteBox != null && _uiAchievementCompleteBox.CheckAndHide())
            {
                return;
            }

            if (_uiShopRandomEquipResult != null && _uiShopRandomEquipResult.CheckAndHide())
            {
                return;
            }


            if (_uiReceiveItemBox != null && _uiReceiveItemBox.CheckAndHide())
            {
                return;
            }

            if (_uiAttendanceBoardListBox != null && _uiAttendanceBoardListBox.CheckAndHide())
            {
                return;
            }

            if (_uiSignFacebookBox != null && _uiSignFacebookBox.CheckAndHide())
            {
                return;
            }

            if (UIInventoryItemMenu.Instance != null && UIInventoryItemMenu.Instance.CheckAndHide())
            {
                return;
            }

            {
                if (_uiItemCatalogueViewer != null && _uiItemCatalogueViewer.CheckAndHide())
                {
                    return;
                }
            }

            if (_uiNewRankingNameInputBox != null && _uiNewRankingNameInputBox.CheckAndHide())
            {
                return;
            }

            switch (UIPanelOpenManager.getPanelOpenState())
            {
                case UIPanelOpenManager.panelOpenState.lobby:
                    {
                        UIMessageBox.showOkCanel(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL), gameQuit);
                        break;
                    }
                case UIPanelOpenManager.panelOpenState.reward:
                    {
                        OnRewardPointOkButtonClick();
                        break;
                    }
                default:
                    {
                        UIPanelOpenManager.moveBack();
                        break;
                    }
            }


        }
#endif
    }

    void gameQuit()
    {
        Application.Quit();
    }
    
    //보상 화면을 보여준다.
    public void ShowReward()
    {
        if (panelOpenReward == null)
        {
            return;
        }
        panelOpenReward.OnClick();

        if(uiRewardItemListMgr == null)
        {
            return;
        }

        uiRewardItemListMgr.Refresh();

        UIPlayerRewardPoint uiPlayerRewardPoint = FindObjectOfType<UIPlayerRewardPoint>();
        if (uiPlayerRewardPoint != null)
        {
            uiPlayerRewardPoint.Show();
        }
    }

#if UNITY_ANDROID
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (_uiOption != null)
            {
                _uiOption.KeepData();
            }
            PlayerStatusManager.Instance.SaveData();
        }

    }

    void OnApplicationQuit()
    {
        if (_uiOption != null)
        {
            _uiOption.KeepData();
        }
        PlayerStatusManager.Instance.SaveData();
    }
#endif 

    public void OnEquipButtonClick()
    {
        InventoryGameItem item = UIInventory.Instance.GetStorageSelectedItem();
        if (item == null)
        {
            return;
        }

        UIEquipSlotSelect.Instance.SetEquipSlotSelectEnable(true, item.currentType);
    }

    public void OnEquipAutoSettingButtonClick()
    {
        if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu)
        {
            UIInventoryItemMenu.Instance.Hide();
        }

        UIInventory.Instance.EquipItemAutoSetting();
        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    //장착해제 버튼
    public void OnUnequipButtonClick()
    {
        UIInventory.Instance.UnequipItem();
        UIInventoryItemMenu.Instance.Hide();
        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    //장착전부해제 버튼
    public void OnEquipClearButtonClick()
    {
        if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.equipmentItemMenu)
        {
            UIInventoryItemMenu.Instance.Hide();
        }
        UIInventory.Instance.UnequipItemAll(true);
        UIPlayerStatus.Instance.UpdateCharacterStatus();
    }

    //인벤토리 보관함 확장 버튼 
    public void onAddStorageSlotButtonClick()
    {
        if (UIInventory.Instance == null)
        {
            return;
        }

        //MAX 체크
        if (UIInventory.Instance.storage.maxItemCount >= Constants.COUNT_INVENSLOT_MAX)
        {
            UIMessageBox.showOk(Localization.Get(LocalizationTag.SERVER_MESSAGE_20028), Localization.Get(LocalizationTag.UI_MENU_OK));
            return;
        }

        string message = string.Format(Localization.Get(LocalizationTag.SERVER_MESSAGE_20003), Constants.COUNT_ADDINVENSLOT);
        UIMessageBoxIconAmount.showOkCanel(
            message,
            Localization.Get(LocalizationTag.UI_MENU_EXPAND),
            Localization.Get(LocalizationTag.UI_MENU_CANCEL),            

            delegate()
            {
                if (PlayerBaseInformationManager.Instance.cash < Constants.PRICE_CASH_ADDINVENSLOT)
                {
                    UIMessageBox.showAddCash();
                    return;
                }

                PlayerBaseInformationManager.Instance.inventorySize += (short)Constants.COUNT_ADDINVENSLOT;
                UIInventory.Instance.Refresh(true);

                PlayerBaseInformationManager.Instance.cash -= Constants.PRICE_CASH_ADDINVENSLOT;
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);

                message = string.Format(Localization.Get(LocalizationTag.SERVER_MESSAGE_20005), Constants.COUNT_ADDINVENSLOT);

                UIMessageBox.showOk(message, Localization.Get(LocalizationTag.UI_MENU_CLOSE));

                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.inventorySize, (int) PlayerBaseInformationManager.Instance.inventorySize);
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.cash, PlayerBaseInformationManager.Instance.cash);
                PlayerStatusManager.Instance.SaveData();
            }, null, PriceType.cash, Constants.PRICE_CASH_ADDINVENSLOT);
    }

    #region back
    public void OnBackButtonClick()
    {
        UIPanelOpenManager.moveBack();
    }
    #endregion

    #region Open Close Panel
    public void OnRewardPointOkButtonClick()
    {
        UIPlayerRewardPoint uiPlayerRewardPoint = FindObjectOfType<UIPlayerRewardPoint>();
        if (uiPlayerRewardPoint != null)
        {
            uiPlayerRewardPoint.Hide();
        }

        panelOpen(false);

        PlayerStatusManager.Instance.ResetSavedInGameData();
    }

    public void OnOpenManagementButtonClick()
    {
        if (panelOpenManagement == null)
        {
            return;
        }

        panelOpenManagement.OnClick();
    }

    public void OnOpenWeaponLevelupButtonClick()
    {
        _canOpenWeaponLevelup = false;
        if (panelOpenWeaponLevelup == null)
        {
            _canOpenWeaponLevelup = false;
            return;
        }

        panelOpenWeaponLevelup.OnClick();
        _canOpenWeaponLevelup = true;
    }
    public void OnOpenWeaponLevelupWithOneButtonClick()
    {
        OnOpenWeaponLevelupButtonClick();
        if (!_canOpenWeaponLevelup)
        {
            return;
        }

        int uid = UIInventoryItemMenu.Instance.selectedItemUid;
        if (uid <= 0)
        {
            return;
        }

        InventoryGameItem selectedItem = UIInventory.Instance.GetInventoryItemByUid(uid);
        if (selectedItem == null)
        {
            selectedItem = UIInventory.Instance.GetEquipmentItemByUid(uid);
        }

        if (selectedItem == null || UIInventoryWeaponLevelup.Instance == null)
        {
            return;
        }

        UIInventoryWeaponLevelup.Instance.UpdateItemIcon(selectedItem, true);
    }

    public void OnOpenWeaponCompoundButtonClick()
    {
        if (panelOpenWeaponCompound == null)
        {
            _canOpenWeaponCompound = false;
            return;
        }
        panelOpenWeaponCompound.OnClick();
        _canOpenWeaponCompound = true;
    }

    public void OnOpenWeaponCompoundWithOneButtonClick()
    {
        OnOpenWeaponCompoundButtonClick();
        if (!_canOpenWeaponCompound)
        {
            return;
        }

        int uid = UIInventoryItemMenu.Instance.selectedItemUid;
        if (uid <= 0)
        {
            return;
        }

        InventoryGameItem selectedItem = UIInventory.Instance.GetInventoryItemByUid(uid);
        if (selectedItem == null || UIInventoryWeaponCompound.Instance == null)
        {
            return;
        }
        UIInventoryWeaponCompound.Instance.UpdateItemIcon(selectedItem);
    }

    public void OnOpenSellingButtonClick()
    {
        if (panelOpenSelling == null)
        {
            return;
        }

        panelOpenSelling.OnClick();
    }

    #endregion

    #region GPG Button
    public void OnGooglePlayButtonClick()
    {
        CartonGpgHelper.SignIn(false);
        if (CartonGpgHelper.GetSignInState())
        {
            _showGpgMenuGroup = !_showGpgMenuGroup;
            NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);
        }
        else
        {
            _showGpgMenuGroup = false;
            NGUITools.SetActive(gpgMenuGroup, _showGpgMenuGroup);
        }
    }
    public void OnGpgAchievementsButtonClick()
    {
        CartonGpgHelper.ShowAchievementsUI();
    }
    public void OnGpgLeaderBoardButtonClick()
    {
        CartonGpgHelper.ShowLeaderboardUI();
    }
    #endregion

    #region AttendanceBoard
    public void OnShowAttendanceBoardLstBoxButtonClick()
    {
        if (_uiAttendanceBoardListBox == null)
        {
            return;
        }

        _uiAttendanceBoardListBox.Show(false);
    }

    #endregion 
    #region query member
    #endregion

    #region handler
    #endregion

    #region utill function

    private void StartOpenReward()
    {
        Initialize();
        UIPanelOpenManager.CloseAllPanel();
        sendDataEndGame();
    }
    private void StartOpenLobby(bool firstFlag = true, UIPanelOpen targetPanelOpen = null)
    {
        panelOpen(true, targetPanelOpen);

        if(firstFlag)
        {
            EclipseLibManager.Instance.InAppInit(PlayerBaseInformationManager.Instance.USER_ID, false);
            StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.load_event));
            return;
        }

        ShowAtLastPacket();
    }

    private void panelOpen(bool initialize = true, UIPanelOpen targetPanelOpen = null)
    {
        if( initialize ) {        
            Initialize();
        }

        if (targetPanelOpen != null)
        {
            UIPlayerStatus.Instance.UpdateCharacterStatus();
            targetPanelOpen.OnClick();
        }
        else if (initPanelOpenLobby != null)
        {
            initPanelOpenLobby.OnClick();
        }

        UIPanelOpenManager.CheckPanelOpenGroup();
    }

    
    private void StartOpenLobbyByExitGame()
    {
        panelOpen();
        sendDataExitGame();
    }

    //초기화
    private void Initialize()
    {
        string userNickName = PlayerBaseInformationManager.Instance.USER_NAME;
        UIPlayerMoneyAp.SetPlayerNickName(userNickName);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);

        if (postCountViewer != null)
        {
            postCountViewer.UpdateCountUI(CartonUnityHelper.GetValidPostCount());
        }

        if (questCountViewer != null)
        {
            questCountViewer.UpdateCountUI(CartonUnityHelper.HasRewardReadyQuest(), string.Empty);
        }

        if (RankingInfoMgr.Instance.m_listsRankingInfo != null)
        {
            RankingInfoMgr.Instance.m_listsRankingInfo.Clear();
        }

        foreach (PlayerCharacter curChar in PlayerBaseInformationManager.Instance.playerCharacList)
        {
            if (PlayerStatusManager.Instance.lobbyCharacterBuyStates.ContainsKey(curChar.index))
            {
                PlayerStatusManager.Instance.lobbyCharacterBuyStates[curChar.index] = true;
            }
        }
        
        int lastSelectedCharIndex = 1;
        
        if ( PlayerStatusManager.Instance.IsFirstLobbyCharSetting ) {
            PlayerStatusManager.Instance.IsFirstLobbyCharSetting = false;
            lastSelectedCharIndex = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId);
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, lastSelectedCharIndex);
        }
        else {
            lastSelectedCharIndex = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.lobbySelectedCharId);
        }

        if (!PlayerStatusManager.Instance.lobbyCharacterBuyStates.ContainsKey(lastSelectedCharIndex))
        {
            lastSelectedCharIndex = 1;
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lobbySelectedCharId, lastSelectedCharIndex);
        }

        //내가 선택한 캐릭터가 구매한 캐릭이면, 플레이 할 캐릭을 lobbySeletedCharId로 설정
        if ( PlayerStatusManager.Instance.lobbyCharacterBuyStates[lastSelectedCharIndex] ) {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, lastSelectedCharIndex);
        }
        else {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.freePlayCharId, lastSelectedCharIndex);
        }

        UICharacterListManager.Instance.Initialize();
        UIInventory.Instance.Refresh(true);
    }

    private void sendDataEndGame()
    {                
        StageLevelInfo stageInfo = SceneManager.getStageLevelInfo();

        PlayerStatusManager.Instance.CheckRewardScore();

        //보상연산
        //  - 점수
        int score = 0;
        int baseScore = 0;
        if (stageInfo._type == StageType.normal)
        {
            object gameScore = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
            float[] normalScore = gameScore as float[];
            if (normalScore != null)
            {
                if ((int)stageInfo._difficulty < normalScore.Length)
                {
                    baseScore = Mathf.FloorToInt(normalScore[(int)stageInfo._difficulty]);
                }
            }

            score += baseScore;
            if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.ScoreBonus))
            {
                score += Mathf.FloorToInt(baseScore * (Constants.WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS - 1f));
            }
            score += ScoreManager.GetMaxComboScore();
            score += ScoreManager.GetChainKillScore();
        }
         
        //  - 골드
        int gold = 0;
        int stageGold = 0;
        stageGold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameGold);
        gold += stageGold;

        if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.GoldBonus))
        {
            gold += Mathf.FloorToInt(stageGold * (Constants.WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS - 1f));
        }
        
        //보상 골드는 상한선 적용
        if (gold > Constants.STAGE_REWARD_GOLD_MAX)
        {
            gold = Constants.STAGE_REWARD_GOLD_MAX;
        }


        bool noRemainStage = false;
        if (stageInfo._type == StageType.normal)
        {            
            //보상 점수는 상한선 적용
            if (stageInfo._difficulty == StageDifficulty.easy && score > Constants.STAGE_SCORE_NORMAL_EASY_MAX)
            {
                score = Constants.STAGE_SCORE_NORMAL_EASY_MAX;
            }
            else if (stageInfo._difficulty == StageDifficulty.normal && score > Constants.STAGE_SCORE_NORMAL_NORMAL_MAX)
            {
                score = Constants.STAGE_SCORE_NORMAL_NORMAL_MAX;
            }
            else if (stageInfo._difficulty == StageDifficulty.hard && score > Constants.STAGE_SCORE_NORMAL_HARD_MAX)
            {
                score = Constants.STAGE_SCORE_NORMAL_HARD_MAX;
            }

            if (stageInfo._level >= Constants.STAGE_MAX_COUNT - 1)
            {
                noRemainStage = true;
            }
        }

        //  - 특수 스테이지 전용 아이템 보상
        int limit = 0;
        int limitItemCount = Constants.STAGE_MAX_COUNT;
        switch (stageInfo._type)
        {
            case StageType.special:
                limitItemCount = 1;
                break;
        }

        int rand = 0;
        int start = 0;
        int end = 0;
        
        List<object> itemLog = new List<object>();
        int weaponCount = 0;
        int emptySlotCount = UIInventory.Instance.GetEmptySlotCount();
        foreach (int rewardSeletcIndex in PlayerBaseInformationManager.Instance.stageRewardItemList)
        {
            if (limit >= limitItemCount)
            {
                break;
            }

            RandomBoxItemElement rewardBox = RandomBoxItemXml.GetRandomBoxItem(rewardSeletcIndex);
            if (rewardBox == null)
            {
                continue;
            }

            rand = UnityEngine.Random.Range(0, 1000000);
            start = 0;
            end = 0;

            foreach (RandomBoxItemInfoElement rewardItem in rewardBox.items)
            {
                start = end;
                end += rewardItem.prob;

                if (rand >= start && rand < end)
                {
                    //무기프로브가 최대 소유량을 초과하지 못하도록 한다.
                    switch (rewardItem.type)
                    {
                        case ItemType.weapon:
                        case ItemType.artifact:
                            {
                                if (weaponCount >= emptySlotCount)
                                {
                                    continue;
                                }
                                itemLog.Add(new int[] { (int)rewardItem.type
                                    , PlayerBaseInformationManager.Instance.NewItemUid(true)
                                    , rewardItem.item_index
                                    , rewardItem.grade
                                    , rewardItem.count});
                                weaponCount++;
                            }
                            break;
                        default:
                            {
                                itemLog.Add(new int[] { (int)rewardItem.type
                                    , 0 //NewItemUid
                                    , rewardItem.item_index
                                    , rewardItem.grade
                                    , rewardItem.count});
                            }
                            break;
                    }
                    break;
                }
            }
            limit++;
        }

        PlayerBaseInformationManager.Instance.InsertRemoveItemList(itemLog.ToArray(), true);

        gold += PlayerBaseInformationManager.Instance.stageRewardGold;
        int exp = PlayerBaseInformationManager.Instance.stageRewardExp;
        int oldUserLevel = ExpContainer.Instance.GetMyUserLevel();
        int stageClearState = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameStageClearState);

        if (stageInfo._type == StageType.normal)
        {            
            //최소 골드/경험치 지급
            if (!noRemainStage)
            {
                float weight = 0.1f;
                if (stageClearState == (int)StageClearState.clear)
                {
                    weight = 0.5f;
                }

                StageRewardElement stageReward = StageRewardXml.GetStageReward(stageInfo._type, stageInfo._difficulty, stageInfo._level);
                if (stageReward != null)
                {
                    gold += (int)(stageReward.min_gold * weight);
                    exp += (int)(stageReward.min_exp * weight);
                }
            }

            float bonus = 0f;
            refreshEquipemntBonusInfo();

            //경험치 보너스 아이템 연산
            bonus = getEquipmentBonus(ArtifactBonusType.ExpBonus);
            bonus = Mathf.Min(bonus, 50f);
            exp += Mathf.FloorToInt(exp * bonus * 0.01f);
            
            //골드 보너스 아이템 연산
            bonus = getEquipmentBonus(ArtifactBonusType.GoldBonus);
            bonus += oldUserLevel; 
            bonus = Mathf.Min(bonus, 50f);
            gold += Mathf.FloorToInt(gold * bonus * 0.01f);

            //점수 보너스 아이템 연산
            bonus = getEquipmentBonus(ArtifactBonusType.ScoreBonus);
            bonus += oldUserLevel;
            bonus = Mathf.Min(bonus, 50f);
            score += Mathf.FloorToInt(score * bonus * 0.01f);

            //최고 점수 갱신
            int scoreIndex = (int)stageInfo._difficulty;
            if (PlayerBaseInformationManager.Instance.maxScores.Length > scoreIndex 
                && PlayerBaseInformationManager.Instance.maxScores[scoreIndex] < score)
            {
                PlayerBaseInformationManager.Instance.maxScores[scoreIndex] = score;
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.maxScores, PlayerBaseInformationManager.Instance.maxScores);
            }
        }
        else if (stageInfo._type == StageType.special)
        {
            if (PlayerBaseInformationManager.Instance.stageRewardItemList.Count == 1)
            {
                noRemainStage = true;
            }
        }
        

        if (oldUserLevel > Constants.USERLEVEL_MAX)
        {
            exp = 0;
        }
        else
        {
            int newUserLevel = ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp + exp);
            if (oldUserLevel < newUserLevel)
            {
                PlayerBaseInformationManager.Instance.AP = Constants.COUNT_AP_MAX;
                PlayerBaseInformationManager.Instance.ApChargeTime = 0.0;
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
            }
        }
        
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardGold, gold);
        PlayerBaseInformationManager.Instance.InsertItem(ItemType.etc, 0, (int)PresentType.gold, 0, gold, true); //무조건 보상 골드 성공

        CartonGpgHelper.IncrementingAchievement(GameAchievementType.GoldCollector, gold, true);

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardExp, exp);
        PlayerBaseInformationManager.Instance.exp += exp;
        UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);

		// 퀘스트 리포팅
        Recorder.In.UpdateQuest(100001, 1);
        Recorder.In.UpdateQuest(100002, gold);        
        switch(stageInfo._type)
        {
            case StageType.normal:
                updateNormalStageQuest(stageInfo._difficulty, stageInfo._level);
                break;
            case StageType.special:
                if(noRemainStage)
                {
                    updateSpecialStageQuest(stageInfo._difficulty, stageInfo._level);
                }
                break;
        }
        
        //보상이 된 것을 저장한다.
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, PlayerBaseInformationManager.Instance.gold);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.exp, PlayerBaseInformationManager.Instance.exp);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.inventory, PlayerBaseInformationManager.Instance.inventory);
        PlayerStatusManager.Instance.SaveData();

        if (stageInfo._type == StageType.normal)
        {
            CartonGpgHelper.PostingScoreLeaderBoard(stageInfo._difficulty, score);
            CartonGpgHelper.PostingScoreLeaderBoard(GpgLeaderBoardType.stage_type_nomal_diff_total, score);

            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardTotalScore, score);
            updateRankingInfo(stageInfo._difficulty, score);

            LobbyScene lobbyScene = FindObjectOfType<LobbyScene>();

            if (lobbyScene != null && lobbyScene.uiRewardItemListMgr != null)
            {
                lobbyScene.uiRewardItemListMgr.Clear();
                foreach (object item in itemLog)
                {
                    int[] reward = item as int[];
                    if (reward != null)
                    {
                        ItemType itemType = (ItemType)reward[0];
                        int uid = reward[1];
                        int itemIndex = reward[2];
                        int grade = reward[3];
                        int count = reward[4];

                        lobbyScene.uiRewardItemListMgr.Add(itemType, uid, itemIndex, grade, count);
                    }
                }
            }
        }
        else if (stageInfo._type == StageType.special)
        {
            UIPlayerRewardPoint rewardPointPanel = FindObjectOfType<UIPlayerRewardPoint>();
            rewardPointPanel.oneRewardIteminfo = null;
            foreach (object item in itemLog)
            {
                if (rewardPointPanel.oneRewardIteminfo != null)
                {
                    break;
                }

                int[] info = item as int[];
                if (info != null)
                {                        
                    ItemType itemType = (ItemType)info[0];
                    int uid = info[1];
                    int itemIndex = info[2];
                    int grade = info[3];
                    int count = info[4];

                    RewardItemInformation rewardInfo = new RewardItemInformation();
                    InventoryBaseItem baseItem = (UIInventory.Instance != null) ? UIInventory.Instance.GetBaseItem(itemIndex) : null;
                    rewardInfo.item = new InventoryGameItem(baseItem, itemType, uid, itemIndex, grade, count);
                    rewardInfo.open = false;

                    rewardPointPanel.oneRewardIteminfo = rewardInfo;
                }
            }
        }

        CartonGpgHelper.ReportProgress(GameAchievementType.NuubNuub, 100f, true);

        //각종 정보를 보낸다.
        Recorder.In.SendDataUpdateQuest();

        ShowAtLastPacket();
    }
    private void sendDataExitGame()
    {
        if(Recorder.In != null)
        {
            Recorder.In.ResetQuestValue();
        }
    }

    private void sendDataUpdateQuestAction()
    {
        if (Recorder.In.SendDataUpdateQuestQueue.Count <= 0)
        {
            return;
        }

        int id = 0;
        ProgressQuest quest = null;
        bool checkResult = false;

        while (Recorder.In.SendDataUpdateQuestQueue.Count > 0)
        {
            id = Recorder.In.SendDataUpdateQuestQueue.Dequeue();
            checkResult = Recorder.In.ProgressQuestList.TryGetValue(id, out quest);
            if (checkResult == false) {
                continue;
            }

            if (quest.added == 0)
                continue;
            if (quest.added + quest.value > quest.questMaxValue) {
                quest.added = quest.questMaxValue - quest.value;
            }
            Recorder.In.UpdateQuest(quest.id, quest.added);
            quest.added = 0;
        }
    }
    #endregion

    #region System Function

    void OnEnable()
    {
        Recorder.In.SendDataUpdateQuestAction += new System.Action(sendDataUpdateQuestAction);
        PlayerBaseInformationManager.Instance.loadPostalUIAction += new System.Action(ShowAtLastPacket);
    }

    void OnDisable()
    {
        Recorder.In.SendDataUpdateQuestAction -= new System.Action(sendDataUpdateQuestAction);
        PlayerBaseInformationManager.Instance.loadPostalUIAction -= new System.Action(ShowAtLastPacket);
    }

    #endregion

    #region 공지사항
    private Stack<string> noticeStack = new Stack<string>(); 
    public void AddNotice(string content)
    {
        if (noticeStack == null)
            return;
        noticeStack.Push(content.Replace("\\n","\n"));
    }

    public void UpdateNoticeBoard()
    {
        if (noticeTextList == null || noticeStack == null)
        {
            return;
        }
        while (noticeStack.Count > 0)
        {
            noticeTextList.Add(noticeStack.Pop());
            if (noticeStack.Count > 0)
            {
                noticeTextList.Add(string.Empty);
                noticeTextList.Add("     ----------------------------------------------------     ");
                noticeTextList.Add(string.Empty);
            }
        }
    }
    #endregion

    public void ShowAtLastPacket()
    {
        if (postCountViewer != null)
        {
            postCountViewer.UpdateCountUI(CartonUnityHelper.GetValidPostCount());
        }

        if (_showAtLastPacketFlag)
        {
            return;
        }
        _showAtLastPacketFlag = true;

        LoadState state = PlayerStatusManager.Instance.getValue<LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState);

        switch (state)
        {
            case LoadState.reward:
                {
                    ShowReward();
                    break;
                }
            default :
                {
                    UIAttendanceBoardListBox uiAttendanceBoardListBox = FindObjectOfType<UIAttendanceBoardListBox>();
                    if (uiAttendanceBoardListBox != null)
                    {
                        int day = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.attendanceDay);
                        if (uiAttendanceBoardListBox.day != day)
                        {
                            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.attendanceDay, uiAttendanceBoardListBox.day);
                            uiAttendanceBoardListBox.Show(true);
                        }
                    }
                    break;
                }
        }
        
    }

    private void showLocalNotice()
    {
        System.DateTime curTime = PlayerStatusManager.Instance.getValue<System.DateTime>(PlayerStatusManager.PlayerStatus.lastLoginTime);
        System.DateTime lastSeenNoticeTime = PlayerStatusManager.Instance.getValue<System.DateTime>(PlayerStatusManager.PlayerStatus.lastLocalNoticeTime);

        System.TimeSpan span = curTime.Subtract(lastSeenNoticeTime);
        if (span.Days > 0 || span.Hours >= 6)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastLocalNoticeTime, curTime);

            Texture2D textureImg = Resources.Load(  
                 string.Format( "Textures/UIs/img_local_notice_{0}", PlayerPrefs.GetString("Language","none") ) ) as Texture2D;

            if ( textureImg == null ) {
                textureImg = Resources.Load( 
                    string.Format( "Textures/UIs/img_local_notice_{0}", ApplyLocalization.English.ToString() ) ) as Texture2D;
            }

            UIMessageBoxImage.showOkCanel(textureImg, Localization.Get(LocalizationTag.UI_MENU_SHOP), Localization.Get(LocalizationTag.UI_MENU_CANCEL), OpenShopEventPanel);
        }
    }

    void OpenShopEventPanel()
    {
        if (panelOpenShopEvent == null)
        {
            return;
        }
        
        panelOpenShopEvent.OnClick();
    }

    private void updateUIGpgIcon()
    {        
        ImageTag gpgIcon = ImageTag.img_gpg_icon;
        ImageTag gpgAchievementIcon = ImageTag.img_gpg_achievementsIcon;
        ImageTag gpgLeaderBoardIcon = ImageTag.img_gpg_leaderBoardIcon;

        CartonUnityHelper.ChangeIconImage(gpgIcon, gpgIconSprite);
        CartonUnityHelper.ChangeIconImage(gpgAchievementIcon, gpgAchievementIconSprite);
        CartonUnityHelper.ChangeIconImage(gpgLeaderBoardIcon, gpgLeaderBoardIconSprite);
    }

    private void refreshEquipemntBonusInfo()
    {
        if (_artifactMgr == null)
        {
            return;
        }
        PlayerInventory[] weaponInvenItems = PlayerBaseInformationManager.Instance.GetEquipedWeapons();
        PlayerInventory[] artifactInvenItems = PlayerBaseInformationManager.Instance.GetEquipedArtifacts();
        _artifactMgr.setArtifactData(artifactInvenItems, weaponInvenItems);
    }

    private float getEquipmentBonus(ArtifactBonusType type)
    {
        float result = 0f;
        float ability = 0f;
        if (_artifactMgr == null)
        {
            return result;
        }
        _artifactMgr.getAbility(type, out ability);
        result += ability;
        _artifactMgr.getSetAbility(type, out ability);
        result += ability;
        return result;
    }

    #region Quest Progress Functions
    private void updateNormalStageQuest(StageDifficulty diff, int level)
    {   
        switch (diff)
        {
            case StageDifficulty.easy:
                switch (level)
                {
                    case 1:
                        Recorder.In.UpdateQuest(100019, 1);
                        break;
                    case 2:
                        Recorder.In.UpdateQuest(100019, 1);
                        Recorder.In.UpdateQuest(100020, 1);
                        break;
                    case 3:
                        Recorder.In.UpdateQuest(100019, 1);
                        Recorder.In.UpdateQuest(100020, 1);
                        Recorder.In.UpdateQuest(100021, 1);
                        break;
                    case 4:
                        Recorder.In.UpdateQuest(100019, 1);
                        Recorder.In.UpdateQuest(100020, 1);
                        Recorder.In.UpdateQuest(100021, 1);
                        Recorder.In.UpdateQuest(100022, 1);
                        break;
                    case 5:
                        Recorder.In.UpdateQuest(100019, 1);
                        Recorder.In.UpdateQuest(100020, 1);
                        Recorder.In.UpdateQuest(100021, 1);
                        Recorder.In.UpdateQuest(100022, 1);
                        Recorder.In.UpdateQuest(100023, 1);
                        Recorder.In.UpdateQuest(100016, 1);
                        break;
                }
                break;
            case StageDifficulty.normal:
                switch (level)
                {
                    case 1:
                        Recorder.In.UpdateQuest(100024, 1);
                        break;
                    case 2:
                        Recorder.In.UpdateQuest(100024, 1);
                        Recorder.In.UpdateQuest(100025, 1);
                        break;
                    case 3:
                        Recorder.In.UpdateQuest(100024, 1);
                        Recorder.In.UpdateQuest(100025, 1);
                        Recorder.In.UpdateQuest(100026, 1);
                        break;
                    case 4:
                        Recorder.In.UpdateQuest(100024, 1);
                        Recorder.In.UpdateQuest(100025, 1);
                        Recorder.In.UpdateQuest(100026, 1);
                        Recorder.In.UpdateQuest(100027, 1);
                        break;
                    case 5:
                        Recorder.In.UpdateQuest(100024, 1);
                        Recorder.In.UpdateQuest(100025, 1);
                        Recorder.In.UpdateQuest(100026, 1);
                        Recorder.In.UpdateQuest(100027, 1);
                        Recorder.In.UpdateQuest(100028, 1);
                        Recorder.In.UpdateQuest(100017, 1);
                        break;
                }
                break;
            case StageDifficulty.hard:
                switch (level)
                {
                    case 1:
                        Recorder.In.UpdateQuest(100029, 1);
                        break;
                    case 2:
                        Recorder.In.UpdateQuest(100029, 1);
                        Recorder.In.UpdateQuest(100030, 1);
                        break;
                    case 3:
                        Recorder.In.UpdateQuest(100029, 1);
                        Recorder.In.UpdateQuest(100030, 1);
                        Recorder.In.UpdateQuest(100031, 1);
                        break;
                    case 4:
                        Recorder.In.UpdateQuest(100029, 1);
                        Recorder.In.UpdateQuest(100030, 1);
                        Recorder.In.UpdateQuest(100031, 1);
                        Recorder.In.UpdateQuest(100032, 1);
                        break;
                    case 5:
                        Recorder.In.UpdateQuest(100029, 1);
                        Recorder.In.UpdateQuest(100030, 1);
                        Recorder.In.UpdateQuest(100031, 1);
                        Recorder.In.UpdateQuest(100032, 1);
                        Recorder.In.UpdateQuest(100033, 1);
                        Recorder.In.UpdateQuest(100018, 1);
                        break;
                }
                break;
        }
    }

    private void updateSpecialStageQuest(StageDifficulty diff, int level)
    {
        switch (level)
        {
            case 0:
                switch (diff)
                {
                    case StageDifficulty.easy:
                        Recorder.In.UpdateQuest(100034, 1);
                        break;
                    case StageDifficulty.normal:
                        Recorder.In.UpdateQuest(100035, 1);
                        break;
                    case StageDifficulty.hard:
                        Recorder.In.UpdateQuest(100036, 1);
                        break;
                }
                break;
            case 1:
                switch (diff)
                {
                    case StageDifficulty.easy:
                        Recorder.In.UpdateQuest(100037, 1);
                        break;
                    case StageDifficulty.normal:
                        Recorder.In.UpdateQuest(100038, 1);
                        break;
                    case StageDifficulty.hard:
                        Recorder.In.UpdateQuest(100039, 1);
                        break;
                }
                break;
            case 2:
                switch (diff)
                {
                    case StageDifficulty.easy:
                        Recorder.In.UpdateQuest(100040, 1);
                        break;
                    case StageDifficulty.normal:
                        Recorder.In.UpdateQuest(100041, 1);
                        break;
                    case StageDifficulty.hard:
                        Recorder.In.UpdateQuest(100042, 1);
                        break;
                }
                break;
            case 3:
                switch (diff)
                {
                    case StageDifficulty.easy:
                        Recorder.In.UpdateQuest(100043, 1);
                        break;
                    case StageDifficulty.normal:
                        Recorder.In.UpdateQuest(100044, 1);
                        break;
                    case StageDifficulty.hard:
                        Recorder.In.UpdateQuest(100045, 1);
                        break;
                }
                break;
            case 4:
                switch (diff)
                {
                    case StageDifficulty.easy:
                        Recorder.In.UpdateQuest(100046, 1);
                        break;
                    case StageDifficulty.normal:
                        Recorder.In.UpdateQuest(100047, 1);
                    break;
                    case StageDifficulty.hard:
                        Recorder.In.UpdateQuest(100048, 1);
                        break;
                }
                break;
        }
    }

    #endregion

    public void AdvertisementSuccess(ViewAdRewardType type)
    {
        switch (type)
        {
            case ViewAdRewardType.Ruby:
                {
                    List<object> itemLog = new List<object>();
                    itemLog.Add(new int[] { (int)ItemType.cash
                                    , 0
                                    , (int)PresentType.cash
                                    , 0
                                    , 3 });
                    PlayerBaseInformationManager.Instance.InsertRemoveItemList(itemLog.ToArray(), true);
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.cash, PlayerBaseInformationManager.Instance.cash);
                    PlayerStatusManager.Instance.SaveData();
                    if (_uiReceiveItemBox != null)
                    {
                        _uiReceiveItemBox.Show(itemLog.ToArray());
                    }
                }
                break;
            case ViewAdRewardType.RandomLobbyItem:
                PlayerBaseInformationManager.Instance.BuyItemProc(ShopContainer.Instance.GetElement(Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM).index, true);
                break;
        }
    }

    private void updateRankingInfo(StageDifficulty diff, int score)
    {
        Dictionary<int, UIRankingInfo> allRanking = PlayerStatusManager.Instance.getValue< Dictionary<int, UIRankingInfo> >(PlayerStatusManager.PlayerStatus.myLastRankingInfos);
        Dictionary<int, List<UIRankingInfo>> indivRanking = PlayerStatusManager.Instance.getValue<Dictionary<int, List<UIRankingInfo>>>(PlayerStatusManager.PlayerStatus.rankingInfos);
        
        int newUid = PlayerBaseInformationManager.Instance.NewRankingUid(true);
        PlayerBaseInformationManager.Instance.normalStageNewRankingUid = newUid;

        int rankingResult = Constants.COUNT_RANKING_ITEM;
        List<UIRankingInfo> targetList = null;
        UIRankingInfo addInfo = null;
        UIRankingInfo setInfo = null;

        string lastNickName = PlayerStatusManager.Instance.getValue<string>(PlayerStatusManager.PlayerStatus.lastRankingNickName);

        //난이도별
        indivRanking.TryGetValue((int)diff, out targetList);
        if (targetList != null)
        {            
            addInfo = new UIRankingInfo();
            addInfo.uid = newUid;
            addInfo.name = lastNickName;
            addInfo.score = score;
            targetList.Add(addInfo);
            sortRanking(ref targetList);

            setInfo = targetList.Find(x => x.uid == newUid);
            if (setInfo != null)
            {
                rankingResult = setInfo.ranking;
            }
        }
        allRanking.TryGetValue((int)diff, out setInfo);
        if (setInfo != null)
        {
            setInfo.ranking = rankingResult;
            setInfo.uid = newUid;
            setInfo.name = lastNickName ;
            setInfo.score = score;
        }

        //종합
        rankingResult = Constants.COUNT_RANKING_ITEM;
        indivRanking.TryGetValue((int)StageDifficulty.COUNT, out targetList);
        if (targetList != null)
        {
            addInfo = new UIRankingInfo();
            addInfo.uid = newUid;
            addInfo.name = lastNickName;
            addInfo.score = score;
            targetList.Add(addInfo);
            sortRanking(ref targetList);

            setInfo = targetList.Find(x => x.uid == newUid);
            if (setInfo != null)
            {
                rankingResult = setInfo.ranking;
            }
        }
        allRanking.TryGetValue((int)StageDifficulty.COUNT, out setInfo);
        if (setInfo != null)
        {
            setInfo.ranking = rankingResult;
            setInfo.uid = newUid;
            setInfo.name = lastNickName;
            setInfo.score = score;
        }

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.myLastRankingInfos, allRanking);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rankingInfos, indivRanking);
    }
    void sortRanking(ref List<UIRankingInfo> list)
    {
        if (_rankingComparer == null)
        {
            _rankingComparer = new RankingComparer();
        }

        list.Sort(_rankingComparer);
        while (list.Count > Constants.COUNT_RANKING_ITEM)
        {
            list.RemoveAt(list.Count - 1);
        }

        for (int i = 0; i < list.Count; i++)
        {
            list[i].ranking = i;
        }
    }
    private RankingComparer _rankingComparer;
#endregion
}
