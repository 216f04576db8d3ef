/*
 * Fills the end-of-stage reward panel. Start reads the current stage's type to decide whether the
 * normal or the special info group is shown, and Show relies on that decision to start one of two
 * coroutines. The normal path fills the exp, gold, score, combo, chain-kill, bonus and total
 * labels from the player-status store and starts the exp bar animation on the sibling
 * UIRewardExpIncreaseFx. It may then open the new-ranking name box, and at the end it opens every
 * reward item in the list manager. The special path shows one reward item and a success or failure
 * image, and Hide and OnDisable stop whichever coroutine is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPlayerRewardPoint : MonoBehaviour
{
    /// <summary>
    /// Keys for SetLabelValue; COUNT has no label.
    /// </summary>
    public enum ScoreType
    {
        exp = 0,
        expBonusPercent,
        gold,
        goldBonusPercent,
        score,
        maxCombo,
        chainKill,
        bouns,
        totalScore,
        COUNT
    }

    public UILabel expValueLabel;

    public UILabel expBonusPercentValueLabel;

    public UILabel goldValueLabel;

    public UILabel goldBonusPercentValueLabel;

    public UILabel scoreValueLabel;

    public UILabel maxComboValueLabel;

    public UILabel chainKillValueLabel;

    public UILabel bonusValueLabel;

    public UILabel totalScoreValueLabel;

    public GameObject totalNewRecord;

    public GameObject normalStageInfoGroup;
    public GameObject specialStageInfoGroup;

    public UISprite SpecialStageResultSprite;

    public ArtifactManager artifactMgr;

    public UIRewardItemListManager manager;

    public UIRewardItem oneRewardItem;

    public RewardItemInformation oneRewardIteminfo;

    private UIRewardExpIncreaseFx _expIncFx;

    /// <summary>
    /// Set only in Start and stays false when no stage info exists, so Show then takes the normal
    /// path.
    /// </summary>
    private bool _isSpecialStage;

    void Start()
    {
        NGUITools.SetActive(totalNewRecord, false);

        StageLevelInfo stage = SceneManager.getStageLevelInfo();

        // With no stage info, the two groups and the single reward item are left as they were set
        // in the scene.
        if (stage == null)
            return;

        if (stage._type == StageType.special)
        {
            _isSpecialStage = true;
        }

        NGUITools.SetActive(normalStageInfoGroup, !_isSpecialStage);
        NGUITools.SetActive(specialStageInfoGroup, _isSpecialStage);

        if (oneRewardItem != null)
        {
            NGUITools.SetActive(oneRewardItem.gameObject, false);
        }
    }

    /// <summary>
    /// Must run after Start, which sets _isSpecialStage. The special path reveals the single reward
    /// item before its coroutine plays it. The normal path first clears every label, so values that
    /// are never set later, such as a zero exp or gold bonus percent, stay blank.
    /// </summary>
    public void Show()
    {
        if (_isSpecialStage)
        {
            if (oneRewardIteminfo != null && oneRewardItem != null)
            {
                NGUITools.SetActive(oneRewardItem.gameObject, true);

                oneRewardItem.SetInformation(oneRewardIteminfo);
            }

            StartCoroutine("doShowSpecialStageInfo");
        }
        else
        {
            resetLabels();
            StartCoroutine("doShowNormalStageInfo");
        }
    }

    private IEnumerator doShowSpecialStageInfo()
    {
        if (SpecialStageResultSprite != null)
        {
            ImageTag imageTag = ImageTag.img_reward_failure;

            // A true stored special-stage result picks the success image; any other result keeps
            // the failure image.
            bool result = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.specialStageResult);

            if (result)
            {
                imageTag = ImageTag.img_reward_success;
            }

            CartonUnityHelper.ChangeIconImage(imageTag, SpecialStageResultSprite);
        }

        if (oneRewardItem != null)
        {
            // Half a second passes before the reward item's animation plays; without an Animation
            // component nothing plays.
            yield return new WaitForSeconds(0.5f);

            Animation anim = oneRewardItem.GetComponent<Animation>();

            if (anim != null)
            {
                anim.Play();
            }
        }
    }

    private IEnumerator doShowNormalStageInfo()
    {
        float value = 0;
        float getValue = 0;
        int rewardExp = 0;

        // Equipped weapons and artifacts are loaded into the artifact manager before any bonus is
        // queried from it.
        if (artifactMgr != null)
        {
            PlayerInventory[] weapons = PlayerBaseInformationManager.Instance.GetEquipedWeapons();
            PlayerInventory[] artifacts = PlayerBaseInformationManager.Instance.GetEquipedArtifacts();
            
            artifactMgr.setArtifactData(artifacts, weapons);
        }

        // Cached once; the exp bar animation only runs if this object also carries
        // UIRewardExpIncreaseFx.
        if (_expIncFx == null)
            _expIncFx = GetComponent<UIRewardExpIncreaseFx>();

        value = 0;
        getValue = 0;
        // The exp bonus percent is the sum of the single-artifact and set bonuses, floored for
        // display: 7.5 plus 5 gives (+12%). When the sum is zero or less, the label stays blank
        // from resetLabels.
        if (artifactMgr != null)
        {
            artifactMgr.getAbility(ArtifactBonusType.ExpBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.ExpBonus, out getValue);
            value += getValue;
        }

        if (value > 0)
            SetLabelValue(ScoreType.expBonusPercent, string.Format("(+{0}%)", Mathf.FloorToInt(value)));

        // rewardExp is also subtracted from the player's current exp further down to recover the
        // level before this reward.
        rewardExp = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardExp);
        SetLabelValue(ScoreType.exp, CartonUnityHelper.SeperatedPointString(rewardExp));

        if (_expIncFx != null)
        {
            // SetToStart shows the pre-reward state, and SetToUpdate then animates from it.
            _expIncFx.SetToStart(rewardExp);
            _expIncFx.SetToUpdate();
        }

        value = 0;
        getValue = 0;
        if (artifactMgr != null)
        {
            artifactMgr.getAbility(ArtifactBonusType.GoldBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.GoldBonus, out getValue);
            value += getValue;
        }
        // A purchased lobby gold item adds its weight above 1 as percentage points, so a weight of
        // 1.2 would add 20.
        if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.GoldBonus))
        {
            value += (Constants.WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS - 1f) * 100f;
        }
        // The player's level before this reward is also added as percentage points.
        if (ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null)
        {
            value += ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp - rewardExp);
        }

        if (value > 0)
            SetLabelValue(ScoreType.goldBonusPercent, string.Format("(+{0}%)", Mathf.FloorToInt(value)));

        int gold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardGold);
        SetLabelValue(ScoreType.gold, CartonUnityHelper.SeperatedPointString(gold));

        StageLevelInfo stageLevelInfo = SceneManager.getStageLevelInfo();
        // The difficulty, cast to int, indexes both the score array and the ranking dictionary;
        // easy is used when no stage info exists.
        int diff = (int)(stageLevelInfo != null? stageLevelInfo._difficulty : StageDifficulty.easy);
        object getObject = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
        int score = 0;
        float[] values = getObject as float[];
        // If the stored score isn't a float array long enough for this difficulty, the score shows
        // 0.
        if (values != null && values.Length > diff)
        {
            score = Mathf.FloorToInt(values[diff]);
        }

        SetLabelValue(ScoreType.score, CartonUnityHelper.SeperatedPointString(score));
        SetLabelValue(ScoreType.maxCombo, CartonUnityHelper.SeperatedPointString(ScoreManager.GetMaxComboScore()));
        SetLabelValue(ScoreType.chainKill, CartonUnityHelper.SeperatedPointString(ScoreManager.GetChainKillScore()));

        // The score bonus is built like the gold bonus, but its label is always set, so it shows
        // 0% rather than blank.
        value = 0;
        getValue = 0;
        if (artifactMgr != null)
        {
            artifactMgr.getAbility(ArtifactBonusType.ScoreBonus, out getValue);
            value += getValue;
            artifactMgr.getSetAbility(ArtifactBonusType.ScoreBonus, out getValue);
            value += getValue;
        }
        if (LobbyItemManager.checkPurchaedLobbyRandomItem(LobbyRandomItemType.ScoreBonus))
        {
            value += (Constants.WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS - 1f) * 100f;
        }
        if (ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null)
        {
            value += ExpContainer.Instance.GetUserLevel(PlayerBaseInformationManager.Instance.exp - rewardExp);
        }

        SetLabelValue(ScoreType.bouns, string.Format("{0}%", Mathf.FloorToInt(value)));

        int totalScore = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardTotalScore);
        SetLabelValue(ScoreType.totalScore, CartonUnityHelper.SeperatedPointString(totalScore));
        
        Dictionary<int, List<UIRankingInfo>> rankingInfos = PlayerStatusManager.Instance.getValue<Dictionary<int, List<UIRankingInfo>>>(PlayerStatusManager.PlayerStatus.rankingInfos);
        List<UIRankingInfo> rankingList;
        // The name input box opens only when this difficulty's ranking list holds the entry whose
        // uid matches the player's new normal-stage ranking uid.
        rankingInfos.TryGetValue(diff, out rankingList);
        if (rankingList != null)
        {
            UIRankingInfo info = rankingList.Find(x => x.uid == PlayerBaseInformationManager.Instance.normalStageNewRankingUid);
            if (info != null)
            {
                UINewRankingNameInputBox inputBox = FindObjectOfType<UINewRankingNameInputBox>();
                if (inputBox != null)
                {
                    inputBox.Show(info);
                }
            }
        }

        if (manager != null)
        {
            // After a half-second pause, every reward item is opened at once.
            yield return new WaitForSeconds(0.5f);

            manager.OpenAll();
        }
    }

    /// <summary>
    /// Maps a ScoreType to its label; unmapped types such as COUNT, and labels that aren't
    /// assigned, are ignored.
    /// </summary>
    public void SetLabelValue(ScoreType type, string value)
    {
        UILabel label = null;
        switch (type)
        {
            case ScoreType.exp:
                label = expValueLabel;
                break;
            case ScoreType.expBonusPercent:
                label = expBonusPercentValueLabel;
                break;
            case ScoreType.gold:
                label = goldValueLabel;
                break;
            case ScoreType.goldBonusPercent:
                label = goldBonusPercentValueLabel;
                break;
            case ScoreType.score:
                label = scoreValueLabel;
                break;
            case ScoreType.maxCombo:
                label = maxComboValueLabel;
                break;
            case ScoreType.chainKill:
                label = chainKillValueLabel;
                break;
            case ScoreType.bouns:
                label = bonusValueLabel;
                break;
            case ScoreType.totalScore:
                label = totalScoreValueLabel;
                break;
        }
        
        if (label != null)
        {
            label.text = value;
        }
    }

    private void resetLabels()
    {
        SetLabelValue(ScoreType.exp, string.Empty);
        SetLabelValue(ScoreType.expBonusPercent, string.Empty);
        SetLabelValue(ScoreType.gold, string.Empty);
        SetLabelValue(ScoreType.goldBonusPercent, string.Empty);
        SetLabelValue(ScoreType.score, string.Empty);
        SetLabelValue(ScoreType.maxCombo, string.Empty);
        SetLabelValue(ScoreType.chainKill, string.Empty);
        SetLabelValue(ScoreType.bouns, string.Empty);
        SetLabelValue(ScoreType.totalScore, string.Empty);
    }

    /// <summary>
    /// Stops this panel's coroutines and also the exp bar animation, which runs on its own
    /// component and isn't reached by this StopAllCoroutines.
    /// </summary>
    public void Hide()
    {
        StopAllCoroutines();

        if (_expIncFx != null)
        {
            _expIncFx.SetToStop();
        }
    }

    /// <summary>
    /// Disabling also ends a show sequence partway, and the labels keep whatever values were set up
    /// to that point.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
