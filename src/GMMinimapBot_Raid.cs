/*
 * Shows the weekly raid calendar and starts raid battles. OnOpen loads today's daily data from
 * UnbiasedTime's day of week. It fills one day slot per DayOfWeek value from the easy grade and
 * stores today's reward in the static takeItemList. Every slot is dimmed in the loop and today's
 * slot is highlighted afterwards. Clk_CostIn either offers a paid reset when today's raid is
 * marked cleared, or starts the battle when gems suffice. Every start goes through OnRaidBattle,
 * which spends NeedCost gems, counts the play and sends the party into a raid against today's easy
 * monster.
 */
using System;
using System.Collections.Generic;

using GMSceneManager;
using MyUtil.GMConst;

public class GMMinimapBot_Raid : GMMinimapBot
{
    /// <summary>
    /// Indexed by DayOfWeek value, Sunday 0 to Saturday 6; OnOpen also indexes it with today's
    /// value.
    /// </summary>
    public GMMinimapBot_RaidDay[] daySlot;

    /// <summary>
    /// Static list shared by all instances; each OnOpen rebuilds it with today's single easy-grade
    /// reward.
    /// </summary>
    public static List<Popup.TakeItemData> takeItemList = new List<Popup.TakeItemData>();
    /// <summary>
    /// Set at the start of OnOpen; OnRaidBattle reads the monster from it.
    /// </summary>
    GMData.DailyData dayDate;

    /// <summary>
    /// Grade 0 returns easy, 1 normal, and any other value hard.
    /// </summary>
    GMData.tagDailyData GetGradeData(GMData.DailyData dayData, int grade)
    {
        switch (grade)
        {
            case 0:
                return dayData.easy;
            case 1:
                return dayData.normal;
        }
        return dayData.hard;
    }


    #region Override
    public override void OnOpen()
    {
        dayDate = GMDBData.instance._dailyLoader.GetDayData(UnbiasedTime.Instance.Now().DayOfWeek);
        base.OnOpen();
        for (int day = 0; day < daySlot.Length; day++)
        {
            // 현재 요일의 모든 정보
            GMData.DailyData db = GMDBData.instance._dailyLoader.GetDayData((DayOfWeek)day);
            // 난이도별 정보
            GMData.tagDailyData tag = GetGradeData(db, 0);

            if (day == (int)UnbiasedTime.Instance.Now().DayOfWeek)
            {
                takeItemList.Clear();
                Popup.TakeItemData addData = new Popup.TakeItemData();
                addData.ID = tag.ID;
                addData.Cnt = tag.Cnt;
                takeItemList.Add(addData);
            }

            // 비활성화
            daySlot[day].OnDeactivate();


            // 아이템 Tier 받기
            int tier = 0;
            // IDs 26001 and 26002 get fixed tiers 0 and 2 without a lookup. Other IDs use the
            // item's Tier minus one, or stay at 0 if no item is found.
            if (tag.ID == 26001)
            {
                tier = 0;
            }
            else if (tag.ID == 26002)
            {
                tier = 2;
            }
            else
            {
                GMData.ItemData item = GMDBData.instance._itemLoader.FindItem(tag.ID);
                if (item != null)
                {
                    tier = item.Tier - 1;
                }
                   
            }


            // Weekend slots get no icon and a count of 2. Weekdays use the reward ID as sprite
            // name with count 0, which hides the count label.
            switch ((DayOfWeek)day)
            {
                case DayOfWeek.Sunday:
                case DayOfWeek.Saturday:
                    daySlot[day].SetSlot(string.Empty, 2, tier);
                    break;
                default:
                    daySlot[day].SetSlot(tag.ID.ToString(), 0, tier);
                    break;
            }
        }
        // Only today's slot is bright, since the loop dimmed all of them.
        daySlot[(int)UnbiasedTime.Instance.Now().DayOfWeek].OnActivate();


        GMSceneManager.SceneMgr.UiScene.GetMinimapUI.SetAttribute(true, dayDate.attribute);
        minimapButton.OpenRaidDungeon();

    }

    public override void OnClose()
    {
        base.OnClose();
    }
    #endregion

    public void Clk_FreeIn()
    {
        this.OnRaidBattle();
    }

    /// <summary>
    /// Reset path from the Clk_CostIn popup. If gems are short it shows a message and returns;
    /// otherwise it spends NeedCost, increments RefreshCnt and clears isClear, so the next
    /// Clk_CostIn starts a battle.
    /// </summary>
    void InitDragonDungeon()
    {
        int needDragonCost = GMSvData.UserSaveData.UIData.dailyData.NeedCost;
        if (GMData.Player.DRAGON.Count < needDragonCost)
        {
            Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MONEY_NOT_ENOUGH_GEM"));
            return;
        }
        GMData.Player.DRAGON.Use(needDragonCost);
        GMSvData.UserSaveData.UIData.dailyData.RefreshCnt++;
        GMSvData.UserSaveData.UIData.dailyData.isClear = false;
        minimapButton.OpenRaidDungeon();
    }

    /// <summary>
    /// When today's raid is marked cleared, the popup asks to reset it at NeedCost; the reset spends
    /// NeedCost gems, counts the refresh and clears the flag.
    /// </summary>
    public void Clk_CostIn()
    {
        if (GMSvData.UserSaveData.UIData.dailyData.isClear)
        {
            string msg = string.Format(GMLocal.Localize.Text("UI_POPUP_INIT"),GMSvData.UserSaveData.UIData.dailyData.NeedCost);
            Popup.YesOrNoTextData data = new Popup.YesOrNoTextData();
            data.NO = null;
            data.OK = InitDragonDungeon;
            data.text = msg;
            Popup.Manager.Open(Popup.POPUP_TYPE.YesOrNoText, data);
        }
        else
        {
            // Not cleared yet: the battle starts only when gems cover NeedCost, and OnRaidBattle
            // spends them.
            int needDragonCost = GMSvData.UserSaveData.UIData.dailyData.NeedCost;
            if (GMData.Player.DRAGON.Count >= needDragonCost)
            {
                this.OnRaidBattle();
            }
            else
            {
                Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MONEY_NOT_ENOUGH_GEM"));
            }
        }

    }

    void OnRaidBattle()
    {
        // A party with no battle members stops here before any cost is paid.
        if (GMData.Player.party.BattleCharacterCount <= 0)
        {
            Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, "没有参加战斗的人。");
            return;
        }

        DukeManager.Instance.Level175Play();

        // NeedCost is spent here on every entry path, and PlayCnt counts the run.
        GMData.Player.DRAGON.Use(GMSvData.UserSaveData.UIData.dailyData.NeedCost);
        GMSvData.UserSaveData.UIData.dailyData.PlayCnt++;
        GMSceneManager.SceneMgr.UiScene.Clk_CloseUI();
        GMData.Player.party.SetWork(false);
        // The monster comes from the easy grade of the daily data loaded in the last OnOpen.
        GMSceneManager.SceneMgr.BattleScene.OnRaidBattle(dayDate.easy.monsterID);
    }

}
