// Boss and map change: a cleared stage calls the boss (GMBossActionPopup, boss talk), a won boss fight ends with
// GMBossActionEndPopup NextMap, a lost one with ReplayMap. The dungeon picker: GMMinimap tabs, the normal stages
// (GMMinimapBot_Normal, GMMinimapNormalSlot), the daily raid (GMMinimapBot_Raid, GMDragonDungeonLoader).
using System;
using System.Linq;
using GMData;
using GMSceneManager;
using GMSvData;
using Popup;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Read from the UI scene on each access.
    /// </summary>
    static GMMinimap Minimap { get { return SceneMgr.UiScene.GetMinimapUI; } }
    /// <summary>
    /// Single throws unless exactly one bottom panel has type T, so a missing or doubled panel
    /// fails the test at once.
    /// </summary>
    static T Bot<T>() where T : GMMinimapBot { return Minimap.BottomUI.OfType<T>().Single(); }

    /// <summary>Every block of the stage mined away: the dwarves find none left and call the boss, whose popup,
    /// talk and camera move lead into the boss fight.</summary>
    static void CallTheBoss()
    {
        // The blocks are copied with ToList first, so the loop does not enumerate the lists that
        // BlockDelete works on.
        foreach (var b in GMMapMaker.PatternArray.SelectMany(p => p._blockList).ToList()) GMMapMaker.BlockDelete(b);
        // Up to three seconds for the boss popup, then up to thirty for its talk and camera move
        // to reach the battle scene.
        Assert.True(Play.Until(() => Play.Top() is GMBossActionPopup, 3f));
        Assert.True(Play.Until(() => SceneMgr.BattleScene.gameObject.activeSelf, 30f));
        Assert.True(BattleTests.Bm._monsterList[0].isBoss);
    }

    /// <summary>Fights until the result popup opens, then the player closes it.</summary>
    static void FightToTheEnd()
    {
        BattleTests.ToTheResult();
        Play.Act("Popup.GMAnimationPopup.Clk_Close");
    }

    /// <summary>A worker that hits hard and dodges every blow calls the boss and wins the fight.</summary>
    static void BeatTheBoss()
    {
        var worker = Player.GetCharacter(10001);
        // Attack is set on the current stats and Avoid on the max stats, as the fight reads them.
        worker.currentStats.Attack = 10000;
        worker.maxStats.Avoid = 100;
        CallTheBoss();
        FightToTheEnd();
    }

    [Fact]
    public void BeatenBossLeadsToTheNextStage()
    {
        MinigameTests.Boot();
        BeatTheBoss();
        // The second argument prints the stage name if the wait times out, showing where the move
        // stopped instead of Slime2.
        Assert.True(Play.Until(() => Player.Playdata.StageName == "Slime2" && Play.Top() == null, 30f), Player.Playdata.StageName);
        Assert.True(Player.Playdata.IsClear("Slime1"));
        // The new stage is built with as many patterns as its data asks for.
        Assert.Equal(GMMapMaker.CurrentBlockData.stageData.patternCount, GMMapMaker.PatternArray.Length);
        // The boss sequence has ended, so the scene is no longer in action mode.
        Assert.False(SceneMgr.isAction);
    }

    [Fact]
    public void LostBossFightReplaysTheStage()
    {
        MinigameTests.Boot();
        var worker = Player.GetCharacter(10001);
        // One health point and no dodging make the worker lose the boss fight.
        worker.currentStats.Health = 1;
        worker.maxStats.Avoid = 0;
        CallTheBoss();
        FightToTheEnd();
        // Waits until every popup is gone and the patterns have been built again.
        Assert.True(Play.Until(() => Play.Top() == null && GMMapMaker.PatternArray != null, 30f));
        Assert.Equal("Slime1", Player.Playdata.StageName);
        Assert.False(Player.Playdata.IsClear("Slime1"));
        // The replayed stage is rebuilt to its full pattern count and is still not cleared.
        Assert.Equal(GMMapMaker.CurrentBlockData.stageData.patternCount, GMMapMaker.PatternArray.Length);
    }

    /// <summary>
    /// Marks every stage of the first maps as cleared. m is a zero-based index into the stage data,
    /// so ClearMaps(1) clears the map the picker shows as 1-x and opens 2-1.
    /// </summary>
    static void ClearMaps(int maps)
    {
        for (int m = 0; m < maps; m++)
            foreach (var b in GMDBData.instance._blockLoader.GetStageData(m).BlockDataList) Player.Playdata.InitMapClearData(b.Stage, true);
    }

    [Fact]
    public void NormalTabEntersTheNextMapsFirstStage()
    {
        MinigameTests.Boot();
        ClearMaps(1);
        SceneMgr.UiScene.Clk_Minimap();
        Assert.StartsWith("button off", GameHost.Act("GMMinimap.Clk_NormalMap_PrevMap"));   // no map before the first
        Play.Act("GMMinimap.Clk_NormalMap_NextMap");
        var slots = Bot<GMMinimapBot_Normal>().slotList;
        // After one tap on the next arrow the picker shows the second map, whose first slot reads
        // "2-1" and is open while its second is closed.
        Assert.Equal("2-1", slots[0].stageInfo.text);
        Assert.True(slots[0].openGroup.activeSelf);
        Assert.True(slots[1].closeGroup.activeSelf);
        Assert.StartsWith("button off", GameHost.Act("GMMinimapNormalSlot.Clk_InDungeon @ 1"));   // the locked second stage
        // MAP counts from one, so refusing the locked stage leaves the player on map 1.
        Assert.Equal(1, Player.Playdata.MAP);
        // Entering the open slot moves to map 2 and stage Ant1, and closes the UI.
        Play.Act("GMMinimapNormalSlot.Clk_InDungeon @ 0");
        Assert.Equal(2, Player.Playdata.MAP);
        Assert.Equal("Ant1", Player.Playdata.StageName);
        Assert.Equal("Ant1", GMMapMaker.CurrentBlockData.Stage);
        Assert.Null(SceneMgr.UiScene._currentUI);
    }

    [Fact]
    public void BeatenLastBossOfMapTwoOpensMapThree()
    {
        MinigameTests.Boot();
        ClearMaps(2);
        SceneMgr.UiScene.Clk_Minimap();
        Minimap.Clk_NormalMap_NextMap();
        // The last active slot is the final stage shown for map 2, since later slots are hidden.
        Bot<GMMinimapBot_Normal>().slotList.Last(s => s.gameObject.activeSelf).Clk_InDungeon();   // map 2's last stage
        BeatTheBoss();
        // Stage data index 2 is the third map, the one MAP reports as 3 below.
        var first = GMDBData.instance._blockLoader.GetStageData(2).BlockDataList[0].Stage;
        Assert.True(Play.Until(() => Player.Playdata.StageName == first && Play.Top() == null, 30f), Player.Playdata.StageName);
        Assert.Equal(3, Player.Playdata.MAP);
    }

    [Fact]
    public void NextMapStopsAtTheLastMap()
    {
        MinigameTests.Boot();
        ClearMaps(3);
        SceneMgr.UiScene.Clk_Minimap();
        // Three taps after clearing three maps still stop at SelectedMap 2, the zero-based third
        // map that shows "3-1".
        for (int i = 0; i < 3; i++) Minimap.Clk_NormalMap_NextMap();
        Assert.Equal(2, Bot<GMMinimapBot_Normal>().SelectedMap);
        Assert.Equal("3-1", Bot<GMMinimapBot_Normal>().slotList[0].stageInfo.text);
        Assert.StartsWith("button off", GameHost.Act("GMMinimap.Clk_NormalMap_NextMap"));   // its arrow is hidden
    }

    /// <summary>The raid tab: at the raid's level, 175, the minimap's left arrow leads to it from the map tab.</summary>
    static void ShowRaidTab()
    {
        Player.Playdata.LEVEL = 175;
        SceneMgr.UiScene.Clk_Minimap();
        Play.Act("GMMinimap.Clk_Left");
    }

    /// <summary>
    /// The reward id 26002 is counted from the gem currency, and any other id from the material
    /// bag.
    /// </summary>
    static int Owned(int id) { return id == 26002 ? Player.DRAGON.Count : Player.Inven.GetMaterialCount(id); }

    [Fact]
    public void TabsStopAtBothEnds()
    {
        MinigameTests.Boot();
        // At level 174 a left tap leaves only the NORMAL panel active.
        Player.Playdata.LEVEL = 174;
        SceneMgr.UiScene.Clk_Minimap();
        Play.Act("GMMinimap.Clk_Left");                  // the raid's level not reached
        Assert.Equal(new[] { GMMinimap.MINI_TYPE.NORMAL }, Minimap.BottomUI.Where(b => b.gameObject.activeSelf).Select(b => b.type));
        // Two right taps reach SCULPT, the right end.
        Minimap.Clk_RIght();
        Minimap.Clk_RIght();
        Assert.Equal(new[] { GMMinimap.MINI_TYPE.SCULPT }, Minimap.BottomUI.Where(b => b.gameObject.activeSelf).Select(b => b.type));
        ShowRaidTab();
        // After ShowRaidTab has opened DRAGON, another left tap stays there, the left end.
        Minimap.Clk_Left();
        Assert.Equal(new[] { GMMinimap.MINI_TYPE.DRAGON }, Minimap.BottomUI.Where(b => b.gameObject.activeSelf).Select(b => b.type));
    }

    [Fact]
    public void RaidTabFightsTodaysMonsterAndRefusesWithoutGems()
    {
        MinigameTests.Boot();
        Play.NoTutorials();
        Player.GetCharacter(10001).currentStats.Attack = 10000;
        Assert.InRange(UserSaveData.UIData.dailyData.dayoffweek, DayOfWeek.Monday, DayOfWeek.Friday);   // a first start takes a weekday
        ShowRaidTab();
        Assert.True(Bot<GMMinimapBot_Raid>().minimapButton.freeLabelObject.activeSelf);   // the first raid of the day is free
        Bot<GMMinimapBot_Raid>().Clk_FreeIn();
        Assert.True(SceneMgr.BattleScene.isRaid);
        // The monster is the easy entry of today's table row, read through DateTime.Now.
        Assert.Equal(GMDBData.instance._dailyLoader.GetDayData(DateTime.Now.DayOfWeek).easy.monsterID, BattleTests.Bm._monsterList[0].ID);
        // The free entry still counts as a play.
        Assert.Equal(1, UserSaveData.UIData.dailyData.PlayCnt);
        var reward = GMMinimapBot_Raid.takeItemList.Single();   // today's reward, shown on the tab
        int owned = Owned(reward.ID);
        // Winning pays the reward once; closing its popup adds nothing more.
        FightToTheEnd();
        Assert.True(Play.Until(() => Play.Top() is GMTakeItemPopup, 10f));
        Assert.Equal(owned + reward.Cnt, Owned(reward.ID));
        Play.Act("Popup.GMTakeItemPopup.Clk_Close");
        Assert.Equal(owned + reward.Cnt, Owned(reward.ID));

        Assert.Equal("500", Bot<GMMinimapBot_Raid>().minimapButton.costValueLabel.text);   // the tab opened at the win
        var daily = UserSaveData.UIData.dailyData;
        // Take is given the difference, so the gem count ends at exactly 600.
        Player.DRAGON.Take(600 - Player.DRAGON.Count);
        Bot<GMMinimapBot_Raid>().Clk_CostIn();            // try again, at 500 gems
        Play.Act("Popup.GMYesNoTextPopup.Clk_OK");
        // Paying 500 of 600 leaves 100, and the raid's refresh count goes to 2 with isClear reset
        // and a next cost of 1.
        Assert.Equal(new object[] { 100, 2, false, 1 }, new object[] { Player.DRAGON.Count, daily.RefreshCnt, daily.isClear, daily.NeedCost });
        daily.isClear = true;                             // cleared again: 1000 gems now, with 100 held
        // With 1000 now asked and 100 held, the entry is refused with a message, and gems, refresh
        // count and isClear stay as they were.
        Bot<GMMinimapBot_Raid>().Clk_CostIn();
        Play.Act("Popup.GMYesNoTextPopup.Clk_OK");
        Assert.IsType<GMMessagePopup>(Play.Top());
        Assert.Equal(new object[] { 100, 2, true }, new object[] { Player.DRAGON.Count, daily.RefreshCnt, daily.isClear });

        // A fresh boot replaces the state used above.
        MinigameTests.Boot();
        UserSaveData.UIData.dailyData.PlayCnt = 1;   // the second play costs 1 gem
        UserSaveData.UIData.Save();
        ShowRaidTab();
        // The paid entry is refused with a message and no battle scene opens.
        Bot<GMMinimapBot_Raid>().Clk_CostIn();
        Assert.IsType<GMMessagePopup>(Play.Top());
        Assert.False(SceneMgr.BattleScene.gameObject.activeSelf);
        Player.Playdata.TestAddExp();                    // a level-up at the cap stays at the raid's level
        Assert.Equal(175, Player.Playdata.LEVEL);
    }

    [Fact]
    public void LostRaidKeepsTheMonstersHpForTheNextEntry()
    {
        MinigameTests.Boot();
        Play.NoTutorials();
        var worker = Player.GetCharacter(10001);
        // Without dodging, the worker loses the raid fight.
        worker.maxStats.Avoid = 0;
        ShowRaidTab();
        Bot<GMMinimapBot_Raid>().Clk_FreeIn();
        var reward = GMMinimapBot_Raid.takeItemList.Single();
        int owned = Owned(reward.ID);
        FightToTheEnd();
        var daily = UserSaveData.UIData.dailyData;
        // No reward popup within three seconds and no change in the reward's count mean a lost
        // raid pays nothing.
        Assert.False(Play.Until(() => Play.Top() is GMTakeItemPopup, 3f));
        Assert.Equal(owned, Owned(reward.ID));
        Assert.False(daily.isClear);
        // The monster's saved HP is damaged but alive: at least 1 and below its table health.
        Assert.InRange(daily.bossLastHP, 1, GMDBData.instance._monsterLoader.FindItem(BattleTests.Bm._monsterList[0].ID).Health - 1);
        Assert.Equal(1, daily.NeedCost);

        // The gems are set to exactly 1, the NeedCost shown above.
        Player.DRAGON.Take(1 - Player.DRAGON.Count);
        Play.Act("GMUIScene.Clk_CloseUI");
        Assert.True(Play.Until(() => !worker.isNotBattle, 90f));   // back from rest
        ShowRaidTab();
        Bot<GMMinimapBot_Raid>().Clk_CostIn();
        Assert.True(SceneMgr.BattleScene.isRaid);
        // The new entry starts the monster at the saved HP and spends the single gem.
        Assert.Equal(daily.bossLastHP, BattleTests.Bm._monsterList[0].Health);
        Assert.Equal(0, Player.DRAGON.Count);
    }

    [Theory]
    [InlineData(DayOfWeek.Saturday)]
    [InlineData(DayOfWeek.Sunday)]
    public void WeekendRaidTakesTheSavedWeekdaysMonsters(DayOfWeek day)
    {
        Play.Boot();
        // Wednesday is stored as the saved weekday.
        UserSaveData.UIData.dailyData.dayoffweek = DayOfWeek.Wednesday;
        var weekday = GMDBData.instance._dailyLoader.GetDayData(DayOfWeek.Wednesday);
        var weekend = GMDBData.instance._dailyLoader.GetDayData(day);
        // Both weekend days return that saved weekday's three monsters.
        Assert.Equal(new[] { weekday.easy.monsterID, weekday.normal.monsterID, weekday.hard.monsterID },
            new[] { weekend.easy.monsterID, weekend.normal.monsterID, weekend.hard.monsterID });
        // A nonzero id keeps the check above from passing on two empty entries.
        Assert.NotEqual(0, weekend.easy.monsterID);
    }
}
