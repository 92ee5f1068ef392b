/*
 * Runs one breakable block in the gem minigame. SetSlot must run first: it stores the popup, the
 * reward, and full HP, and treats an ID of zero or below as a miss. Each Damage call removes one
 * point and redraws the block from the popup's sprite table. Breaking the block shows the result
 * label and passes a real reward to the popup's AddItem.
 */
using UnityEngine;

using Popup;

public class GMGemMinigameSlot : MonoBehaviour {

    public LocalChange completeLabel;

    public UI2DSprite blockObject;

    GMInvenSlot slot;


    public GameObject touchObj;
    public GameObject markObj;
    public GameObject failIcon;
    GMGemMinigamePopup popup;


    float maxBlockHP, curBlockHP;
    int id, cnt;

    /// <summary>
    /// Builds the inner inventory slot only on the first call and reuses it afterwards. The fail
    /// icon shows for any itemID of zero or below, but only negative IDs clear the slot.
    /// </summary>
    public void SetSlot(Transform slotPrefab, GMGemMinigamePopup gemPopup, int itemID, int count, float blockHP)
    {
        popup = gemPopup;

        id = itemID;
        cnt = count;

        if (slot == null)
        {
            slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, transform);
            slot.Init(gemPopup._panel.depth, gemPopup._panel.sortingOrder);
            slot.SetSlotLocalSize(new Vector2(120f, 120f));
        }


        failIcon.SetActive(itemID > 0 ? false : true);
        completeLabel.SetID(itemID > 0 ? "UI_TEXT_ITEM_COMP" : "UI_TEXT_ITEM_FAIL", LocalChange.LocalTarget.UI);

        if (itemID < 0)
        {
            slot.Empty();
        }
        else
        {
            slot.UIImageSlotID(itemID, count);
        }
        
        
        curBlockHP = maxBlockHP = blockHP;

        Refresh();

        Complete(false);

        touchObj.gameObject.SetActive(true);
        markObj.gameObject.SetActive(true);
        
    }


    public void Damage()
    {
        curBlockHP--;
        Refresh();
        // Completion needs HP below zero, so a blockHP of 80 breaks on the 81st hit. The mark and
        // touch objects hide after any hit and stay hidden until the next SetSlot.
        if(curBlockHP < 0)
        {
            Complete(true);
            
            GMData.Player.dailyQuestInfo.QuestPlay(GMData.DailyQuestData.TYPE.GEM, 0, string.Empty, 1, GMData.JOB.NONE);
        }
        markObj.gameObject.SetActive(false);
        touchObj.gameObject.SetActive(false);

        
    }


    public void Refresh()
    {
        blockObject.sprite2D = popup.GetSprite(maxBlockHP, curBlockHP);
    }

    void Complete(bool isComplete)
    {
        completeLabel.gameObject.SetActive(isComplete);
        blockObject.gameObject.SetActive(!isComplete);

        if(id > 0 && isComplete)
        {

            popup.AddItem(id, cnt);

        }



    }











}
