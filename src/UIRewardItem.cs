/*
 * Displays one reward as a chest that turns into an equipment icon once opened. Its data comes
 * either by index from the list manager's shared items, when the recycling scroll view reuses this
 * view, or directly through SetInformation. The open flag on RewardItemInformation decides whether
 * the chest animation is sampled closed or finished; with no Animation component, it decides
 * whether the box sprite shows. A press held for 0.35 seconds without dragging shows the item's
 * tooltip.
 */
using UnityEngine;
using System.Collections;

public class UIRewardItem : MonoBehaviour {

    public UIRewardItemListManager manager;
    public GameObject equipmentIconPrefab;
    public UISprite boxSprite;

    private RewardItemInformation _information;

    private UIEquipmentIcon uiEquipmentIcon;
    private GameObject equipmentIcon;

    public int index = -1;
    private bool onPressFlag = false;

    void Awake()
    {
        // The icon is created once per view and reused for whichever reward the view shows.
        equipmentIcon = NGUITools.AddChild(gameObject, equipmentIconPrefab);
        uiEquipmentIcon = equipmentIcon.GetComponent<UIEquipmentIcon>();
    }


    public void UpdateInformation(int newIndex)
    {
        index = newIndex;

        // Without a manager, or for an entry without an item, the view returns early and keeps its
        // previous display.
        _information = manager != null ? manager.items[newIndex] : null;

        if (_information == null)
            return;

        if (_information.item == null)
            return;

        updateRewardItem();

        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            if (!_information.open)
            {
                // During the list manager's OpenAll, closed items are queued to play their opening
                // animation and are marked open, so the manager plays them after the update pass.
                if (manager.openAllButtonClickFlag)
                {
                    manager.skipButtonClickAnimationQueue.Enqueue(anim);
                    _information.open = true;
                }
                else
                {
                    // Sampling at time 0 shows the closed chest, while sampling at the clip's
                    // length shows it opened.
                    gameObject.SampleAnimation(anim.clip, 0);
                }
            }
            else
            {
                gameObject.SampleAnimation(anim.clip, anim.clip.length);
            }
        }
        else
        {
            NGUITools.SetActive(boxSprite.gameObject, !_information.open);
        }

        NGUITools.SetActive(equipmentIcon, _information.open);

        if (!_information.open)
        {
            CartonUnityHelper.ChangeIconImage(ImageTag.img_icon_normalChest, boxSprite);
        }
    }

    /// <summary>
    /// Unlike UpdateInformation, this always shows the equipment icon and plays no part in open-all
    /// queueing.
    /// </summary>
    public void SetInformation(RewardItemInformation information)
    {
        _information = information;

        updateRewardItem();

        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            if (!_information.open)
            {
                gameObject.SampleAnimation(anim.clip, 0);
            }
            else
            {
                gameObject.SampleAnimation(anim.clip, anim.clip.length);
            }
        }
        else
        {
            NGUITools.SetActive(boxSprite.gameObject, !_information.open);
        }

        NGUITools.SetActive(equipmentIcon, true);

        if (!_information.open)
        {
            CartonUnityHelper.ChangeIconImage(ImageTag.img_icon_normalChest, boxSprite);
        }
    }

    private void updateRewardItem()
    {
        UIAtlas atlas = null;
        string spriteName = string.Empty;
        int itemGrade = 0;
        string leftText = string.Empty;
        string rightText = string.Empty;

        CartonUnityHelper.CheckUIEquipmentIconInformation(
            _information.item,
            ref atlas,
            ref spriteName,
            ref itemGrade,
            ref leftText,
            ref rightText,
            false
            );

        if (uiEquipmentIcon != null)
        {
            uiEquipmentIcon.UpdateIcon(
                atlas,
                spriteName,
                itemGrade,
                leftText,
                rightText
                );
        }
    }

    /// <summary>
    /// Pressing starts a delayed tooltip, and releasing hides it.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        onPressFlag = isPressed;

        if (isPressed)
        {
            StartCoroutine(doOnPressShowToolTip());
        }
        else
        {
            ShowTooltip(false);
        }
    }

    /// <summary>
    /// Any drag movement cancels a pending tooltip.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (delta.magnitude > 0)
        {
            onPressFlag = false;
        }
    }

    private IEnumerator doOnPressShowToolTip()
    {
        yield return new WaitForSeconds(0.35f);

        if (onPressFlag)
        {
            ShowTooltip(true);
        }
    }

    private IEnumerator doScrollViewFreeze(float time)
    {
        UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();

        if (dragScrollView != null)
        {
            dragScrollView.scrollView.enabled = false;
            
            yield return new WaitForSeconds(time);
            
            dragScrollView.scrollView.enabled = true;
        }
    }

    private void ShowTooltip(bool show)
    {
        // Hides the tooltip both when asked to and when there's no item to show.
        InventoryGameItem item = show ? _information.item : null;
        if (item != null)
        {
            UiInventoryTooltip.ShowText(item);
        }
        else
        {
            UiInventoryTooltip.HideText();
        }
    }
}

/// <summary>
/// Shared between the list and every view that displays it, so the open state outlives recycled
/// views.
/// </summary>
public class RewardItemInformation
{
    public InventoryGameItem item;
    public bool open;
}
