// Sculpt: the sculpt tab's start button opens GMSculptMgr; after Ready-Set-GO the player's taps carve the
// statue (GMUIScene.SculptTouch), a finished statue counts a clear and its milestone reward, and when the 60 s run
// out the rewards are paid and the minimap comes back.
using System.Linq;
using GMData;
using GMSceneManager;
using GMSvData;
using Popup;
using Xunit;

public class SculptTests
{
    static void StartSculpt()
    {
        MinigameTests.Boot();
        Player.Playdata.LEVEL = 50;
        SceneMgr.UiScene.Clk_Minimap();
        SceneMgr.UiScene.GetMinimapUI.Clk_RIght();
        var tab = SceneMgr.UiScene.GetMinimapUI.BottomUI.OfType<GMMinimapBot_Sculpt>().Single();
        Assert.True(tab.minimapButton.startLabelObject.activeSelf);
        tab.Clk_RankStart();
    }

    /// <summary>Taps the statue n times, each after the tap throttle's 0.05 s.</summary>
    static void Tap(int n)
    {
        for (int i = 0; i < n; i++) { Play.Run(0.07f); SceneMgr.UiScene.SculptTouch(); }
    }

    [Fact]
    public void CarvedStatuePaysItsMilestoneWhenTimeRunsOut()
    {
        StartSculpt();
        Assert.True(GMSculptMgr.IsOpen);
        Play.Run(3.3f);   // Ready, Set, GO!
        float hp = GMDBData.instance._sculptLoader.HpList[0];
        Tap((int)System.Math.Ceiling(hp / Player.Playdata.touchAttack));
        Play.Run(0.5f);   // the finished statue slides out and a new one in
        Assert.Equal(1, UserSaveData.UIData.sculptData.clearCnt);
        Assert.Equal("1", SceneMgr.UiScene.sculptUI.countLabel.text);
        Assert.EndsWith("/" + GMDBData.instance._sculptLoader.HpList[1], SceneMgr.UiScene.sculptUI.hpLabel.text);
        int coins = Player.COIN.Count;
        Assert.True(Play.Until(() => !GMSculptMgr.IsOpen, 65f));
        var paid = GMTakeItemPopup.takeItemArray;
        int cleared = UserSaveData.UIData.sculptData.clearCnt;   // the dwarves carve too
        Assert.Equal(GMDBData.instance._sculptLoader.GetData.scuiptdata.Where(r => r.scuiptCnt <= cleared).Select(r => r.id), paid.Select(t => t.ID));
        Assert.Equal(coins + paid.Where(t => t.ID == 26001).Sum(t => t.Cnt), Player.COIN.Count);
        Assert.IsType<GMTakeItemPopup>(Play.Top());
        Assert.Same(SceneMgr.UiScene.GetMinimapUI, SceneMgr.UiScene._currentUI);
        Assert.True(SceneMgr.UiScene.GetMinimapUI.BottomUI.OfType<GMMinimapBot_Sculpt>().Single().minimapButton.waitGroupObject.activeSelf);   // next run in an hour
    }

    [Fact]
    public void ARunLateInTheEveningIsForgottenTheNextDay()
    {
        Play.Boot();
        var sculpt = UserSaveData.UIData.sculptData;
        long stored = System.DateTime.Today.AddMinutes(-30).AddHours(1).Ticks;   // played at 23:30 yesterday, stored an hour ahead
        sculpt.Load(new Boomlagoon.JSON.JSONObject { { "SAVE_TICK", stored }, { "clearCnt", 3 }, { "Attribute", "FIRE" } });
        Assert.Equal(0, sculpt.clearCnt);
    }
}
