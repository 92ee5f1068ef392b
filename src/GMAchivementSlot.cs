/*
 * Binds one achievement entry to a row and handles claiming its rewards. init sorts the entry by
 * its DB type into one of two kinds. Count-based entries read one COUNT value. The other kind
 * reads a per-step value from ClearDataAraay. Each setter stores the entry in its own field and
 * clears the other one, so Clk_Reward and Refresh can tell which kind is bound. Claiming fills a
 * static one-element TakeItemData array shared by every slot, then opens the item-take popup with
 * Refresh as its callback. Refresh advances RewardCount and redraws the row.
 */
using UnityEngine;
using Popup;

public class GMAchivementSlot : MonoBehaviour
{
    public UIDragScrollView dragScrollView;

    public LocalChange titleText;
    public UILabel subText;
    public UILabel rewardCnt;

    public GameObject buttonGroup;
    public LocalChange buttonLabel;
    public UISprite buttonSprite;

    public GameObject completeObj;

    /// <summary>
    /// At most one of these two fields is non-null. SetCountTypeUI and SetDwarfLevelUI each set one
    /// and null the other.
    /// </summary>
    ACHIVEMENT.CountType countType;
    ACHIVEMENT.DwarfClassLv triggerType;

    void Awake()
    {
        // takeItemData is static, so only the first slot's Awake creates the entry and gives it
        // its fixed ID. Later slots find it already set.
        if (takeItemData[0] == null)
        {
            takeItemData[0] = new TakeItemData();
            takeItemData[0].ID = 26002;
            
        }
    }

    public void init(GMAchivement ui, ACHIVEMENT.AchiveClear clearData)
    {
        dragScrollView.scrollView = ui.view;
        // If the type is not listed here, no setter runs, and a reused slot keeps whatever it
        // showed before.
        switch (clearData.DB.type)
        {
            case GMAchivementLoader.AchivementType.GOD_LV:
            case GMAchivementLoader.AchivementType.ADD_PARTY:
            case GMAchivementLoader.AchivementType.N_RECIPE:
            case GMAchivementLoader.AchivementType.S_RECIPE:
            case GMAchivementLoader.AchivementType.L_RECIPE:
            case GMAchivementLoader.AchivementType.DRAGON_USE:
            case GMAchivementLoader.AchivementType.SLIME_ALL_KILLER:
            case GMAchivementLoader.AchivementType.ANT_ALL_KILLER:
            case GMAchivementLoader.AchivementType.GOBLIN_ALL_KILLER:
            case GMAchivementLoader.AchivementType.MOLE_ALL_KILLER:
            case GMAchivementLoader.AchivementType.TROLL_ALL_KILLER:
                SetCountTypeUI((ACHIVEMENT.CountType)clearData);
                break;

            case GMAchivementLoader.AchivementType.WORKER_LV:
            case GMAchivementLoader.AchivementType.WARRIOR_LV:
            case GMAchivementLoader.AchivementType.CHEF_LV:
            case GMAchivementLoader.AchivementType.THIEF_LV:

            case GMAchivementLoader.AchivementType.TIER_10:
            case GMAchivementLoader.AchivementType.TIER_20:
            case GMAchivementLoader.AchivementType.CRAFT:
            case GMAchivementLoader.AchivementType.GOLD_GET:
            case GMAchivementLoader.AchivementType.OPEN_CHEST:
            case GMAchivementLoader.AchivementType.LUCK_STAGE:

            case GMAchivementLoader.AchivementType.SLIME_KILL:
            case GMAchivementLoader.AchivementType.ANT_KILL:
            case GMAchivementLoader.AchivementType.GOBLIN_KILL:
            case GMAchivementLoader.AchivementType.MOLE_KILL:
            case GMAchivementLoader.AchivementType.TROLL_KILL:
            case GMAchivementLoader.AchivementType.JORMUNGANDR_KILL:
                SetDwarfLevelUI((ACHIVEMENT.DwarfClassLv)clearData);
                break;
        }
    }

