/*
 * Builds a running stage over time. After the level loads it picks the stage data for the current
 * level, then schedules stage pieces in batches by turning meter offsets into delays, while
 * FixedUpdate advances curMeter at a constant rate. When the element list runs out, or
 * GM_StageClear forces it, an end sequence records the result, grants rewards and moves to the
 * next level's load page or back to the lobby. It also keeps a numbered registry of NPCs so that a
 * wide-area hit can reach every active one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;

/// <summary>
/// 스테이지.
/// 스테이지 조각들을 로딩하여 스테이지를 구성하는 주체.
/// </summary>
public class Stage : BaseSpawner {
	[HideInInspector]public string loadStageName;
	public StagePiece StagePiecePrefab;

    /// <summary>
    /// Distance run so far, grown by FixedUpdate while canRun is true and set back to 0 by
    /// checkNextStage.
    /// </summary>
    [HideInInspector]public float curMeter = 0;

    /// <summary>
    /// Meter offset inside the current batch where the next piece goes; loadStagePiece turns it
    /// into a delay and resets it to 0 when a batch closes.
    /// </summary>
    int nextMeter = 0;
    /// <summary>
    /// Index into loadData.elementList of the first element that the next loadStagePiece call will
    /// schedule.
    /// </summary>
    int curSequence = 0;
	/// <summary>
	/// Elements waiting to be spawned, queued in schedule order and taken off one by one by
	/// createStagePiece.
	/// </summary>
	[HideInInspector]private Queue<StageElement> stageInfo;

    [SerializeField] public StageData loadData;

	[HideInInspector]public string curStagePieceName;

	/// <summary>
	/// Assigned only when OnEnable runs in the InGame scene, so it stays null elsewhere.
	/// </summary>
	InGameScene _sceneMgr;


    private List<R_NpcInStage>  R_AllNpcListInStage;
    int nNpcCountInStage;

	IEnumerator OnLevelWasLoaded()
	{
        // Set before any yield so that Start, which runs while this coroutine is waiting on
        // pooling, does not call Proc a second time.
        execProc = true;

        yield return StartCoroutine(ObjectPoolManager.InGamePooling());

        StageLevelInfo _stageInfo = SceneManager.getStageLevelInfo().Copy();

		// A free-play level looks up its stage data as a normal level; only this copy is changed,
		// so requestStageEndNetwork still sees freePlay on the level info.
		if(_stageInfo._type == StageType.freePlay) {
			_stageInfo._type = StageType.normal;
		}

		StageData nextStageData = StageContainer.Instance.getStage(_stageInfo);

		// Proc returns at once when loadData is null, so Load must come before it.
		Load(nextStageData);

		Recorder.In.setStageLevelInfo();
        CartonGpgHelper.SetStageLevelInfo();

        R_NpcStatusContainer.Instance.setNextStage(_stageInfo);
        
		Proc();
	}

	protected override void OnEnable() {
		base.OnEnable();

		// isInit makes the setup below run on the first enable only, not on each re-enable.
		if(!isInit) {
			isInit = true;

			// Without a piece prefab the scene-manager lookup is skipped and _sceneMgr stays null.
			if(null == StagePiecePrefab)
			{				
				return;
			}

			GameObject obj = GameObject.FindGameObjectWithTag(c_gameTag.Utill);

			// The Utill-tagged lookup is replaced by the Scene-tagged object in the InGame scene,
			// and only there is the InGameScene component read.
			if(Application.loadedLevelName.CompareTo(SceneNames.InGame.ToString()) == 0) {
				obj = GameObject.FindGameObjectWithTag(c_gameTag.Scene);

				_sceneMgr = obj.GetComponent<InGameScene>();
			}
		}
	}
    // Use this for initialization
    void Start () {
        // Proc only runs here when OnLevelWasLoaded has not already started it.
        if (false == execProc)
        {
            Proc();
        }
	}
	
	public void Proc()
	{
		// Nothing is built until Load has supplied stage data.
		if(loadData == null) {
			return;
		}

		execProc = true;

		// The first batch starts at the data's own offset; later batches start at 0.
		nextMeter = loadData.FirstStagePieceMeter;

		stageInfo = new Queue<StageElement>();

		makeStageInScene();
	}

	public void stageEnd(bool isStageEnd = true) {
        // Started by name so the end sequence runs as a coroutine; GM_StageClear's
        // StopAllCoroutines stops any earlier one before it calls this again.
        StartCoroutine("stageEndDirection", isStageEnd);
	}

    IEnumerator stageEndDirection(bool isStageEnd = true) {
        // A normal clear waits 2.5 s, plays the clear direction, waits 4 s, then finishes; a
        // forced end (false) skips straight to the finish.
        if (isStageEnd)
        {
			yield return new WaitForSeconds(2.5f);

			StageClearDirection directionComponent = FindObjectOfType<StageClearDirection>();
			directionComponent.directionStart();

			yield return new WaitForSeconds(4f);
		}
        requestStageEndNetwork();
    }

	void requestStageEndNetwork() {
		StageLevelInfo stageLevelInfo = SceneManager.getStageLevelInfo();

		// Free play leaves for the lobby at once, with no record, pool clearing or reward.
		if(stageLevelInfo._type == StageType.freePlay) {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitFreePlay);
			enterLobby();
			return;
		}

		ObjectPool.Record(stageLevelInfo._type
                        , stageLevelInfo._difficulty
                        , stageLevelInfo._level);

		ObjectPool.Clear();
		ManagedAssetManager.CachingClear();

		// All tweens are paused, killed and their cache cleared before the scene change.
		DOTween.Validate();
		DOTween.PauseAll();
		DOTween.KillAll(false);
		DOTween.ClearCachedTweens();

		// 스테이지 스테이지레벨별 보상 획득 
		StageRewardElement stageRewardElement = StageRewardXml.GetStageReward(stageLevelInfo._type, stageLevelInfo._difficulty, stageLevelInfo._level);
		// When no reward is defined for this level, nothing is added.
		if(stageRewardElement != null) {
			int rewardBoxIndex = stageRewardElement.reward_item;
			// Unity's integer Random.Range leaves out its upper bound, so gold falls in [min_gold,
			// max_gold) and exp likewise.
			int gold = UnityEngine.Random.Range(stageRewardElement.min_gold, stageRewardElement.max_gold);
			int exp = UnityEngine.Random.Range(stageRewardElement.min_exp, stageRewardElement.max_exp);

			PlayerBaseInformationManager.Instance.stageRewardItemList.Add(rewardBoxIndex);
			PlayerBaseInformationManager.Instance.stageRewardExp += exp;
			PlayerBaseInformationManager.Instance.stageRewardGold += gold;
		}

		ScoreManager.KeepPlayData();

		if(stageLevelInfo._type == StageType.special) {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.specialStageResult, true);
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);

            SceneManager.LoadScene(SceneNames.Lobby);
		} else {        
			// The Stage is looked up again by tag, and checkNextStage/enterNextStage are called on
			// that instance.
			GameObject _stage = GameObject.FindWithTag(c_gameTag.Stage);
			Stage st = _stage.GetComponent<Stage>();
		
				// checkNextStage already moves the level info forward by one when it returns true,
				// so the load page opens the next level.
				if(st.checkNextStage()) {
                    if (PlayerStatusManager.Instance != null)
                    {
                        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameStageClearState, StageClearState.none);
                    }
					st.enterNextStage();
				} else {

                    // Clearing the final level of a difficulty unlocks the next one; the saved
                    // maximum only grows, so replaying an easier difficulty never lowers it.
                    int nextDifficulty = (int)stageLevelInfo._difficulty + 1;
                    if (PlayerBaseInformationManager.Instance != null && PlayerBaseInformationManager.Instance.maxNormalStageDifficulty < nextDifficulty)
                    {
                        PlayerBaseInformationManager.Instance.maxNormalStageDifficulty = nextDifficulty;
                        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.maxNormalStageDifficulty, PlayerBaseInformationManager.Instance.maxNormalStageDifficulty);
                        PlayerStatusManager.Instance.SaveData();
                    }

                    GameAchievementType achievementType = GameAchievementType.None;
                    // Difficulties other than easy, normal and hard report no achievement.
                    switch (stageLevelInfo._difficulty)
                    {
                        case StageDifficulty.easy:
                            achievementType = GameAchievementType.GuardianOfPeace;
							break;
                        case StageDifficulty.normal:
                            achievementType = GameAchievementType.HeroOfWorld;
							break;
                        case StageDifficulty.hard:
                            achievementType = GameAchievementType.PowerOfBest;
							break;
                    }

                    if (achievementType != GameAchievementType.None)
                    {
                        CartonGpgHelper.ReportProgress(achievementType, 100f);
                    }
                    

                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);

                    SceneManager.LoadScene(SceneNames.Lobby);
				}
		}
	}
        

	/// <summary>
	/// Stops and zeroes the meter in every case. With STAGE_MAX_COUNT of 5 and level 4, 4 + 1 &gt;=
	/// 5 returns false; with level 3 the level becomes 4 and is passed to
	/// SceneManager.LoadStageInfo.
	/// </summary>
	public bool checkNextStage() {
		stopMeter();
		curMeter = 0;

		StageLevelInfo stageLevelInfo = SceneManager.getStageLevelInfo();

		if(stageLevelInfo._level + 1 >= Constants.STAGE_MAX_COUNT) {
			return false;
		}

		stageLevelInfo._level++;

		SceneManager.LoadStageInfo(stageLevelInfo);
		
		return true;
	}
	
	public void enterNextStage() {
		// Calls setSpawnEngine(true) on each R_GeneralSpawner before the load page replaces the
		// scene.
		stopSpawner();
		
		SceneManager.LoadScene(SceneNames.LoadPage);
	}

	public void enterLobby() {

		DOTween.Validate();
		DOTween.PauseAll();
		DOTween.KillAll(false);
		DOTween.ClearCachedTweens();

		stopSpawner();
		SceneManager.LoadScene(SceneNames.Lobby);
	}
	
	private void stopSpawner() {
		R_GeneralSpawner[] spawnerArr = FindObjectsOfType<R_GeneralSpawner>();
		for(int i = 0; i < spawnerArr.Length; i++) {
			spawnerArr[i].setSpawnEngine(true);
		}
	}


	/// <summary>
	/// 스테이지를 생성한다.
	/// </summary>
	private void makeStageInScene() {
        // The meter is held while pieces are scheduled and started again afterwards.
        stopMeter();

		loadStagePiece();
		
        startMeter();

		// 최초 입장 세팅
		LobbyItemManager.markFirstEnterance();
	}

    void FixedUpdate()
    {
        if (canRun == false) {
            return;
        }

        // In FixedUpdate, Time.deltaTime gives the fixed step, so with a weight of 10 and a 0.02 s
        // step curMeter gains 0.2 m per call.
        float m = Constants.METER_WIEGHT * Time.deltaTime;

        curMeter += m;
	  
	}

    bool canRun = true;
    public void stopMeter() {
        canRun = false;
    }

    public void startMeter() {
        canRun = true;
    }

	public void loadStagePiece() {
		StageElement[] elements = loadData.elementList;
		// With every element already used, the stage ends; the loop below then schedules nothing.
		if(curSequence == elements.Length) {
			stageEnd();
		}

		// Each element is delayed by nextMeter / weight seconds. With offset 0, weight 10 and
		// lengths 30, 20, 1, pieces come at 0 s, 3 s and 5 s, and the length-1 element closes the
		// batch.
		for(int i = curSequence; i < elements.Length; i++) {
			StageElement element = elements[i];
			stageInfo.Enqueue(element);
			float createTime = (float)nextMeter / (float)Constants.METER_WIEGHT;
			StartCoroutine(createStagePiece(createTime, i));
			nextMeter += element.lengthMeter;

			if(element.lengthMeter == 0 || element.lengthMeter == 1) {			
				// The next batch starts after this element; when none is left, the next call
				// ends the stage.
				curSequence = i + 1;
				nextMeter = 0;
				break;
			}
		}
	}


	public void Load(StageData data)
	{
		loadStageName = data.name;
		loadData = data;
	}
	
	/// <summary>
	/// Each call spawns one piece after its delay, parents it to this stage and hands it its data
	/// and sequence index.
	/// </summary>
	public IEnumerator createStagePiece(float waitTime, int sequence) {
		yield return new WaitForSeconds(waitTime);

		// Takes the oldest queued element instead of indexing by sequence, so pieces pair with
		// elements in the order their waits finish.
		StageElement data = stageInfo.Dequeue();

		StagePiece obj = StagePiecePrefab.Spawn();

		obj.name = "StagePiece_" + data.stagePieceName;
		obj.transform.parent = this.transform;

		obj.manager = this;
		
		StagePieceData stagePieceSpawner = null;
		// An unknown piece name leaves stagePieceSpawner null, and that null is passed on to
		// obj.Load.
		StagePieceContainer.Instance.Elements.TryGetValue(data.stagePieceName, out stagePieceSpawner);

		obj.Load(stagePieceSpawner,sequence);
		obj.Proc();

		                          
	    curStagePieceName = data.stagePieceName;
	}


    
	
	/// <summary>
	/// Forces a clear: stops pending piece spawns and any running end sequence, closes every child
	/// piece, then ends the stage without the clear direction.
	/// </summary>
	public void GM_StageClear()
	{
        ScoreManager.AddOnePlayDataScore();

        StopAllCoroutines();

        StringBuilder meg = new StringBuilder();
        meg.AppendFormat("{0} child count {1}",name,transform.childCount);
        meg.AppendLine();
        StagePiece[] pieces = GetComponentsInChildren<StagePiece>();
        foreach (StagePiece piece in pieces)
        {
            meg.AppendFormat("Close : {0}",piece.name);            
            meg.AppendLine();
            piece.Close();
        }
        
        stageEnd(false);
          
	}

    #region R_Data

    /// <summary>
    /// 스테이지에 NPC를 등록하고 번호를 부여한다.
    /// </summary>
    /// <param name="_npcStatus">NPC 상태</param>
    /// <returns>스테이지 내 NPC 번호</returns>
    public int R_registNpc(R_NpcStatus _npcStatus)
    {
        // The list is created on first registration.
        if (null == R_AllNpcListInStage)
        {
            R_AllNpcListInStage = new List<R_NpcInStage>();
        }

        R_NpcInStage npcInStage = new R_NpcInStage();
        // Numbers come from a running counter starting at 0 and are never reused, even after
        // R_OutNpc removes an entry.
        npcInStage.npcNumInStage                = nNpcCountInStage;
        npcInStage.npcStatus                    = _npcStatus;

        R_AllNpcListInStage.Add(npcInStage);

        int returnNumber = nNpcCountInStage;
        nNpcCountInStage++;

        return returnNumber;

    }

    /// <summary>
    /// 스테이지에서 NPC를 제거한다.
    /// </summary>
    /// <param name="npcNumInStage">스테이지 내 NPC 번호</param>
    public void R_OutNpc(int npcNumInStage)
    {
        // Removes the first entry with a matching number; a number that is not present leaves the
        // list unchanged.
        for (int i = 0; i < R_AllNpcListInStage.Count; i++)
        {
            if (null == R_AllNpcListInStage[i])
                continue;

            if (R_AllNpcListInStage[i].npcNumInStage == npcNumInStage)
            {
                R_AllNpcListInStage.RemoveAt(i);

                break;
            }
        }
    }

    /// <summary>
    /// 스테이지의 활성화된 모든 NPC에 광역데미지 부여
    /// </summary>
    /// <param name="wideAreaDamage">광역 데미지</param>
    public void R_AllNpcDamaged(float wideAreaDamage)
    {
        // Without any registered NPC this does nothing.
        if (null == R_AllNpcListInStage || R_AllNpcListInStage.Count == 0)
        {
            return;
        }

        for (int i = 0; i < R_AllNpcListInStage.Count; i++)
        {
            if (null == R_AllNpcListInStage[i])
            {
                continue;
            }

            // 타겟이 없으면 넘어간다.
            if (null == R_AllNpcListInStage[i].npcStatus)
            {
                continue;
            }

            // Disabled NPCs stay registered but take no damage.
            if (!R_AllNpcListInStage[i].npcStatus.gameObject.activeSelf)
            {
                continue;
            }

            R_AllNpcListInStage[i].npcStatus.Hurt(wideAreaDamage);

            // Called once for each NPC that was hurt.
            StoreHouse.In.vacateBulletHouse();
        }
    }

    #endregion
}
