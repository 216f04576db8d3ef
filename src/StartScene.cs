/*
 * Runs the title screen. Awake prepares tweening, loads saved player status (or applies one
 * restored from a Google Play saved game), sets up options and starts the title music; Start
 * initializes Google Play Games, shows the version and, once terms are accepted, fades out a black
 * cover. That fade hands off to a fade loop that blinks the start widget without end. The start
 * button copies saved values into PlayerBaseInformationManager, recharges AP by elapsed time,
 * saves and opens the lobby; other handlers cover nickname entry, network errors, quitting and
 * wiping local data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using NetworkModule;
using DG.Tweening;

/// <summary>
/// 시작 화면 씬.
/// </summary>
public class StartScene : MonoBehaviour
{
	public delegate void NetworkDelegate(Dictionary<string, object> recvData);

	/// <summary>
	/// Full-screen cover that is shown in Awake and faded out by doHideBlackSprite.
	/// </summary>
	public UISprite blackSprite;

    public UIWidget startWidget;

    public UILabel appBundleVersionLabel;
    /// <summary>
    /// Hidden in Start and shown again only when setConnectionStateLabelText writes to it.
    /// </summary>
    public UILabel connectionStateLabel;

    public GameObject resetLocalDataButton;
    public GameObject userNameInputPanel;
    public GameObject termsAndConditionsPanel;

	UIOption _uiOption;

    void Awake() {
        NGUITools.SetActive(resetLocalDataButton, false);

        // DOTween
        GameObject doTween = GameObject.Find("[DOTween]");
        // DOTween is initialized only when no "[DOTween]" object exists yet, with room for 100
        // tweeners and 5 sequences.
        if(doTween == null) {
            DG.Tweening.DOTween.Init(null, null, null).SetCapacity(100, 5);
        }

        var playerStatus = PlayerStatusManager.Instance;
		playerStatus.LoadData();
        // A restore from saved games is applied once: the flag and the loaded status are cleared
        // after use so a later visit reads local data again.
        if (GoogleSaveGame.instance.resetFromSaveGames == false)
        {
            playerStatus.LoadData();
        }
        else
        {
            GoogleSaveGame.instance.resetFromSaveGames = false;

            if (GoogleSaveGame.instance._loadedStatus != null)
            {
                playerStatus.SetStatus(GoogleSaveGame.instance._loadedStatus);
                GoogleSaveGame.instance._loadedStatus = null;
            }
        }

		// The options UI is optional in this scene.
		_uiOption = FindObjectOfType<UIOption>();
		if(_uiOption != null) {
			_uiOption.Initialize();
		}

		if(blackSprite != null) {
			NGUITools.SetActive(blackSprite.gameObject, true);
		}

        BgmFileNames[] bgmFileNames = null;
        bgmFileNames = new BgmFileNames[1];
        CartonUnityHelper.MasterAudioCreatePlayList(BgmPlayListNames.startBGM, bgmFileNames);
        CartonUnityHelper.PlayBgm(BgmPlayListNames.startBGM, 0);
    }

    void Start() {

        // Runs before CartonGpgHelper.SignIn below, so the platform is configured when the silent
        // sign-in starts.
        initializeGooglePlay();

        // 앱번들 버전 표시
        if (appBundleVersionLabel != null)
        {
            // Shows the label as "Ver. " + version + "." + versionCode.
            StringBuilder sb = new StringBuilder();
            sb.Append("Ver. ");
            sb.Append(CurrentBundleVersion.version);
            sb.Append(".");
            sb.Append(CurrentBundleVersion.versionCode);
            appBundleVersionLabel.text = sb.ToString();
        }

        // 시작시 네트워크 연결 라벨 숨김
        if (connectionStateLabel != null)
        {
            NGUITools.SetActive(connectionStateLabel.gameObject, false);
        }

        UILoading.Show(false);

        CartonGpgHelper.SignIn(isSilentMode: true);


        bool isTermsAndConditionsOk = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.termsAndConditionsOk);
        // The terms panel is shown only for Korean; other languages are marked as accepted and go
        // straight on. While the panel is shown, the fade starts only when StartUI is called.
        if (isTermsAndConditionsOk == false)
        {
            if (CartonUnityHelper.LanguageSetting().Equals(ApplyLocalization.Korean.ToString()))
            {
                NGUITools.SetActive(termsAndConditionsPanel, true);
            }
            else
            {
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.termsAndConditionsOk, true);
                StartUI();
            }
        }
        else
        {
            StartUI();
        }

    }

    private void initializeGooglePlay()
    {
        // NOTE: GPGSv2를 사용하기 위해서는 반드시 아래 코드를 사용해서 초기화해야 한다.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .EnableSavedGames().Build();
        // Configures the platform with saved games enabled, then activates it as the Social
        // platform.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        // 로그 출력이 필요할 때 사용, 출시에서는 주석처리
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // active the platform
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// 타이틀 씬 시작.
    /// </summary>
    public void StartUI()
    {
        // Hides the terms panel in case it was open, then starts the fade out of the black cover.
        NGUITools.SetActive(termsAndConditionsPanel, false);

        StartCoroutine("doHideBlackSprite");
    }

    /// <summary>
    /// 1초 후에 씬을 시작한다.
    /// </summary>
    public void WaitAndStartUI()
    {
        // Started by name with a one-second delay before StartUI.
        StartCoroutine("doWaitAndStartUI", 1f);
    }

    IEnumerator doWaitAndStartUI(float time)
    {
        yield return new WaitForSeconds(time);

        StartUI();
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            // The calls short-circuit: while loading is shown, or as soon as one message-box check
            // returns true, Escape does nothing more; otherwise a quit confirmation opens.
            if (UILoading.IsShow() || UIMessageBox.CheckAndHide() || UIMessageBoxIconAmount.CheckAndHide()) {
                return;
            }

            UIMessageBox.showOkCanel(Localization.Get(LocalizationTag.UI_MESSAGE_GAMEQUIT), Localization.Get(LocalizationTag.UI_MENU_OK), Localization.Get(LocalizationTag.UI_MENU_CANCEL), gameQuit);
        }
    }

    void gameQuit() {
        Application.Quit();
    }

    public void setConnectionStateLabelText(string value)
    {
        // No-op when the label is not assigned; otherwise it becomes visible with the given text.
        if (connectionStateLabel == null)
        {
            return;
        }

        NGUITools.SetActive(connectionStateLabel.gameObject, true);
        connectionStateLabel.text = value;
    }

    /// <summary>
    /// Takes the cover from alpha 1 to 0 over one second, then starts the start-widget blink.
    /// </summary>
    IEnumerator doHideBlackSprite() {
        if (blackSprite == null) {
            yield break;
        }

        blackSprite.alpha = 1f;
        
        float timeTick = 1f;

        float endTime = Time.time + timeTick;
        float leftTime = endTime - Time.time;

        while (leftTime > 0f) {
            // leftTime / timeTick falls from 1 to 0; with 0.3 s left, alpha is 0.3.
            blackSprite.alpha = Mathf.Clamp01(leftTime / timeTick);

            yield return null;

            leftTime = endTime - Time.time;
        }

        // Set to exactly 0, since the last frame inside the loop can leave a small positive alpha.
        blackSprite.alpha = 0f;

        // _startWidgetFlag is false at first, so the blink begins by fading the widget out.
        StartCoroutine("doFadeStartWidget", _startWidgetFlag);
    }

    public void OnStartGameButtonClick() {

        // The shared player info is reset before being refilled from saved status.
        PlayerBaseInformationManager.Instance.reset();
        
        
        // The pressed button is hidden for the rest of this scene.
        if (UIButton.current != null) {
            NGUITools.SetActive(UIButton.current.gameObject, false);
        }

        PlayerBaseInformationManager.Instance.exp = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.exp);
        PlayerBaseInformationManager.Instance.cash = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.cash);
        PlayerBaseInformationManager.Instance.gold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gold);
        PlayerBaseInformationManager.Instance.inventorySize = (short)PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.inventorySize);
        PlayerBaseInformationManager.Instance.maxNormalStageDifficulty = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.maxNormalStageDifficulty);

        int nextAp = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.ap);
        double leftTick = 0;

        // AP is recharged only when below the cap. With a 300 s charge interval and 700 s since
        // the last use, 2 AP are added and 100 s are left over.
        if (nextAp < Constants.COUNT_AP_MAX)
        {
            double lastApUseTime = PlayerStatusManager.Instance.getValue<double>(PlayerStatusManager.PlayerStatus.apLastUseTime);
            double elapsedTick = CartonUnityHelper.ConvertToUnixTimeStampKorea(DateTime.UtcNow.AddHours(9)) - lastApUseTime;

            int addApCount = (int)(elapsedTick/Constants.TIME_SECOND_AP_CHARGE);
            if (addApCount > 0)
            {
                nextAp += addApCount;
            }

            // Reaching the cap drops the leftover and stores 0 as the last-use time.
            if (nextAp >= Constants.COUNT_AP_MAX)
            {
                nextAp = Constants.COUNT_AP_MAX;
                lastApUseTime = 0d;
            }
            else
            {
                leftTick = elapsedTick % Constants.TIME_SECOND_AP_CHARGE;
                // The last-use time is moved back by the leftover, so partial progress toward the
                // next AP carries over; in the example it becomes now minus 100 s.
                lastApUseTime = CartonUnityHelper.ConvertToUnixTimeStampKorea(DateTime.UtcNow.AddHours(9)) - leftTick;

                
            }

            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.apLastUseTime, lastApUseTime);
        }

        // Applied whether or not a recharge happened, then saved together with the updated
        // last-use time.
        PlayerBaseInformationManager.Instance.AP = nextAp;

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.ap, PlayerBaseInformationManager.Instance.AP);
        PlayerStatusManager.Instance.SaveData();

        // Only set when part of an interval is pending: the current local timestamp plus the time
        // still missing, 200 s in the example.
        if (leftTick > 0)
        {
            PlayerBaseInformationManager.Instance.ApChargeTime = CartonUnityHelper.ConvertToUnixTimeStamp(System.DateTime.Now) + (Constants.TIME_SECOND_AP_CHARGE - leftTick);
        }

        // 아이템 정보 설정
        PlayerBaseInformationManager.Instance.playerCharacList = PlayerStatusManager.Instance.getValue<List<PlayerCharacter>>(PlayerStatusManager.PlayerStatus.playerCharacterList);

        // The last item uid is loaded before the inventory list is read.
        PlayerBaseInformationManager.Instance.LoadItemLastUid();

        PlayerBaseInformationManager.Instance.inventory = PlayerStatusManager.Instance.getValue<List<PlayerInventory>>(PlayerStatusManager.PlayerStatus.inventory);

        PlayerBaseInformationManager.Instance.weaponList = PlayerStatusManager.Instance.getValue<int[]>(PlayerStatusManager.PlayerStatus.weaponSlots);
        PlayerBaseInformationManager.Instance.artifactList = PlayerStatusManager.Instance.getValue<int[]>(PlayerStatusManager.PlayerStatus.artifactSlots);

        PlayerBaseInformationManager.Instance.lobbyItem = PlayerStatusManager.Instance.getValue<Dictionary<int, int>>(PlayerStatusManager.PlayerStatus.lobbyItems);

        PlayerBaseInformationManager.Instance.questList = PlayerStatusManager.Instance.getValue<Dictionary<int, UserQuest>>(PlayerStatusManager.PlayerStatus.quests);
        // Each saved quest's step and value is replayed into Recorder.
        foreach (KeyValuePair<int, UserQuest> pair in PlayerBaseInformationManager.Instance.questList)
        {
            Recorder.In.loadProgressQuest(pair.Key, pair.Value.currentStep, pair.Value.questValue, false);
        }

        PlayerBaseInformationManager.Instance.maxScores = PlayerStatusManager.Instance.getValue<int[]>(PlayerStatusManager.PlayerStatus.maxScores);
        PlayerBaseInformationManager.Instance.lastLimitedPurchaseTimeInfos = PlayerStatusManager.Instance.getValue<Dictionary<int, DateTime>>(PlayerStatusManager.PlayerStatus.lastLimitedPurchaseTimeInfos);

        PlayerBaseInformationManager.Instance.LoadPostalLastUid();
        PlayerBaseInformationManager.Instance.postalList = PlayerStatusManager.Instance.getValue<Dictionary<int, Postal>>(PlayerStatusManager.PlayerStatus.postals);

        PlayerBaseInformationManager.Instance.LoadRankingLastUid();


		// Tells the lobby to open in its normal state.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.lobby);

        SceneManager.LoadScene(SceneNames.Lobby);
    }


    /// <summary>
    /// Direction of the next blink half: false fades out, true fades in; flipped after each half.
    /// </summary>
    bool _startWidgetFlag = false;
	/// <summary>
	/// Runs a one-second fade in the given direction, then flips the flag and starts itself again,
	/// so the widget blinks for as long as this object runs coroutines.
	/// </summary>
	IEnumerator doFadeStartWidget(bool flag) {
        if (startWidget == null) {
            yield break;
        }

        if(flag) {
            startWidget.alpha = 0f;
        }
        else {
            startWidget.alpha = 1f;
        }

        float timeTick = 1f;

        float endTime = Time.time + timeTick;
        float leftTime = endTime - Time.time;

        while (leftTime > 0f) {
            if(flag) {
                // Fading in, alpha is 1 minus the remaining fraction: with 0.3 s left it is 0.7.
                startWidget.alpha = 1f - Mathf.Clamp01(leftTime / timeTick);
            }
            else {
                startWidget.alpha = Mathf.Clamp01(leftTime / timeTick);
            }

            yield return null;

            leftTime = endTime - Time.time;
        }

        // The end alpha is set exactly, as in doHideBlackSprite.
        if(flag) {
            startWidget.alpha = 1f;
        }
        else {
            startWidget.alpha = 0f;
        }

        _startWidgetFlag = !_startWidgetFlag;

        StartCoroutine("doFadeStartWidget", _startWidgetFlag);

    }

    /// <summary>
    /// "시작하기" 버튼을 누르면 사용자 이름 입력 패널을 출력한다.
    /// </summary>
    public void ShowInputPanel()
    {
        NGUITools.SetActive(userNameInputPanel, true);
    }

    /// <summary>
    /// 사용자 이름 입력 패널의 "보내기" 버튼을 클릭하면 닉네임을 서버로 보낸다.
    /// </summary>
    public void OnUserNameSendButtonClick()
    {
        // When no "UserName" object is found, the previously stored USER_NAME is checked and sent.
        GameObject userNameInputBox = GameObject.Find("UserName");
        if(userNameInputBox != null)
        {
            PlayerBaseInformationManager.Instance.USER_NAME = userNameInputBox.GetComponent<UIInput>().value;
        }

        // A name that fails the length check is not sent.
        if (CartonUnityHelper.IsCorrectUserNickNameLength(PlayerBaseInformationManager.Instance.USER_NAME) == false)
        {
            return;
        }

        Dictionary<string, object> sendMsg = new Dictionary<string, object>();
        sendMsg.Add("user_name", PlayerBaseInformationManager.Instance.USER_NAME);

        // Sends the name under the key "user_name" with the id_check packet.
        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.id_check, sendMsg));
    }

    public void AlertNetworkError() {
        // Retry and end go to UIMessageBox's network-error handlers.
        UIMessageBox.showOkCanel("NetworkError", Localization.Get(LocalizationTag.UI_MENU_RETRY), Localization.Get(LocalizationTag.UI_MENU_END), UIMessageBox.networkErrorRetry, UIMessageBox.networkErrorExit);
    }

    public void OnNetworkErrorExitButton() {
        SceneManager.LoadScene(SceneNames.CARTONScene);
    }
    
    public void onStoreButtonClick() {

    }

    /// <summary>
    /// Deletes all saved status, loads it again and resets the shared player info before confirming
    /// to the user.
    /// </summary>
    public void OnResetLocalDataButtonClick() {
        PlayerStatusManager.Instance.deleteAllData();
        PlayerStatusManager.Instance.LoadData();
        PlayerBaseInformationManager.Instance.reset();

        UIMessageBox.showOk("Local data has been cleared.", Localization.Get(LocalizationTag.UI_MENU_OK));
    }
}
