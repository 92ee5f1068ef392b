// Tables: GMDBData loads every table, builds the look-ups and the dwarf roster; Localize loads the text tables.
using System.Linq;
using GMData;
using Xunit;

public class TablesTests
{
    [Fact]
    public void BootLoadsEveryTableTheRosterAndTheText()
    {
        Play.Boot();
        var db = GMDBData.instance;
        Assert.All(typeof(GMDBData).GetFields(), f => Assert.NotNull(f.GetValue(db)));
        Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { Player.WorkerList, Player.WarriorList, Player.ChefList, Player.ThiefList }.Select(l => l.Count));
        Assert.Equal(JOB.THIEF, Player.GetCharacter(10304).job);
        Assert.Equal(new[] { 0, 15, 35 }, db.maxLv.Take(3));
        Assert.NotNull(db._itemLoader.FindItem(21101));
        Assert.Equal(60901, db._blockLoader.FindBlockData(1, "Slime7").stageData.talkID);
        Assert.Equal("Ant1", db._blockLoader.FindBlockData(1, "Slime7").stageData.openStage2);
        Assert.Equal("슬라임 동굴 1", GMLocal.Localize.Text("STAGE_NAME_Slime1"));
        Assert.Contains("minimapName/label: \"슬라임 동굴 1\"", Play.Screen());
    }

    [Fact]
    public void QuotedCellsKeepTheirCommasAndTheRowItsColumns()
    {
        Play.Boot();
        var tutorial = GMDBData.instance._tutorialLoader;
        var row = tutorial.tutorialList[tutorial.DAILY_L];   // the text after the row whose last cell marks DAILY_L
        Assert.Equal("You lost, but the monster keeps its wounds. Try again!", row.TEXT);
        Assert.True(row.isLeft);
    }
}
