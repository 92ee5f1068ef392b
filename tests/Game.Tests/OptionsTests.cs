// Options and exit, messages, and analytics with the device id.
using System;
using System.IO;
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Finds the music as the one looping AudioSource among all live objects; Single throws, and so
    /// fails the test, when there is none or more than one.
    /// </summary>
    static AudioSource Bgm { get { return EngineHost.AllObjects.Select(g => g.GetComponent<AudioSource>()).Single(a => a != null && a.loop); } }

    // ---- 25 options and exit ----

    [Fact]
    public void SoundOffMutesTheMusicAndStaysOffAfterARestart()
    {
        Play.Boot();
        Play.Veteran(10001);
        SceneMgr.UiScene.Clk_Option();
        var options = Assert.IsType<GMOptionPopup>(Play.Top());
        // Opening the options popup sets SceneMgr.isAction, and Clk_Close must clear it again.
        Assert.True(SceneMgr.isAction);
        // Both switches are turned off so that the reboot can show each one was stored: the music
        // stays muted and touchGodHand stays false.
        options.Clk_SoundOFF();
        options.Clk_TouchEffectOFF();
        Assert.True(Bgm.mute);
        Assert.Equal("UI_BTN_5", options.soundButton[1].spriteName);
        options.Clk_Close();
        Assert.False(SceneMgr.isAction);
        // Reboot reuses the same data folder, so whatever is read back is what the game stored
        // when the options were changed.
        Play.Reboot();
        Assert.True(Bgm.mute);
        Assert.False(GMTouchGodHandUI.touchGodHand);
    }

    /// <summary>
    /// The first case quits past the tutorial and keeps the 123 coins, the second quits at save id
    /// 6 and keeps nothing, and the third refuses, so no quit save is made.
    /// </summary>
    [Theory]
    [InlineData(true, 14)]
    [InlineData(true, 6)]
    [InlineData(false, 14)]
    public void BackKeyAsksToQuitAndQuitSavesOnlyPastTheTutorial(bool yes, int tutorialSave)
    {
        Play.Boot();
        Play.Veteran(10001);
        GMTutorialManager.TutoriaSaveID = tutorialSave;
        Player.COIN.Take(123);
        Play.Act("key Escape");
        var ask = Assert.IsType<GMExitPopup>(Play.Top());
        // The exit popup pauses the game with timeScale 0, and either answer must set it back to
        // 1.
        Assert.Equal(0f, Time.timeScale);
        if (yes) ask.Clk_OK(); else ask.Clk_NO();
        Assert.Equal(yes, EngineHost.QuitRequested);
        Assert.Equal(1f, Time.timeScale);
        Play.Reboot();
        // Only a confirmed quit with a save id of at least 7 keeps the coins. For example, yes
        // with id 6 reboots to 0 coins.
        Assert.Equal(yes && tutorialSave >= 7 ? 123 : 0, Player.COIN.Count);
    }

    // ---- 26 messages ----

    [Fact]
    public void LevelUpPopupGivesTheLevelRewardsThenAHint()
    {
        Play.Boot();
        Play.Veteran(10001);
        // Mines at most 600 times, 0.1 s apart, and stops as soon as the level passes 1, so a
        // level-up that never comes fails the asserts below rather than looping forever.
        for (int i = 0; i < 600 && Player.Playdata.LEVEL == 1; i++) { SceneMgr.UiScene.Mining(); Play.Run(0.1f); }
        var popup = Assert.IsType<GMAnimationPopup>(Play.Top());
        Assert.Equal(2, Player.Playdata.LEVEL);
        Assert.True(popup.levelUP.gameObject.activeSelf);
        Assert.Equal(5, Player.DRAGON.Count);   // level 2 reward: 200 coins and 5 gems
        Assert.True(Player.COIN.Count >= 200);
        popup.Clk_Close();
        Play.Run(0.1f);
        // Single requires exactly one LEVEL hint among the help messages.
        var hint = SceneMgr.UiScene.helpMessage.Single(h => h.TYPE == HelpMessageData.TYPE.LEVEL);
        Assert.True(hint.panelObj.activeSelf);   // the level-up hint, until a dwarf is levelled up
        // Levelling up the first dwarf of the party list is what hides the hint, and it is checked
        // one tick after the UI closes.
        SceneMgr.UiScene.Clk_Party();
        SceneMgr.UiScene.GetPartyUI.PartyInfo.partyAllList.slotList[0].Clk_Levelup();
        SceneMgr.UiScene.Clk_CloseUI();
        Play.Run(0.1f);
        Assert.Equal(2, Player.GetCharacter(10001).LEVEL);
        Assert.False(hint.panelObj.activeSelf);
    }

    [Fact]
    public void FullBagShowsANoticeThatSlidesAway()
    {
        Play.Boot();
        Play.Veteran(10001);
        // Adding item 30001 forty-one times is expected to fill the bag and raise the notice.
        for (int i = 0; i < 41; i++) Player.Inven.AddItem(30001);
        var notice = SceneMgr.UiScene._notifyUI._msgUI;
        Assert.True(notice.gameObject.activeSelf);
        Assert.Equal("가방이 가득 찼습니다.", notice.localChange.label.text);
        // After 3 s of game time the notice has slid away and is inactive.
        Play.Run(3f);
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void TakenItemsAreMergedAndThePopupClosesItself()
    {
        Play.Boot();
        Play.Veteran(10001);
        // Two entries with the same ID 26001 (5 and 7) must merge into one row, so exactly one
        // grid child is left active.
        GMTakeItemPopup.takeItemArray = new[] { new TakeItemData { ID = 26001, Cnt = 5 }, new TakeItemData { ID = 26001, Cnt = 7 } };
        Manager.Open(POPUP_TYPE.ITEM_TAKE);
        var popup = Assert.IsType<GMTakeItemPopup>(Play.Top());
        var grid = popup.grid.transform;
        Assert.Equal(1, Enumerable.Range(0, grid.childCount).Count(i => grid.GetChild(i).gameObject.activeSelf));
        // After 17 s of game time the popup has closed without a click, leaving the popup stack
        // empty and isAction cleared.
        Play.Run(17f);
        Assert.Null(Play.Top());
        Assert.False(SceneMgr.isAction);
    }

    [Fact]
    public void IdleDwarvesChatter()
    {
        Play.Boot();
        Play.Veteran(10001, 10101);
        var talk = SceneMgr.UiScene._talkUIManager;
        // Waits up to 30 s for any talk panel of the two party dwarves to show.
        Assert.True(Play.Until(() => talk._talkUI.Any(t => t.talkPanel.gameObject.activeSelf), 30f));
        Assert.StartsWith("TALK_", talk._talkUI.First(t => t.talkPanel.gameObject.activeSelf).localChange.ID);
    }

    // ---- 27 analytics and device id ----

    [Fact]
    public void DeviceIdIsKeptAndReportedWithEachSession()
    {
        Play.Boot();
        // The id is read after the first boot and must appear in that boot's setUserId line.
        string id = DukeUtil.GetUniqueID();
        Assert.Contains("[Adbrix] setUserId " + id, Play.BootLog);
        // Reboot replaces BootLog, so the second check looks at the new session's report of the
        // same id.
        Play.Reboot();
        Assert.Equal(id, DukeUtil.GetUniqueID());
        Assert.Contains("[Adbrix] setUserId " + id, Play.BootLog);
    }

    [Fact]
    public void SixthDwarfHiredIsReportedOnce()
    {
        // The hires happen after boot, so their report is not in BootLog. The whole console is
        // captured instead and restored in the finally.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Play.Boot();
            // Five party dwarves plus two hires make 7 employed, which crosses six once.
            Play.Veteran(10001, 10002, 10003, 10004, 10005);
            Player.Inven.AddMaterial(22301, 10);
            SceneMgr.UiScene.Clk_Party();
            SceneMgr.UiScene.GetPartyUI.Clk_MenuDwarfList_Warrior(null);
            var rows = SceneMgr.UiScene.GetPartyUI.PartyInfo.partyAllList.slotList;
            rows[0].Clk_Buy();
            rows[1].Clk_Buy();
            Assert.Equal(7, Player.party.GetEmployDwarfCount);
            // Counts the trimmed lines that equal the event, so the second hire past six must not
            // log it again.
            Assert.Equal(1, log.ToString().Split('\n').Count(l => l.Trim() == "[Adbrix] retention party_character_6over"));
        }
        finally { Console.SetOut(console); }
    }
}
