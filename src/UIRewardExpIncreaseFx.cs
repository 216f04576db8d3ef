/*
 * Animates the player's level and exp bar from before a reward to after it. SetToStart must be
 * called first: it records the current exp and the gain, derives the levels before and after, and
 * shows the pre-reward state. SetToUpdate then runs a coroutine that fills the bar level by level
 * and bumps the level label each time a bar fills, until the post-reward level is reached.
 * SetToStop and OnDisable end the animation where it stands.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UIRewardExpIncreaseFx : MonoBehaviour
{
    public UILabel postUserLevelValueLabel;
    public UILabel expStateValueLabel;
    public UIProgressBar expBar;

	/// <summary>
	/// Cleared and reused for every label update.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

    private int _preLv = 1;
    private int _postLv = 1;

    private int _curExp;
    private int _gainExp;

    /// <summary>
    /// Seconds that a completely full bar takes to fill; each level's fill time scales with the
    /// fraction of the bar it fills.
    /// </summary>
    private float _updateExpBarTimeScale = 1f;

    public void SetToStart(int gainExp)
    {
        // Without the singletons, the display falls back to level 1 with 0 / 0 exp.
        _preLv = 1;
        _postLv = 1;

        _curExp = 0;

        int pureCurExp = 0;
        int pureMaxExp = 0;

        if (ExpContainer.Instance != null && PlayerBaseInformationManager.Instance != null)
        {
            _curExp = PlayerBaseInformationManager.Instance.exp;
            _gainExp = gainExp;

            // The level before the reward comes from the exp total minus the gain.
            _preLv = ExpContainer.Instance.GetUserLevel(_curExp - _gainExp);
            _postLv = ExpContainer.Instance.GetUserLevel(_curExp);

            ExpContainer.Instance.GetPureExpInfo(_curExp - _gainExp, out pureCurExp, out pureMaxExp);
        }

        updatePostUserLevelValueLabel(_preLv);
        updateExpStateValueLabel(_preLv, pureCurExp, pureMaxExp);
        updateExpBar(pureCurExp, pureMaxExp);
    }

    public void SetToUpdate()
    {
        StartCoroutine("doSetToUpdate");
    }

    public void SetToStop()
    {
        StopAllCoroutines();
    }

    private void updatePostUserLevelValueLabel(int rank)
    {
        if (postUserLevelValueLabel == null)
            return;

        postUserLevelValueLabel.text = rank.ToString();
    }

    private void updateExpStateValueLabel(int userLv, int cur, int max)
    {
        if (expStateValueLabel == null)
            return;

        sb.Remove(0, sb.Length);

        // Below the level cap, the label shows cur / max plus a percentage, so 250 of 1000 gives
        // 25.0%. At the cap it shows the localized max text instead.
        if (ExpContainer.Instance != null && userLv < Constants.USERLEVEL_MAX)
        {
            sb.Append(CartonUnityHelper.SeperatedPointString(cur));
            sb.Append(" / ");
            sb.Append(CartonUnityHelper.SeperatedPointString(max));

            if (max > 0)
                sb.AppendFormat(" ({0:0.0}%)", ((float)cur / (float)max) * 100f);
            else
                sb.Append(" (100.0%)");
        }
        else
        {
            sb.Append(Localization.Get(LocalizationTag.UI_MAX));
        }

        expStateValueLabel.text = sb.ToString();
    }

    private void updateExpBar(int cur, int max)
    {
        if (expBar == null)
            return;

        // A zero max is shown full, as the label shows 100%.
        expBar.value = max > 0 ? Mathf.Clamp01((float)cur/(float)max) : 1f;
    }

    private IEnumerator doSetToUpdate()
    {
        // Walks each level from _preLv up to _postLv.
        int updateLv = _preLv;

        int pureCurExp = 0;
        int pureMaxExp = 0;

        int startPureCurexp = 0;
        int startPureMaxExp = 0;
        
        if (ExpContainer.Instance != null)
            ExpContainer.Instance.GetPureExpInfo(_curExp - _gainExp, out startPureCurexp, out startPureMaxExp);

        float timeTick = 0;
        float passedTime = 0;
        int updateVal = 0;
        float value01 = 0;

        while (updateLv <= _postLv)
        {
            pureCurExp = 0;
            pureMaxExp = 0;

	        if(ExpContainer.Instance!=null)
            	ExpContainer.Instance.GetPureExpInfo(updateLv, _curExp, out pureCurExp, out pureMaxExp);

            // The fraction of this level's bar that the final exp fills; a level that is fully
            // passed gives 1.
            value01 = pureMaxExp > 0? Mathf.Clamp01((float)pureCurExp/(float)pureMaxExp) : 0f;

            passedTime = 0;
            // On the first level, the bar starts where the pre-reward exp left it instead of at
            // zero.
            if (value01 > 0 && updateLv == _preLv)
            {
                passedTime += Mathf.Clamp01((float)startPureCurexp / (float)startPureMaxExp);
            }

            // With a time scale of 1, the bar fraction equals the elapsed time. Starting at 0.2
            // and ending at 0.6, it fills over 0.4 seconds while the label counts up in step.
            timeTick = value01 * _updateExpBarTimeScale;
            passedTime *= _updateExpBarTimeScale;
            updateVal = 0;
            while(passedTime < timeTick)
            {
                updateVal = Mathf.FloorToInt(pureCurExp * Mathf.Clamp01(passedTime/timeTick));
                updateExpStateValueLabel(updateLv, updateVal, pureMaxExp);
                updateExpBar(updateVal, pureMaxExp);

                passedTime += Time.deltaTime;
                yield return null;
            }

            // Snaps to the exact final values, since the last frame can stop short of them.
            updateExpStateValueLabel(updateLv, pureCurExp, pureMaxExp);
            updateExpBar(pureCurExp, pureMaxExp);

            updateLv++;
            // updateVal now holds the value GetExp returns for the next level; it feeds the new
            // level's display and the stop check.
            updateVal = ExpContainer.Instance != null ? ExpContainer.Instance.GetExp(updateLv) : 0;

            // Only a filled bar advances the level label and resets the bar to the next level's
            // progress.
            if (value01 >= 1)
            {
                if (updateLv <= Constants.USERLEVEL_MAX)
                {
                    updatePostUserLevelValueLabel(updateLv);
                }

				if(ExpContainer.Instance!=null)
                	ExpContainer.Instance.GetPureExpInfo(updateLv, updateVal, out pureCurExp, out pureMaxExp);

                updateExpStateValueLabel(updateLv, pureCurExp, pureMaxExp);
                updateExpBar(pureCurExp, pureMaxExp);
            }

            // Stops at the level cap, once past the post-reward level, or when the new level is
            // the post-reward one and its GetExp value equals the current exp. Otherwise it pauses
            // a quarter second before the next level.
            if (updateLv >= Constants.USERLEVEL_MAX || (updateLv == _postLv && updateVal == _curExp) || updateLv > _postLv)
            {
                break;
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
