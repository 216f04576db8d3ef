/*
 * Holds the reward entries and drives a recycling scroll view of UIRewardItem views over them.
 * Entries are added closed, then Refresh sizes the viewer to the entry count and repositions the
 * grid. OpenAll forces the views to update while openAllButtonClickFlag is set, which lets them
 * queue their opening animations. The queue is then played one animation at a time with scroll
 * recycling paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRewardItemListManager : MonoBehaviour
{
    private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer;
    private UIScrollViewRecycle _uiScrollViewRecycle;
    private UIGrid _uiGrid;

    private bool initializeFlag = false;

    [HideInInspector]
    public bool openAllButtonClickFlag = false;

    public List<RewardItemInformation> items = new List<RewardItemInformation>();
    [HideInInspector]
    public Queue<Animation> skipButtonClickAnimationQueue = new Queue<Animation>();


    /// <summary>
    /// The base item is looked up by index when UIInventory exists; otherwise the entry's game item
    /// is built with a null base.
    /// </summary>
    public void Add(ItemType type, int uid, int index, int grade, int count)
    {
        if (items == null)
            return;

        RewardItemInformation itemInfo = new RewardItemInformation();
        InventoryBaseItem item = UIInventory.Instance != null? UIInventory.Instance.GetBaseItem(index) : null;
        itemInfo.item = new InventoryGameItem(item, type, uid, index, grade, count);
        itemInfo.open = false;

        items.Add(itemInfo);
    }

    public void Clear()
    {
        if (items != null)
        {
            items.Clear();
        }
    }

    public void Refresh()
    {
        if (_uiScrollViewRecycleViewer == null)
            _uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();

        if (_uiScrollViewRecycle == null)
            _uiScrollViewRecycle = GetComponent<UIScrollViewRecycle>();

        if (_uiScrollViewRecycleViewer != null)
        {
            _uiScrollViewRecycleViewer.initialize(items.Count, 6, onIndexChanged, false);
        }

        if (_uiGrid == null)
            _uiGrid = GetComponent<UIGrid>();

        if (_uiGrid != null)
            _uiGrid.Reposition();

        // After the first Refresh, re-enabling the object repositions the grid.
        initializeFlag = true;
    }

    private void onIndexChanged(RecycleItem item)
    {
        // Indexes past the end of the list are skipped, and those views stay unchanged.
        if (items == null || item.index >= items.Count)
        {
            return;
        }

        UIRewardItem rewardItem = item.target.GetComponent<UIRewardItem>();
        if (rewardItem == null)
            return;
        // Views without a manager are bound to this one so they can read items.
        if (rewardItem.manager == null)
            rewardItem.manager = this;
        rewardItem.UpdateInformation(item.index);
    }

    public void OpenAll()
    {
        openAllButtonClickFlag = true;

        if (_uiScrollViewRecycleViewer != null)
        {
            // setFlagAllItemOpen is subscribed only for this forced update; it marks every entry
            // open, including entries no view shows.
            _uiScrollViewRecycleViewer.afterForceUpdateAllItemAction += setFlagAllItemOpen;
            _uiScrollViewRecycleViewer.ForceUpdateAllItem();
            _uiScrollViewRecycleViewer.afterForceUpdateAllItemAction -= setFlagAllItemOpen;
        }

        openAllButtonClickFlag = false;

        playSkipButtonClickAnimations();
    }

    private void setFlagAllItemOpen()
    {
        foreach (RewardItemInformation information in items)
        {
            information.open = true;
        }
    }

    private void playSkipButtonClickAnimations()
    {
        // StartCoroutine can't run on an inactive object, so the queued animations are not played
        // in that case.
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        
        StartCoroutine("doPlaySkipButtonClickAnimations");
    }

    private IEnumerator doPlaySkipButtonClickAnimations()
    {
        // Recycling stays off while the animations play 0.05 seconds apart and for one second
        // after the last one; null entries are skipped without a delay.
        if (_uiScrollViewRecycle != null)
        {
            _uiScrollViewRecycle.enabled = false;
        }

        while (skipButtonClickAnimationQueue.Count > 0)
        {
            Animation anim = skipButtonClickAnimationQueue.Dequeue();

            if (anim == null)
            {
                continue;
            }

            anim.Play();
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1f);

        if (_uiScrollViewRecycle != null)
        {
            _uiScrollViewRecycle.enabled = true;
        }
    }

    void OnEnable()
    {
        if (!initializeFlag)
            return;

        UIGrid grid = this.gameObject.GetComponent<UIGrid>();

        if (grid != null)
            grid.Reposition();
    }

    void OnDisable()
    {
        if (skipButtonClickAnimationQueue.Count > 0)
        {
            skipButtonClickAnimationQueue.Clear();
        }

        StopAllCoroutines();

        // A stopped open-all run can no longer resume recycling, so it resumes here.
        if (_uiScrollViewRecycle != null)
        {
            _uiScrollViewRecycle.enabled = true;
        }
    }
}
