// Ads: rewarded videos through OneWay (the ads screen, the chest popup's key ad and its free chests), paced by AdsIntervalManager,
// and the app's resume after a video (GMPauseProcess) not taken for the player coming back.
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class AdsTests
{
    [Fact]
    public void WatchedVideoPaysTheNextRewardThenTheButtonWaits()
    {
        Play.Boot();
        Play.Veteran(10001);
        SceneMgr.UiScene.Clk_Ads();
        var ads = SceneMgr.UiScene.GetAdsUI;
        ads.Clk_ADS();
        Play.Run(0.2f);
        Assert.Equal(100, Player.COIN.Count);   // the first reward of the table: 100 coins
        Assert.Equal(1, Player.Playdata.adsReward.COUNT);
        Assert.IsType<GMTakeItemPopup>(Play.Top());
        Assert.False(ads.adsButtonSprite.GetComponent<UnityEngine.BoxCollider>().enabled);
        Manager.Close();
        ads.Clk_ADS();   // within the three minutes: no video
        Play.Run(0.2f);
        Assert.Equal(100, Player.COIN.Count);
        Assert.Equal(0, Player.DRAGON.Count);
    }

    [Fact]
    public void AVideosRewardIsKeptAfterARestart()
    {
        Play.Boot();
        Play.Veteran(10001);
        Play.Act("GMUIScene.Clk_Ads");
        Play.Act("GMAdsUI.Clk_ADS");
        Play.Run(0.2f);
        Play.Reboot();
        Assert.Equal(100, Player.COIN.Count);   // the first reward of the table
        Assert.Equal(1, Player.Playdata.adsReward.COUNT);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ChestPopupKeyVideoAndAFreeChestsVideoEachPlayAndPayOnce(bool keyFirst)
    {
        Play.Boot();
        Play.Veteran(10001);
        var block = GMMapMaker.PatternArray.SelectMany(p => p._blockList).First(b => b._blockType == GMPatternData.BLOCK_TYPE.BLOCK);
        block.Init(GMPatternData.BLOCK_TYPE.TREASURE_CHEST);
        block.Mining(null, 1e6f, true);
        var popup = Assert.IsType<GMChestOpenPopup>(Play.Top());
        var free = popup.chest[0];
        free.SetFree(true);                    // as the popup's free roll marks a chest
        free.BoxRefresh();
        System.Action keyVideo = () =>
        {
            int keys = Player.KEY.Count;
            Play.Act("GMChestOpenPopup.Clk_ADS");
            Play.Run(0.2f);
            Assert.Equal(keys + 3, Player.KEY.Count);
            Assert.False(popup.KeyADSButtonObj.activeSelf);
        };
        System.Action freeChestVideo = () =>
        {
            Play.Act("GMChestUI.Clk_ADS");
            Play.Run(0.2f);
            Assert.IsType<GMChestListPopup>(Play.Top());   // the chest's bundle is granted
            Assert.True(free.isItChecked());
            Manager.Close();
        };
        if (keyFirst) { keyVideo(); freeChestVideo(); }
        else { freeChestVideo(); keyVideo(); }
        Assert.Same(popup, Play.Top());
    }

    [Fact]
    public void ResumeAfterAVideoIsNotTakenForAReturnToTheGame()
    {
        Play.Boot();
        Play.Veteran(10001);
        var pause = Play.Find<GMPauseProcess>().transform;
        SceneMgr.UiScene.Clk_Ads();
        SceneMgr.UiScene.GetAdsUI.Clk_ADS();
        Assert.True(AdsIntervalManager.Instance.isPauseByReward());
        pause.SendMessage("OnApplicationPause", false);   // back from the video
        Assert.False(AdsIntervalManager.Instance.isPauseByReward());
    }
}