    public void Clk_Reward()
    {
        // A null countType means the last setter called was SetDwarfLevelUI, so the stored
        // DwarfClassLv entry is used instead.
        ACHIVEMENT.AchiveClear clear = countType == null ? (ACHIVEMENT.AchiveClear)triggerType : (ACHIVEMENT.AchiveClear)countType;

        // The reward amount comes from the step at index RewardCount, which is the first unclaimed
        // step. The button is only clickable while isReward holds.
        takeItemData[0].Cnt = clear.DB.AchivementList[clear.RewardCount].quantity;
        // ID is assigned only in Awake, so this branch passes the quantity to DRAGON.Take before
        // the popup opens.
        if (takeItemData[0].ID == 26002)
        {
            GMData.Player.DRAGON.Take(takeItemData[0].Cnt);
        }
        GMTakeItemPopup.takeItemArray = takeItemData;
        // Refresh runs when the popup completes, so the step only advances after the popup flow
        // finishes.
        GMTakeItemPopup.completeFunc = Refresh;
        Manager.Open(POPUP_TYPE.ITEM_TAKE);
    }

    void Refresh()
    {
        if (countType != null)
        {
            // Moving RewardCount forward makes the redraw show the next step's condition and
            // reward.
            countType.RewardCount++;
            SetCountTypeUI(countType);            
        }
        else
        {
            triggerType.RewardCount++;
            SetDwarfLevelUI(triggerType);
        }
    }

    void SetCountTypeUI(ACHIVEMENT.CountType data)
    {
        countType = data;
        triggerType = null;
        // The index is clamped so the last step can still be drawn after all steps are claimed.
        // Example: with 3 steps and RewardCount 3, the index is 2 and isAllClear is true, so
        // completeObj is shown and the buttons are hidden.
        int RewardCount = Mathf.Min(data.RewardCount, data.DB.AchivementList.Count - 1);
        SetUI(data.DB.AchivementList[RewardCount], data.COUNT, data.RewardCount >= data.DB.AchivementList.Count,data.COUNT >= data.DB.AchivementList[RewardCount].condition);
    }
    void SetDwarfLevelUI(ACHIVEMENT.DwarfClassLv data)
    {
        countType = null;
        triggerType = data;
        int RewardCount = Mathf.Min(data.RewardCount, data.DB.AchivementList.Count - 1);
        // Progress is read per step from ClearDataAraay at the same clamped index, not from a
        // single counter.
        SetUI(data.DB.AchivementList[RewardCount], data.ClearDataAraay[RewardCount].Value, data.RewardCount >= data.DB.AchivementList.Count, data.ClearDataAraay[RewardCount].Value >= data.DB.AchivementList[RewardCount].condition);
    }

    void SetUI(GMData.AchivementItem item, int playCnt, bool isAllClear, bool isReward)
    {   
        titleText.SetID(item.mainText, LocalChange.LocalTarget.UI);
        var sub = GMLocal.Localize.Text(item.subText);
        // The localized text is followed by "(progress/condition)", for example "(7/10)".
        var temp = sub + "({0}/{1})";
        subText.text = string.Format(temp, playCnt, item.condition);
        completeObj.SetActive(isAllClear);
        buttonGroup.SetActive(!isAllClear);
        // The "n0" format groups thousands and drops decimals, so 12000 becomes "12,000" under a
        // culture that uses commas.
        rewardCnt.text = item.quantity.ToString("n0");
        // Only in the reward state is the BoxCollider enabled, which lets the click reach
        // Clk_Reward.
        if (isReward)
        {
            buttonLabel.SetID("UI_BUTN_GET", LocalChange.LocalTarget.UI);
            buttonSprite.spriteName = "UI_BTN_5";
            buttonSprite.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            buttonLabel.SetID("UI_BUTN_INCOMPLETE", LocalChange.LocalTarget.UI);
            buttonSprite.spriteName = "UI_BTN_7";
            buttonSprite.GetComponent<BoxCollider>().enabled = false;
        }
    }

    static TakeItemData[] takeItemData = new TakeItemData[1];
}
