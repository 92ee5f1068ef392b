/*
 * Draws one row of the daily quest list. Init looks up the quest's table row by group and quest
 * ID, builds or refills one reward slot per reward entry, sets the title and bonus text, and calls
 * Refresh to show progress and whether the reward can be claimed. Clk_Reward grants the rewards
 * plus bonus experience and marks the quest rewarded. It then asks the owning GMHomeQuestUI to
 * redraw the daily tab and saves.
 */
using UnityEngine;
using GMData;

public class GMHomeQuestSlot : MonoBehaviour
{
    [HideInInspector]
    public QuestInfo questInfo;

    public UILabel titleText;
    public UILabel countText;
    public UISprite iconSprite;
    public Transform[] slotParent;
    public UILabel expLabel;
    public UISprite clearSprite;
    public GameObject completeGroup;

    DailyQuestData DB;
    
    /// <summary>
    /// Init's parameter of the same name is not stored here, so Clk_Reward uses whatever this
    /// public field holds.
    /// </summary>
    public Popup.GMHomeQuestUI ui;

    public void Init(Popup.GMHomeQuestUI ui, Transform prefab, int group, QuestInfo info)
    {
        this.questInfo = info;
        if (this.questInfo != null)
        {
            // When no row matches, nothing below runs and the row keeps its previous look.
            DB = GMDBData.instance._homeDailyLoader.Find(group, this.questInfo.ID);

            if (DB != null)
            {
                for (int i = 0; i < DB.rewardData.Count; ++i)
                {
                    // slotParent needs at least as many entries as rewardData. An empty parent
                    // gets a new slot only for a positive ID; an existing slot is refilled, or
                    // emptied when the ID is 0 or less.
                    if (this.slotParent[i].childCount <= 0)
                    {
                        if (DB.rewardData[i].ID > 0)
                        {
                            MakeSlot(ui, prefab, slotParent[i], DB.rewardData[i].ID, DB.rewardData[i].Cnt);
                        }
                    }
                    else
                    {
                        GMInvenSlot slot = this.slotParent[i].GetComponentInChildren<GMInvenSlot>();
                        if (slot != null)
                        {
                            if (DB.rewardData[i].ID > 0)
                            {
                                slot.Init(ui._panel.depth + 1, ui._panel.sortingOrder + 1);
                                slot.UIImageSlotID(DB.rewardData[i].ID, DB.rewardData[i].Cnt);
                            }
                            else
                            {
                                slot.Empty();
                            }
                        }
                    }

                    // These lines sit inside the loop, so a row with no reward entries leaves the
                    // title and bonus labels unchanged.
                    this.expLabel.text = DB.bonusExpPercent + "%";
                    this.titleText.text = DB.GetText;
                }
                Refresh();
            }
        }
    }

    void MakeSlot(Popup.GMHomeQuestUI ui, Transform prefab, Transform prarent, int ID, int Cnt)
    {
        Transform cloneSlot = MyUtil.UnityResources.Instantiate<Transform>(prefab, prarent);
        GMInvenSlot slot = cloneSlot.GetComponent<GMInvenSlot>();
        if (slot != null)
        {
            slot.Init(ui._panel.depth + 1, ui._panel.sortingOrder + 1);
            slot.SetSlotLocalSize(new Vector2(75, 75));
            slot.UIImageSlotID(ID, Cnt);
        }
    }

    void Refresh()
    {
        this.countText.text = string.Format("({0}/{1})", this.questInfo.clearCnt, this.DB.count);

        completeGroup.SetActive(this.questInfo.isReward);
        // A rewarded quest uses the invisible sprite; otherwise UI_BTN_5 appears once clearCnt
        // reaches count, as in "(5/5)".
        if (completeGroup.activeSelf == true)
            this.clearSprite.spriteName = "UI_Miniamp_invisible";
        else
            this.clearSprite.spriteName = this.questInfo.clearCnt >= this.DB.count ? "UI_BTN_5" : "UI_Miniamp_invisible";
    }

    public void Clk_Reward()
    {
        // A reward can be claimed only once, and only after the clear count reaches the target.
        if (this.DB != null && this.questInfo != null &&
            this.questInfo.clearCnt >= this.DB.count && this.questInfo.isReward == false)
        {
            // 보상이 올라감.
            for (int i = 0; i < this.DB.rewardData.Count; ++i)
            {
                GMData.Player.TakeItem(this.DB.rewardData[i].ID, this.DB.rewardData[i].Cnt);
            }

            // 경험치를 늘림.
            double plusExp = GMDBData.instance._expLoader.GetNextExp(GMData.Player.Playdata.LEVEL);
            // The bonus is a percentage of the experience needed for the next level: 2000
            // next-level exp at 15 percent gives 300, and the cast drops any fraction.
            plusExp = plusExp * this.DB.bonusExpPercent * .01d;
            GMData.Player.Playdata.AddExp((long)plusExp);
            
            // 보여지는 처리 해줌.
            Popup.GMTakeItemPopup.takeItemArray = this.DB.rewardData.ToArray();
            Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);

            // 받은 처리 해줌.
            this.questInfo.isReward = true;

            GMData.Player.dailyQuestInfo.QuestPlay(DailyQuestData.TYPE.QUEST_ALL_CLEAR);
            // Redraws the whole daily tab so that this row shows as rewarded.
            ui.Clk_Tab_Daily();
            GMSvData.UserSaveData.playData.Save();
        }
    }
}
