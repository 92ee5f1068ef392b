/*
 * Shows the current smithy quest: its text, target item, progress and up to three rewards. Awake
 * creates the item slot and the reward slots from the owning GMHomeQuestUI's prefab and panel, so
 * ui must be assigned before this object wakes. Refresh redraws from GMData.Player.smithyClearInfo
 * on each enable and shows an all-clear state when no quest DB is set. Clk_Reward grants the
 * rewards and resets progress when the target is met; otherwise it closes the quest popup and
 * opens the smithy.
 */
using UnityEngine;

public class GMHomeQuestSmithySlot : MonoBehaviour
{
    public Popup.GMHomeQuestUI ui;
    
    public UILabel top;
    public UILabel mid;
    public UILabel bot;

    public Transform slotTrs;
    public Transform[] rewardSlotTRS;
    public UILabel playCntLabel;

    public UISprite buttonSprite;
    public LocalChange buttonMessage;
    public UIWidget groupWidget;
    public LocalChange completeLocal;

    GMInvenSlot slot
    {
        get;
        set;
    }
    /// <summary>
    /// Holds three slots, so rewardSlotTRS may have at most three entries, or Awake throws.
    /// </summary>
    GMInvenSlot[] reward = new GMInvenSlot[3];
    void Awake()
    {
        this.slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(this.ui.invenSlotPrefab, this.slotTrs);
        this.slot.Init(this.ui._panel.depth + 1, this.ui._panel.sortingOrder + 1);
        this.slot.SetSlotLocalSize(new Vector2(130, 130));
        
        for (int i = 0; i < this.rewardSlotTRS.Length; ++i)
        {
            this.reward[i] = MyUtil.UnityResources.Instantiate<GMInvenSlot>(this.ui.invenSlotPrefab, this.rewardSlotTRS[i]);
            this.reward[i].Init(this.ui._panel.depth + 1, this.ui._panel.sortingOrder + 1);
            this.reward[i].SetSlotLocalSize(new Vector2(90, 90));
        }
    }

    void OnEnable()
    {
        this.Refresh();
    }

    void AllClear()
    {
        this.groupWidget.gameObject.SetActive(false);
        this.completeLocal.gameObject.SetActive(true);
    }

    public void Refresh()
    {
        if (GMData.Player.smithyClearInfo.DB == null)
        {
            this.AllClear();
            this.buttonSprite.gameObject.SetActive(false);
        }
        else
        {
            this.top.text = GMLocal.Localize.Text(GMData.Player.smithyClearInfo.DB.top);
            this.bot.text = GMLocal.Localize.Text(GMData.Player.smithyClearInfo.DB.bot);

            // Only the first itemID is shown, with a count of 1.
            this.slot.UIImageSlotID(GMData.Player.smithyClearInfo.DB.itemID[0], 1);
            this.playCntLabel.text = GMData.Player.smithyClearInfo.questInfo.clearCnt + "/" + GMData.Player.smithyClearInfo.DB.count;

            Popup.TakeItemData[] list = GMData.Player.smithyClearInfo.DB.rewardData.ToArray();
            for (int i = 0; i < this.rewardSlotTRS.Length; ++i)
            {
                // Reward transforms beyond the reward list are emptied; for example, two rewards
                // leave the third slot blank.
                if (i >= list.Length)
                {
                    this.reward[i].Empty();
                }
                else
                {
                    this.reward[i].UIImageSlotID(list[i].ID, list[i].Cnt);
                }
            }

            // 버튼 문자 변경
            if (GMData.Player.smithyClearInfo.questInfo.clearCnt >= GMData.Player.smithyClearInfo.DB.count)
            {
                // The button text switches to the completion message once clearCnt reaches the
                // target count.
                this.buttonMessage.SetID("UI_TEXT_ITEM_COMP", LocalChange.LocalTarget.UI);
            }
            else
            {
                this.buttonMessage.SetID("UI_ITEM_MAKE3", LocalChange.LocalTarget.UI);
            }

            this.buttonSprite.gameObject.SetActive(true);
            this.groupWidget.gameObject.SetActive(true);
            this.completeLocal.gameObject.SetActive(false);
        }
    }

    public void Clk_Reward()
    {
        if (GMData.Player.smithyClearInfo.questInfo.clearCnt >= GMData.Player.smithyClearInfo.DB.count)
        {
            // 보상이 올라감.
            Popup.TakeItemData[] list = GMData.Player.smithyClearInfo.DB.rewardData.ToArray();
            for (int i = 0; i < list.Length; ++i)
            {
                GMData.Player.TakeItem(list[i].ID, list[i].Cnt);
            }

            // 보여지는 처리 해줌.
            Popup.GMTakeItemPopup.takeItemArray = list;
            Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);

            // 상품 처리.
            GMData.Player.smithyClearInfo.rewardCnt++;
            // Progress restarts at 0 and rewardCnt counts the claims; CheckedQuest then runs
            // before Refresh, so Refresh draws whatever quest it leaves in smithyClearInfo.
            GMData.Player.smithyClearInfo.questInfo.clearCnt = 0;
            GMData.Player.smithyClearInfo.CheckedQuest();

            this.Refresh();
        }
        else
        {
            // When the target is not met, the button closes the quest popup and opens the smithy.
            ui.Clk_Close();
            GMSceneManager.SceneMgr.UiScene.Clk_Smithy();
        }
    }
}
