// Achievements: progress counted as the player plays, shown on the achievement screen, claimed for gems, saved.
using System.Linq;
using GMData;
using GMSceneManager;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Each call opens the achievement screen again and picks the one slot whose title key matches;
    /// Single throws if no slot or several slots match.
    /// </summary>
    static GMAchivementSlot Slot(string title)
    {
        SceneMgr.UiScene.Clk_Achivement();
        return SceneMgr.UiScene.GetAchivementUI.grid.GetComponentsInChildren<GMAchivementSlot>().Single(s => s.titleText.ID == title);
    }

    /// <summary>
    /// Keeps the text from the last '(' to the end, for example "(2/2)"; a text without '(' makes
    /// Substring(-1) throw.
    /// </summary>
    static string Progress(GMAchivementSlot slot) { return slot.subText.text.Substring(slot.subText.text.LastIndexOf('(')); }

    [Fact]
    public void HiringCountsAndTheClaimPaysGemsAndIsSaved()
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.Inven.AddMaterial(22201, 10);
        SceneMgr.UiScene.Clk_Party();
        // Buying two more dwarves brings the hire count to the first step's target of 2.
        foreach (int id in new[] { 10002, 10003 })
            SceneMgr.UiScene.GetPartyUI.PartyInfo.partyAllList.slotList.First(r => r._character.ID == id).Clk_Buy();
        var slot = Slot("ACHIEVE_ADD_PARTY");
        Assert.Equal("(2/2)", Progress(slot));
        Assert.Equal(GMLocal.Localize.Text("UI_BUTN_GET"), slot.buttonLabel.label.text);
        Play.Act("GMAchivementSlot.Clk_Reward");   // every claim button: only a reached step's takes the tap
        Assert.Equal(5, Player.DRAGON.Count);
        Assert.IsType<Popup.GMTakeItemPopup>(Play.Top());
        Popup.Manager.Close();
        // After the claim the slot moves to the next step, so the target becomes 4 while the count
        // stays at 2.
        Assert.Equal("(2/4)", Progress(slot));
        Assert.Equal(GMLocal.Localize.Text("UI_BUTN_INCOMPLETE"), slot.buttonLabel.label.text);
        Play.Act("GMAchivementSlot.Clk_Reward");
        // The tap on a step that is not reached pays nothing, so the gem count stays at 5.
        Assert.Equal(5, Player.DRAGON.Count);
        // The save must come before Reboot, or the claim and the hire count would not survive the
        // restart.
        GMSvData.UserSaveData.Save();
        Play.Reboot();
        Assert.Equal("(3/4)", Progress(Slot("ACHIEVE_ADD_PARTY")));   // the three hired dwarves, the first step claimed
        Assert.Equal(5, Player.DRAGON.Count);
    }

    [Fact]
    public void DwarfLevelStepsCountDwarvesAtTheTargetLevelAndNeverGoBack()
    {
        Play.Boot();
        Play.Veteran(10001);
        var dwarf = Player.GetCharacter(10001);
        dwarf.LEVEL = 4;
        Player.Playdata.LEVEL = 10;
        Player.COIN.Take(100000);
        SceneMgr.UiScene.Clk_Party();
        SceneMgr.UiScene.GetPartyUI.PartyInfo.partyAllList.slotList[0].Clk_Levelup();
        // Levelling the dwarf up once from level 4 reaches the step's target level.
        Assert.Equal("(1/1)", Progress(Slot("ACHIEVE_WORKER_LV")));
        // Forcing the level back down and levelling up again must not reduce the count, which
        // shows that progress only grows.
        dwarf.LEVEL = 1;
        dwarf.LevelUP();
        Assert.Equal("(1/1)", Progress(Slot("ACHIEVE_WORKER_LV")));
    }
}
