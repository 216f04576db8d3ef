/*
 * Routes server responses to their handlers and runs the chains of requests that log a player in
 * and fill the lobby. The `handling` method first applies side effects shared by many packets:
 * quest progress for packets ordered after `client_req_sudden_packet`, then the item insert and
 * delete lists. It then looks up the delegate that `Awake` registered for the packet and calls it
 * with the same dictionary. Login runs id check, create account, login, user info, inventory,
 * quest info and stage record, then loads the Lobby scene. A second chain runs event, play info,
 * then postal. A handler that rejects required data calls `onDisconnect` and sends nothing
 * further.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NetworkModule
{
    /// <summary>
    /// Scene component that owns the packet-to-handler table. It derives from MonoBehaviour so
    /// handlers can call StartCoroutine to send the next request in a chain.
    /// </summary>
    public class PacketHandler : MonoBehaviour
    {
        /// <summary>
        /// Cached reference returned by Instance. It is filled on first access, either from an
        /// object already in the scene or from a newly created one.
        /// </summary>
        private static PacketHandler instance;

        /// <summary>
        /// Lazy accessor. It first searches the loaded scenes for an existing PacketHandler and
        /// only creates a GameObject named "PacketHandler" when none is found. Unity runs Awake
        /// during AddComponent on an active object, so a handler created here has its delegates
        /// registered before the getter returns.
        /// </summary>
        public static PacketHandler Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = (PacketHandler)FindObjectOfType(typeof(PacketHandler));

                        if (instance == null)
                        {
                            GameObject container = new GameObject ("PacketHandler");
                            instance = container.AddComponent<PacketHandler>();
                        }
                    }
                    return instance;
                }
            }

            /// <summary>
            /// Static packet-to-delegate table shared by every PacketHandler. Each Awake replaces
            /// it with a fresh table, so the component that woke most recently defines the
            /// dispatch. handling dereferences it without a check, so Awake must have run before
            /// any packet arrives.
            /// </summary>
            private static PacketDelegate packetDelegate;

        #region public_method
            /// <summary>
            /// Entry point for every received packet. The optional dictionary is the decoded server
            /// response. When it is null, the shared processing is skipped, but the packet's
            /// delegate is still called with null. Shared updates run before dispatch, so a handler
            /// already sees the updated quest and item state. The method returns true on every path
            /// that completes.
            /// </summary>
            public bool handling(PacketInfo packet, Dictionary<string, object> recvDictionary = null)
            {
                if(recvDictionary != null)
                {
                    object checkData;

                    // This compares the enum's underlying values. Only packets whose PacketInfo
                    // value is greater than client_req_sudden_packet get quest updates applied
                    // here.
                    if(packet > PacketInfo.client_req_sudden_packet)
                    {
                        if(recvDictionary.ContainsKey("update_quest"))
                        {
                            recvDictionary.TryGetValue("update_quest", out checkData);
                            // Any IEnumerable is accepted. Each entry must be an int array of the
                            // form [questIdx, value]. For example, {3, 10} calls UpdateQuest(3,
                            // 10). Entries that are not int arrays, or that have fewer than two
                            // elements, are skipped, and elements past the second are ignored.
                            IEnumerable questList = checkData as IEnumerable;
                            if(questList != null)
                            {
                                foreach(var quest in questList)
                                {
                                    int[] data = quest as int[];
                                    if(data == null || data.Length < 2)
                                    {
                                        continue;
                                    }

                                    int questIdx = data[0];
                                    int value = data[1];
                                    Recorder.In.UpdateQuest(questIdx, value);
                                }
                            }
                        }
                    }
                    // Insert and delete lists can both arrive in one response. The insert list is
                    // applied first (flag true), then the delete list (flag false). A present key
                    // whose value is null is ignored.
                    if(recvDictionary.ContainsKey("insert_item_list"))
                    {
                        recvDictionary.TryGetValue("insert_item_list", out checkData);
                        if(checkData != null) PlayerBaseInformationManager.Instance.InsertRemoveItemList(checkData, true);
                    }
                    if(recvDictionary.ContainsKey("delete_item_list"))
                    {
                        recvDictionary.TryGetValue("delete_item_list", out checkData);
                        if(checkData != null) PlayerBaseInformationManager.Instance.InsertRemoveItemList(checkData, false);
                    }
                }

                // The table returns an object that is cast to OnNetResult. When the lookup yields
                // null, nothing is called, but handling still returns true.
                OnNetResult recvDelegate = (OnNetResult)packetDelegate.getDelegate(packet);
                if (recvDelegate != null)
                {
                    recvDelegate(recvDictionary);
                }

                return true;
            }
        #endregion

        /// <summary>
        /// Builds the dispatch table, mapping each handled PacketInfo value to one method of this
        /// class. If CreateInstance returns null, it returns before registering anything, and the
        /// static field is left null.
        /// </summary>
        public void Awake()
            {
                packetDelegate = ScriptableObject.CreateInstance<PacketDelegate>();
                if (packetDelegate == null)
                {
                    return;
                }
                packetDelegate.addDelegate(PacketInfo.id_check, onIdCheck);
                packetDelegate.addDelegate(PacketInfo.login, onLogin);
                packetDelegate.addDelegate(PacketInfo.create_account, onCreateAccount);
                packetDelegate.addDelegate(PacketInfo.load_user_info, onLoadUserInfo);
                packetDelegate.addDelegate(PacketInfo.load_inventory, onLoadInventory);
                packetDelegate.addDelegate(PacketInfo.load_postal, onLoadPostal);
                packetDelegate.addDelegate(PacketInfo.load_quest_info, onLoadQuestInfo);
                packetDelegate.addDelegate(PacketInfo.load_stage_record, onLoadStageRecord);
                packetDelegate.addDelegate(PacketInfo.load_event, onLoadEvent);
                packetDelegate.addDelegate(PacketInfo.load_play_info, onLoadPlayInfo);
                packetDelegate.addDelegate(PacketInfo.load_ranking, onLoadRanking);
                packetDelegate.addDelegate(PacketInfo.start_game, onStartGame);
                packetDelegate.addDelegate(PacketInfo.end_game, onEndGame);
                packetDelegate.addDelegate(PacketInfo.stage_clear, onStageClear);
                packetDelegate.addDelegate(PacketInfo.add_cash, onAddCash);
                packetDelegate.addDelegate(PacketInfo.save_user, onSaveUser);
                packetDelegate.addDelegate(PacketInfo.levelup_item, onLevelUpItem);
                packetDelegate.addDelegate(PacketInfo.compound_item, onCompoundItem);
                packetDelegate.addDelegate(PacketInfo.sell_item, onSellItem);
                packetDelegate.addDelegate(PacketInfo.buy_item, onBuyItem);
                packetDelegate.addDelegate(PacketInfo.receive_postal, onReceivePostal);
                packetDelegate.addDelegate(PacketInfo.purchase_inventory, onPurchaseInventory);
                packetDelegate.addDelegate(PacketInfo.buy_character, onBuyCharacter);
                packetDelegate.addDelegate(PacketInfo.levelup_character, onLevelUpCharacter);
                packetDelegate.addDelegate(PacketInfo.buy_equip_slot, onBuyEquipSlot);
                packetDelegate.addDelegate(PacketInfo.update_quest, onUpdateQuest);
                packetDelegate.addDelegate(PacketInfo.request_quest_reward, onRequestQuestReward);
                packetDelegate.addDelegate(PacketInfo.continue_game, onContinueGame);
                packetDelegate.addDelegate(PacketInfo.exit_game, onExitGame);
                packetDelegate.addDelegate(PacketInfo.request_payload, onRequestPayload);
                packetDelegate.addDelegate(PacketInfo.save_account, onSaveAccount);
                packetDelegate.addDelegate(PacketInfo.load_account, onLoadAccount);
                packetDelegate.addDelegate(PacketInfo.process_ad, onProcessAd);
            }

            /// <summary>
            /// Reply to the id check, the first step of login. It reads resultData without a null
            /// check, so it needs a dictionary. Without a user_name entry the chain stops silently.
            /// Otherwise it stores the device unique id in PlayerStatusManager, where
            /// onCreateAccount reads it back, and sends create_account with the data [userName,
            /// uniqueId].
            /// </summary>
            public void onIdCheck(Dictionary<string, object> resultData = null)
            {
                object data = null;
                resultData.TryGetValue("user_name", out data);
                if(data != null)
                {
                    string userName = data.ToString();

                    Dictionary<string, object> sendData = new Dictionary<string,object>();
                    if(sendData == null)  return;

                    string uniqueId = SystemInfo.deviceUniqueIdentifier;
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.uniqueId, uniqueId);

                    string[] values = {
                        userName,
                        uniqueId
                    };

                    sendData.Add("data", values);
                    StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.create_account, sendData));
                }
            }

            /// <summary>
            /// Expects "data" to be an object array of exactly two entries, [publicKey, userId].
            /// Any other shape does nothing and ends the chain. The user id is parsed from its
            /// string form, and a non-numeric value makes int.Parse throw. The public key and the
            /// id are saved before the login request is sent.
            /// </summary>
            public void onCreateAccount(Dictionary<string, object> resultData = null)
            {
                object data = null;
                resultData.TryGetValue("data", out data);
                object [] values = data as object [];
                if(values != null && values.Length == 2)
                {
                    string publicKey = values[0].ToString();
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.publicKey, publicKey);

                    int userId = int.Parse(values[1].ToString());
                    PlayerBaseInformationManager.Instance.USER_ID = userId;
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.userId, userId);
                    PlayerStatusManager.Instance.SaveData();

                    Dictionary<string, object> sendData = new Dictionary<string,object>();
                    if(sendData == null)  return;

                    // The unique id comes from the value onIdCheck stored. The login payload is
                    // [userId, that id encrypted with the server's public key], so the server can
                    // check it against the id sent with create_account.
                    string uniqueId = PlayerStatusManager.Instance.getValue<string>(PlayerStatusManager.PlayerStatus.uniqueId);
                    object[] loginValues = {
                        userId,
                        AESEncryption.encryptStringByKey(uniqueId, publicKey)
                    };

                    sendData.Add("data", loginValues);
                    StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.login, sendData));
                }
            }

            /// <summary>
            /// Needs a scene object named "_StartScene" that carries a StartScene component. The
            /// user name is only updated when both the entry and the manager exist. The status
            /// label and the Frequenter achievement (+1) are updated in every case before user info
            /// is requested.
            /// </summary>
            public void onLogin(Dictionary<string, object> resultData = null)
            {
                GameObject startScene = GameObject.Find("_StartScene");
                StartScene scene = startScene.GetComponent<StartScene>();

                object data = null;
                resultData.TryGetValue("user_name", out data);
                if(data != null && PlayerBaseInformationManager.Instance != null)
                {
                    PlayerBaseInformationManager.Instance.USER_NAME = data.ToString();
                }
                scene.setConnectionStateLabelText(Localization.Get(LocalizationTag.UI_MESSAGE_LOGIN_COMPLETE));
                CartonGpgHelper.IncrementingAchievement(GameAchievementType.Frequenter, 1, false);

                // Stores the login time as the current UTC time plus nine hours.
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastLoginTime, DateTime.UtcNow.AddHours(9));

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_user_info));
            }

            /// <summary>
            /// The status label is set before the data is checked, so it shows "complete" even when
            /// loadUserInfo fails and the client disconnects. On success, the inventory request
            /// follows.
            /// </summary>
            public void onLoadUserInfo(Dictionary<string, object> resultData = null)
            {
                GameObject startScene = GameObject.Find("_StartScene");
                StartScene scene = startScene.GetComponent<StartScene>();
                scene.setConnectionStateLabelText(Localization.Get(LocalizationTag.UI_MESSAGE_USERINFO_COMPLETE));

                if(!PlayerBaseInformationManager.Instance.loadUserInfo(resultData))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                };

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_inventory));
            }

            /// <summary>
            /// The inventory reply must carry "data" as an object array of four entries: inventory,
            /// weapon list, artifact list and lobby items. These are loaded in that order. A null
            /// dictionary, a missing entry, a wrong count or any loader returning false
            /// disconnects. Loaders that already succeeded keep their changes.
            /// </summary>
            public void onLoadInventory(Dictionary<string, object> resultData)
            {
                GameObject startScene = GameObject.Find("_StartScene");
                StartScene scene = startScene.GetComponent<StartScene>();
                scene.setConnectionStateLabelText(Localization.Get(LocalizationTag.UI_MESSAGE_INVENTORY_COMPLETE));

                if(resultData == null)
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }

                object data = null;
                resultData.TryGetValue("data", out data);
                if(data == null)
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }
                object []dataList = data as object[];
                if(dataList.Length != 4)
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }

                if(!PlayerBaseInformationManager.Instance.loadInventory(dataList[0]))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }
                if(!PlayerBaseInformationManager.Instance.loadWeaponList(dataList[1]))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }
                if(!PlayerBaseInformationManager.Instance.loadArtifactList(dataList[2]))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }

                if(!PlayerBaseInformationManager.Instance.loadLobbyItem(dataList[3]))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_quest_info));
            }

            /// <summary>
            /// A missing or non-enumerable "quest" entry is not an error, and the chain goes on to
            /// the stage record request. Only a loadQuest result of false disconnects.
            /// </summary>
            public void onLoadQuestInfo(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("quest", out data);
                IEnumerable questList = data as IEnumerable;
                if(questList != null)
                {
                    if(!PlayerBaseInformationManager.Instance.loadQuest(questList))
                    {
                        NetworkManager.Instance.onDisconnect();
                        return;
                    }
                }

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_stage_record));
            }

            /// <summary>
            /// Last step of the login chain. The lobby load state is set to "lobby" before
            /// LoadScene, so the Lobby scene can read how it should open.
            /// </summary>
            public void onLoadStageRecord(Dictionary<string, object> resultData)
            {
                if(!PlayerBaseInformationManager.Instance.loadStageRecord(resultData))
                {
                    NetworkManager.Instance.onDisconnect();
                    return;
                }

                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.lobby);
                SceneManager.LoadScene(SceneNames.Lobby);
                return;
            }

            /// <summary>
            /// Start of the lobby-side chain. The attendance day is applied only when the entry
            /// exists and an attendance board is in the scene. The play info request is sent
            /// regardless.
            /// </summary>
            public void onLoadEvent(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("day", out data);
                if(data != null)
                {
                    UIAttendanceBoardListBox attendanceBoardListBox = (UIAttendanceBoardListBox)FindObjectOfType(typeof(UIAttendanceBoardListBox));
                    if(attendanceBoardListBox != null) attendanceBoardListBox.day = int.Parse(data.ToString());
                }

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_play_info));
            }

            /// <summary>
            /// Each optional entry is applied independently: notices (which must be a string array
            /// and need a LobbyScene), special stage info, and the ad count. The notice board is
            /// redrawn once after all notices are added. The postal request follows in every case.
            /// </summary>
            public void onLoadPlayInfo(Dictionary<string, object> resultData)
            {
                LobbyScene lobbyScene = (LobbyScene)FindObjectOfType(typeof(LobbyScene));

                object data;
                resultData.TryGetValue("notice", out data);
                if(data != null)
                {
                    string[] values = data as string[];
                    if(values != null && lobbyScene != null)
                    {
                        foreach(string value in values)
                        {
                            lobbyScene.AddNotice(value);
                        }
                        lobbyScene.UpdateNoticeBoard();
                    }
                }

                resultData.TryGetValue("special_stage", out data);
                if(data != null)
                {
                    PlayerBaseInformationManager.Instance.loadSpecialDungeonInfo(data);
                }

                // The ad count is also handled by onProcessAd. After updating the count, an
                // AdvertisementManager in the scene re-evaluates whether its button is enabled.
                resultData.TryGetValue("ad_count", out data);
                if(data != null)
                {
                    PlayerBaseInformationManager.Instance.adCount = int.Parse(data.ToString());
                    AdvertisementManager advertisementManager = (AdvertisementManager)FindObjectOfType(typeof(AdvertisementManager));
                    if(advertisementManager != null) advertisementManager.CheckButtonEnable();
                }

                StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_postal));
            }

            /// <summary>
            /// Passes the whole response to the ranking list when one is open. It sends no
            /// follow-up request.
            /// </summary>
            public void onLoadRanking(Dictionary<string, object> resultData)
            {
                UIRankingListManager rankingListManager = (UIRankingListManager)FindObjectOfType(typeof(UIRankingListManager));
                if(rankingListManager != null) rankingListManager.LoadRanking(resultData);
            }

            /// <summary>
            /// Last step of the lobby chain. A missing or non-enumerable "data" entry still reaches
            /// ShowAtLastPacket. Only a loadPostal result of false disconnects.
            /// </summary>
            public void onLoadPostal(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("data", out data);
                IEnumerable postalList = data as IEnumerable;
                if(postalList != null)
                {
                    if(!PlayerBaseInformationManager.Instance.loadPostal(postalList))
                    {
                        NetworkManager.Instance.onDisconnect();
                        return;
                    }
                }

                LobbyScene lobbyScene = FindObjectOfType(typeof(LobbyScene)) as LobbyScene;
                if(lobbyScene != null) lobbyScene.ShowAtLastPacket();
            }

            #region processing
            /// <summary>
            /// Stage info is passed to loadStageInfo even when "data" is absent, so a null value
            /// reaches it.
            /// </summary>
            private void onStartGame(Dictionary<string, object> resultData)
            {
                object data = null;

                resultData.TryGetValue("data", out data);
                PlayerBaseInformationManager.Instance.loadStageInfo(data);

                // "ap" is the cost to deduct. An ApChargeTime of 0 means no recharge timer is
                // running, so one is started at now plus TIME_SECOND_AP_CHARGE before the AP is
                // lowered. For example, with 5 AP and a cost of 2, the new value is 3.
                resultData.TryGetValue("ap", out data);
                if(data != null)
                {
                    if(PlayerBaseInformationManager.Instance.ApChargeTime == 0)
                    {
                        PlayerBaseInformationManager.Instance.ApChargeTime = CartonUnityHelper.ConvertToUnixTimeStamp(DateTime.Now) + Constants.TIME_SECOND_AP_CHARGE;
                    }

                    PlayerBaseInformationManager.Instance.AP -= int.Parse(data.ToString());
                    UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
                }

                // The tutorial path clears firstTutorialScene, so it runs only once. The tutorial
                // then continues to LoadPage through afterTutorialScene. Otherwise LoadPage loads
                // directly.
                bool firstTutorialScene = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.firstTutorialScene);
                if(firstTutorialScene)
                {
                    // 첫 스테이지입장 튜토리얼
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.LoadPage);
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.firstTutorialScene, false);
                    SceneManager.LoadScene(SceneNames.Tutorial);
                }
                else
                {
                    SceneManager.LoadScene(SceneNames.LoadPage);
                }
            }

            /// <summary>
            /// Applies game-over rewards. "reward_gold" and "exp" are parsed without null checks,
            /// so both must be present. The closing achievement report and the quest update send
            /// run after either stage-type branch.
            /// </summary>
            private void onEndGame(Dictionary<string, object> resultData)
            {
                object data = null;

                StageLevelInfo stageLevelInfo = SceneManager.getStageLevelInfo();

                resultData.TryGetValue("reward_gold", out data);
                int rewardGold = int.Parse(data.ToString());
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardGold, rewardGold);
                // The gold reward is added as an etc item with index 1, which is how gold is
                // carried in the inventory.
                PlayerBaseInformationManager.Instance.InsertItem(ItemType.etc, 0, (int)PresentType.gold, 0, rewardGold, true);
                CartonGpgHelper.IncrementingAchievement(GameAchievementType.GoldCollector, rewardGold, true);

                // "exp" is the new total, not a delta. The reward is the difference from the
                // stored value, which is why it is computed before exp is overwritten. For
                // example, stored 1200 and total 1500 give a rewardExp of 300.
                resultData.TryGetValue("exp", out data);
                int totalExp = int.Parse(data.ToString());
                int rewardExp = totalExp - PlayerBaseInformationManager.Instance.exp;
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardExp, rewardExp);
                PlayerBaseInformationManager.Instance.exp = totalExp;
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);

                // For normal stages, the score is posted to this difficulty's board and to the
                // total board, then saved for the result screen. The reward list is rebuilt from
                // scratch only when a lobby with a reward list manager is loaded.
                if(stageLevelInfo._type == StageType.normal)
                {
                    resultData.TryGetValue("score", out data);
                    if(data != null)
                    {
                        int score = int.Parse(data.ToString());
                        CartonGpgHelper.PostingScoreLeaderBoard(stageLevelInfo._difficulty, score);
                        CartonGpgHelper.PostingScoreLeaderBoard(GpgLeaderBoardType.stage_type_nomal_diff_total, score);
                        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardTotalScore, score);
                    }

                    LobbyScene lobbyScene = FindObjectOfType(typeof(LobbyScene)) as LobbyScene;
                    if(lobbyScene != null && lobbyScene.uiRewardItemListMgr != null)
                    {
                        resultData.TryGetValue("insert_item_list", out data);

                        object [] insertItemList = data as object [];
                        if( insertItemList != null )
                        {
                            lobbyScene.uiRewardItemListMgr.Clear();

                            foreach (object value in insertItemList)
                            {
                                // Each drop is five ints: type, uid, index, grade and count.
                                // Entries that are not int arrays are skipped.
                                int[] dropItem = value as int[];
                                if(dropItem != null)
                                {
                                    ItemType itemType = (ItemType)dropItem[0];
                                    int itemUid = dropItem[1];
                                    int itemIndex = dropItem[2];
                                    int itemGrade = dropItem[3];
                                    int itemCount = dropItem[4];
                                    lobbyScene.uiRewardItemListMgr.Add(itemType, itemUid, itemIndex, itemGrade, itemCount);
                                }
                            }
                        }
                    }

                }
                else if(stageLevelInfo._type == StageType.special)
                {
                    // For special stages, only the first int-array drop is kept as the single
                    // reward. Once oneRewardIteminfo is set, the remaining entries are skipped.
                    // The base item is null when no UIInventory is present.
                    UIPlayerRewardPoint rewardPoint = (UIPlayerRewardPoint)FindObjectOfType(typeof(UIPlayerRewardPoint));
                    
                    resultData.TryGetValue("insert_item_list", out data);

                    object [] insertItemList = data as object [];
                    if( insertItemList != null )
                    {
                        rewardPoint.oneRewardIteminfo = null;
                        foreach (object value in insertItemList)
                        {
                            if(rewardPoint.oneRewardIteminfo != null) continue;

                            int[] dropItem = value as int[];
                            if(dropItem != null)
                            {
                                ItemType itemType = (ItemType)dropItem[0];
                                int itemUid = dropItem[1];
                                int itemIndex = dropItem[2];
                                int itemGrade = dropItem[3];
                                int itemCount = dropItem[4];

                                RewardItemInformation iteminfo = new RewardItemInformation();

                                InventoryBaseItem baseItem = UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(itemIndex) : null;
                                iteminfo.item = new InventoryGameItem(baseItem, itemType, itemUid, itemIndex, itemGrade, itemCount);

                                iteminfo.open = false;

                                rewardPoint.oneRewardIteminfo = iteminfo;
                            }
                        }
                    }
                }

                CartonGpgHelper.ReportProgress(GameAchievementType.NuubNuub, 100.0f, true);
                Recorder.In.SendDataUpdateQuest();
            }

            /// <summary>
            /// Validates a stage clear against client values. The reply's "data" must be a double
            /// array with at least two entries, [score, gold]. Both are floored and compared with
            /// the client's gold and the client's score for this difficulty. For example, 1234.9
            /// and 1234.4 both become 1234 and match. A mismatch disconnects before any play data
            /// is kept. A missing or differently shaped entry skips the check.
            /// </summary>
            private void onStageClear(Dictionary<string, object> resultData)
            {
                object data = null;
                StageLevelInfo stageLevelInfo = SceneManager.getStageLevelInfo();

                resultData.TryGetValue("data", out data);
                if(data != null)
                {
                    double [] stageInfoArray = data as double [];
                    if(stageInfoArray != null && stageInfoArray.Length >= 2)
                    {
                        int score = Convert.ToInt32(Math.Floor(stageInfoArray[0]));
                        int gold = Convert.ToInt32(Math.Floor(stageInfoArray[1]));

                        int clientScore = 0;
                        int clientGold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameGold);
                        // The client score list is a float array indexed by difficulty. When it is
                        // missing or too short, clientScore stays 0, so any nonzero server score
                        // counts as a mismatch.
                        object clientScoreList = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
                        float [] scoreList = clientScoreList as float [];
                        if(scoreList != null && scoreList.Length > (int)stageLevelInfo._difficulty)
                        {
                            clientScore = Mathf.FloorToInt(scoreList[(int)stageLevelInfo._difficulty]);
                        }

                        if(score != clientScore || gold != clientGold)
                        {
                            NetworkManager.Instance.onDisconnect();
                            return;
                        }
                    }
                }
                
                ScoreManager.KeepPlayData();
                // A special stage always returns to the lobby in reward mode, with the special
                // result flag set. It does not look for a next stage.
                if(stageLevelInfo._type == StageType.special)
                {
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.specialStageResult, true);
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);
                    SceneManager.LoadScene(SceneNames.Lobby);
                    return;
                }

                // Needs an object tagged as the stage that carries a Stage component. When another
                // stage follows, the clear state is reset to none before entering it.
                GameObject pipeLine = GameObject.FindWithTag(c_gameTag.Stage);
                Stage stage = pipeLine.GetComponent<Stage>();                
                if(stage.checkNextStage())
                {
                    if(PlayerStatusManager.Instance != null)
                    {
                        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameStageClearState, StageClearState.none);
                    }
                    stage.enterNextStage();
                }
                else
                {
                    // After the last stage, the highest unlocked difficulty is raised to one above
                    // the cleared one and never lowered. For example, clearing difficulty 1 with a
                    // stored maximum of 1 sets it to 2.
                    int stateDifficulty = (int)stageLevelInfo._difficulty +1;
                    if(PlayerBaseInformationManager.Instance != null && PlayerBaseInformationManager.Instance.maxNormalStageDifficulty < stateDifficulty)
                    {
                        PlayerBaseInformationManager.Instance.maxNormalStageDifficulty = stateDifficulty;
                    }

                    GameAchievementType clearTarget = GameAchievementType.None;
                    // Only easy, normal and hard map to a clear achievement. Any other difficulty
                    // leaves clearTarget at None, and nothing is reported.
                    switch(stageLevelInfo._difficulty)
                    {
                        case StageDifficulty.easy:
                            clearTarget = GameAchievementType.GuardianOfPeace;
                            break;
                        case StageDifficulty.normal:
                            clearTarget = GameAchievementType.HeroOfWorld;
                            break;
                        case StageDifficulty.hard:
                            clearTarget = GameAchievementType.PowerOfBest;
                            break;
                    }

                    if(clearTarget != GameAchievementType.None)
                    {
                        CartonGpgHelper.ReportProgress(clearTarget, 100.0f, true);
                    }

                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);
                    SceneManager.LoadScene(SceneNames.Lobby);
                }
            }


            /// <summary>
            /// The SKU string must match an InAppProductId name exactly, including case, or nothing
            /// happens. The parsed id's integer value is passed to the purchase limit check.
            /// </summary>
            public void onAddCash(Dictionary<string, object> resultData)
            {
                object data = null;

                resultData.TryGetValue("sku_id", out data);
                if(data != null)
                {
                    if(Enum.IsDefined(typeof(InAppProductId), data.ToString()))
                    {
                        InAppProductId idx = (InAppProductId)Enum.Parse(typeof(InAppProductId), data.ToString());

                        PlayerBaseInformationManager.Instance.CheckLimitPurchase((int)idx);

                        switch(idx)
                        {
                            // These four products also trigger a postal reload, which refreshes
                            // the mailbox through onLoadPostal.
                            case InAppProductId.event_ruby_700_g15:
                            case InAppProductId.event_ruby_1450_g30:
                            case InAppProductId.event2_ruby_650_g19:
                            case InAppProductId.event2_ruby_1370_g39:
                            StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.load_postal));
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// The server's "weapon" and "artifact" arrays are only checked for presence. The slot
            /// values written come from what UIInventory shows as equipped. An empty weapon slot is
            /// stored as 0.
            /// </summary>
            public void onSaveUser(Dictionary<string, object> resultData)
            {
                object data = null;
                resultData.TryGetValue("weapon", out data);
                int [] weaponList = data as int [];

                resultData.TryGetValue("artifact", out data);
                int [] artifactList = data as int [];
                // The flag stays true only when every weapon slot and every artifact slot holds an
                // item of grade 5 or higher. Any empty slot, lower grade or missing array clears
                // it. A true flag reports the FiveStar achievement.
                bool hasMaxGradeEquipment = true;

                if(weaponList != null)
                {
                    for(int i = 0; i < Constants.WEAPON_SLOT_COUNT; ++i)
                    {
                        int setValue = 0;
                        InventoryGameItem equip = UIInventory.Instance.GetEquipmentItem(ItemType.weapon, i);
                        if(equip != null)
                        {
                            setValue = equip.uid;
                            if(equip.grade < 5) hasMaxGradeEquipment = false;
                        }
                        else
                        {
                            hasMaxGradeEquipment = false;
                        }

                        PlayerBaseInformationManager.Instance.weaponList[i] = setValue;
                    }
                }
                else
                {
                    hasMaxGradeEquipment = false;
                }

                if(artifactList != null)
                {
                    for(int i = 0; i < Constants.ARTIFACT_SLOT_COUNT; ++i)
                    {
                        // Artifact slots default to -1. An equipped slot stores the item uid. An
                        // empty slot 0 stores 0. An empty higher slot stores 0 if it was already
                        // open (stored value at least 0) or if the user level reaches
                        // USERLEVEL_USE_ARTIFACTSLOT[i]. Otherwise it stays -1.
                        int setValue = -1;
                        InventoryGameItem equip = UIInventory.Instance.GetEquipmentItem(ItemType.artifact, i);
                        if(equip != null)
                        {
                            setValue = equip.uid;
                            if(equip.grade < 5) hasMaxGradeEquipment = false;
                        }
                        else if(i > 0)
                        {
                            hasMaxGradeEquipment = false;

                            if(PlayerBaseInformationManager.Instance.artifactList[i] >= 0)
                            {
                                setValue = 0;
                            }
                            else if(i < Constants.USERLEVEL_USE_ARTIFACTSLOT.Length && ExpContainer.Instance != null && ExpContainer.Instance.GetMyUserLevel() >= Constants.USERLEVEL_USE_ARTIFACTSLOT[i])
                            {
                                setValue = 0;
                            }
                        }
                        else
                        {
                            hasMaxGradeEquipment = false;
                            setValue = 0;
                        }

                        PlayerBaseInformationManager.Instance.artifactList[i] = setValue;
                    }
                }
                else
                {
                    hasMaxGradeEquipment = false;
                }

                if(hasMaxGradeEquipment)
                {
                    CartonGpgHelper.ReportProgress(GameAchievementType.FiveStar, 100.0f, false);
                }

                // When there is no inventory UI, or SendDataAfterSaveEquip returns false, the
                // panel flow is advanced with the "save_user" step.
                if(UIInventory.Instance == null || !UIInventory.Instance.SendDataAfterSaveEquip())
                {
                    UIPanelOpenManager.moveNext("save_user");
                }
            }

            /// <summary>
            /// The item level-up, compound and sell replies are forwarded to their UI singletons.
            /// If that UI is not open, the reply is ignored.
            /// </summary>
            public void onLevelUpItem(Dictionary<string, object> resultData)
            {
                if(UIInventoryWeaponLevelup.Instance == null) return;

                UIInventoryWeaponLevelup.Instance.UpdateLevelupItem(resultData);
            }

            public void onCompoundItem(Dictionary<string, object> resultData)
            {
                if(UIInventoryWeaponCompound.Instance == null) return;

                UIInventoryWeaponCompound.Instance.UpdateCompoundItem();
            }

            public void onSellItem(Dictionary<string, object> resultData)
            {
                if(UIInventorySelling.Instance == null) return;

                UIInventorySelling.Instance.UpdateSellingItem();
            }

            public void onBuyItem(Dictionary<string, object> resultData)
            {
                // TryGetValue sets data to null when the key is absent, so the initial 0 never
                // reaches the null check.
                object data = 0;

                resultData.TryGetValue("buy_index", out data);
                if(data != null)
                {
                    int idx = int.Parse(data.ToString());

                    // The random lobby item purchase only refreshes its UI. Any other index first
                    // goes through the random equipment result check. Only when that returns false
                    // is the purchase limit check run for the index.
                    if(idx == Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM)
                    {
                        UIRandomLobbyItem randomLobbyItem = (UIRandomLobbyItem)FindObjectOfType(typeof(UIRandomLobbyItem));
                        if(randomLobbyItem != null)
                        {
                            randomLobbyItem.UpdateRandomLobbyItemInformation();
                        }
                    }
                    else
                    {
                        if(!PlayerBaseInformationManager.Instance.CheckShopRandomEquipResult(idx, resultData))
                        {
                            PlayerBaseInformationManager.Instance.CheckLimitPurchase(idx);
                        }
                    }
                }
            }

            /// <summary>
            /// "postal" is parsed without a null check, so it must be present. Received items are
            /// shown only when an item box is in the scene. The mail entry is then removed from the
            /// open list.
            /// </summary>
            public void onReceivePostal(Dictionary<string, object> resultData)
            {
                object data = null;
                resultData.TryGetValue("postal", out data);
                int postalId = int.Parse(data.ToString());

                UIPostBoxListManager uiPostBoxListManager = (UIPostBoxListManager)FindObjectOfType(typeof(UIPostBoxListManager));
                UIReceiveItemBox uiReceiveItemBox = (UIReceiveItemBox)FindObjectOfType(typeof(UIReceiveItemBox));

                resultData.TryGetValue("insert_item_list", out data);
                if(data != null && uiReceiveItemBox != null) uiReceiveItemBox.Show(data);

                if(uiPostBoxListManager != null) uiPostBoxListManager.RemovePostBoxListItem(postalId);
            }

            /// <summary>
            /// "add_size" is parsed as a short and added to the inventory size. Cash is lowered
            /// locally by the fixed PRICE_CASH_ADDINVENSLOT rather than by a server value. The
            /// confirmation message formats the added capacity into its text.
            /// </summary>
            public void onPurchaseInventory(Dictionary<string, object> resultData)
            {
                object data = 0;
                resultData.TryGetValue("add_size", out data);
                short addCapacity = short.Parse(data.ToString());

                PlayerBaseInformationManager.Instance.inventorySize += addCapacity;
                UIInventory.Instance.Refresh(true);

                PlayerBaseInformationManager.Instance.cash -= Constants.PRICE_CASH_ADDINVENSLOT;
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);

                string msg = string.Format(Localization.Get(LocalizationTag.SERVER_MESSAGE_20005) , addCapacity);

                UIMessageBox.showOk (msg, Localization.Get (LocalizationTag.UI_MENU_CLOSE), null );
            }

            /// <summary>
            /// The bought character is added locally at level 1, using the index the server
            /// returned, before the character list UI applies the result.
            /// </summary>
            public void onBuyCharacter(Dictionary<string, object> resultData)
            {
                object data = 0;
                resultData.TryGetValue("buy_character", out data);
                int characSlotIdx = int.Parse(data.ToString());

                PlayerCharacter playerCharacter = new PlayerCharacter();
                playerCharacter.index = characSlotIdx;
                playerCharacter.level = 1;
                PlayerBaseInformationManager.Instance.playerCharacList.Add(playerCharacter);

                UICharacterListManager.Instance.ApplyCharacterBuyResult(characSlotIdx);
            }

            public void onLevelUpCharacter(Dictionary<string, object> resultData)
            {
                UICharacterListManager.Instance.ApplyCharacterLevelUpResult(resultData);
            }

            /// <summary>
            /// A slot index in range is set to 0, the value onSaveUser uses for an open but empty
            /// artifact slot. Only the first matching artifact slot UI in the scene is redrawn.
            /// </summary>
            public void onBuyEquipSlot(Dictionary<string, object> resultData)
            {
                object data = 0;
                resultData.TryGetValue("artifact_slot", out data);
                if(data != null)
                {
                    int slot = int.Parse(data.ToString());
                    if(PlayerBaseInformationManager.Instance != null && slot >= 0 && slot < Constants.ARTIFACT_SLOT_COUNT)
                    {
                        PlayerBaseInformationManager.Instance.artifactList[slot] = 0;
                    }

                    UiInventoryEquipmentSlot [] equipmentSlotList = (UiInventoryEquipmentSlot [])FindObjectsOfType(typeof(UiInventoryEquipmentSlot));
                    foreach(var equipmentSlot in equipmentSlotList)
                    {
                        if(equipmentSlot == null || equipmentSlot.type != ItemType.artifact || equipmentSlot.slot != slot) continue;

                        equipmentSlot.UpdateUI();
                        break;
                    }
                }
            }

            /// <summary>
            /// Does nothing on its own. Quest progress under "update_quest" is applied by handling
            /// before dispatch when the packet qualifies.
            /// </summary>
            public void onUpdateQuest(Dictionary<string, object> resultData)
            {

            }

            /// <summary>
            /// "index" and "reward_step" are both parsed without null checks, so both must be
            /// present. The quest is advanced with NextStepQuest using the index.
            /// </summary>
            public void onRequestQuestReward(Dictionary<string, object> resultData)
            {
                object data = 0;
                resultData.TryGetValue("index", out data);
                int idx = int.Parse(data.ToString());
                
                resultData.TryGetValue("reward_step", out data);
                int reward_step = int.Parse(data.ToString());

                Recorder.In.NextStepQuest(idx);
            }

            public void onContinueGame(Dictionary<string, object> resultData)
            {
                PlayerStatusManager.Instance.ApplyContinueGameResult(resultData);
            }

            /// <summary>
            /// Quest values are reset only when a Recorder instance exists.
            /// </summary>
            public void onExitGame(Dictionary<string, object> resultData)
            {
                if(Recorder.In != null)
                {
                    Recorder.In.ResetQuestValue();
                 }
            }

            /// <summary>
            /// The payload string must be set before the in-app purchase starts. Without "data" no
            /// purchase is started.
            /// </summary>
            public void onRequestPayload(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("data", out data);
                if(data != null)
                {
                    EclipseLibManager.Instance.setPayload(data.ToString());
                    EclipseLibManager.Instance.startInAppBuyItem();
                }
            }

            public void onSaveAccount(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("email", out data);
                // Only the "user" entry decides the branch below.
                resultData.TryGetValue("user", out data);
                if(data != null)
                {
                    // When a user entry is returned, its id, plus a name, exp and cash if present,
                    // fill the first entry of the box's infos before the box is shown. The box is
                    // shown only if it is in the scene.
                    UISignFacebookBox uiFB = (UISignFacebookBox)FindObjectOfType(typeof(UISignFacebookBox));
                    if(uiFB != null)
                    {
                        UISignFbInfo uiSignFbInfo = new UISignFbInfo();

                        uiSignFbInfo.userId = int.Parse(data.ToString());

                        resultData.TryGetValue("user_name", out data);
                        if(data != null)
                        {
                            uiSignFbInfo.userName = data.ToString();
                        }

                        resultData.TryGetValue("exp", out data);
                        if(data != null)
                        {
                            uiSignFbInfo.exp = int.Parse(data.ToString());
                        }

                        resultData.TryGetValue("cash", out data);
                        if(data != null)
                        {
                            uiSignFbInfo.cash = int.Parse(data.ToString());
                        }

                        uiFB.infos[0] = uiSignFbInfo;

                        uiFB.Show();
                    }
                }
                else
                {
                    // With no user entry, success is shown and the current USER_ID is recorded as
                    // the linked account id.
                    UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_SIGNFACEBOOKDONE), Localization.Get(LocalizationTag.UI_MENU_OK), null);
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.facebookLinkedUserId, PlayerBaseInformationManager.Instance.USER_ID);
                    UIOption uiOption = (UIOption)FindObjectOfType(typeof(UIOption));
                    if(uiOption != null) uiOption.UpdateAccountSaveGuidanceLabel();
                }
            }

            /// <summary>
            /// The returned user id is always recorded as the linked id. If it differs from the
            /// stored user id, local data is reset, and then the new id is set and saved. The
            /// reconnect message closes with networkErrorExit. A matching id only shows success and
            /// refreshes the option label.
            /// </summary>
            public void onLoadAccount(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("user", out data);
                if(data != null)
                {
                    int userId = int.Parse(data.ToString());
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.facebookLinkedUserId, userId);

                    if(userId != PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.userId))
                    {
                        CartonUnityHelper.ResetLocalData(true);

                        int curId = int.Parse(data.ToString());
                        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.userId, curId);
                        PlayerStatusManager.Instance.SaveData();

                        UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_RECONNECT), Localization.Get(LocalizationTag.UI_MENU_OK), UIMessageBox.networkErrorExit);
                    }
                    else
                    {
                        UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_SIGNFACEBOOKDONE), Localization.Get(LocalizationTag.UI_MENU_OK), null);
                        UIOption uiOption = (UIOption)FindObjectOfType(typeof(UIOption));
                        if(uiOption != null) uiOption.UpdateAccountSaveGuidanceLabel();
                    }
                }
            }

            /// <summary>
            /// Applies the new ad count, as onLoadPlayInfo does, and shows any reward items when an
            /// item box is in the scene.
            /// </summary>
            public void onProcessAd(Dictionary<string, object> resultData)
            {
                object data;
                resultData.TryGetValue("ad_count", out data);
                if(data != null)
                {
                    PlayerBaseInformationManager.Instance.adCount = int.Parse(data.ToString());
                    AdvertisementManager advertisementManager = (AdvertisementManager)FindObjectOfType(typeof(AdvertisementManager));
                    if(advertisementManager != null) advertisementManager.CheckButtonEnable();
                }

                UIReceiveItemBox uiReceiveItemBox = (UIReceiveItemBox)FindObjectOfType(typeof(UIReceiveItemBox));
                resultData.TryGetValue("insert_item_list", out data);
                if(data != null && uiReceiveItemBox != null) uiReceiveItemBox.Show(data);
            }
        #endregion
    }
}
