// Chests: a mined chest block opens GMChestOpenPopup; a chest opened with keys (GMChestUI.Clk_Open) rolls
// its bundle and GMChestListPopup grants it; too few keys leave a chest shut; the popup closes itself after 30 s.
using System.Linq;
using System.Reflection;
using GMData;
using Popup;
using Xunit;

public class ChestTests
{
    static GMChestOpenPopup MineChest(int keys)
    {
        MinigameTests.Boot();
        Player.KEY.Take(keys);
        var block = GMMapMaker.PatternArray.SelectMany(p => p._blockList).First(b => b._blockType == GMPatternData.BLOCK_TYPE.BLOCK);
        block.Init(GMPatternData.BLOCK_TYPE.TREASURE_CHEST);   // as the map maker places a chest
        block.Mining(null, 1e6f, true);
        return Assert.IsType<GMChestOpenPopup>(Play.Top());
    }

    [Fact]
    public void KeyChestGrantsItsRolledBundle()
    {
        var popup = MineChest(10);
        int coins = Player.COIN.Count;
        var chest = popup.chest[0];
        int cost = int.Parse(chest._countLabel.text);
        chest.Clk_Open();
        Assert.IsType<GMChestListPopup>(Play.Top());
        Assert.Equal("check", chest._chestSprite.spriteName);   // opened: it can't be opened again
        var rolled = (System.Collections.Generic.List<ChestPopupListData>)typeof(GMChestOpenPopup)
            .GetField("ChestItemList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
        Assert.Equal(coins + rolled.Where(r => r.ID == 26001).Sum(r => r.CNT), Player.COIN.Count);
        int keys = 10 - cost + rolled.Where(r => r.ID == 26003).Sum(r => r.CNT);
        Assert.InRange(Player.KEY.Count, keys, keys + rolled.Count(r => r.ID > 26100 && r.ID < 26200));   // a known recipe turns into a key
        foreach (var r in rolled.Where(r => r.ID < 26001 || r.ID > 26300))
            Assert.True(Player.Inven.ContainsMaterial(r.ID) || Player.Inven.ContainsEquipment(r.ID), "reward " + r.ID);
    }

    [Fact]
    public void WithoutKeysTheChestsStayShutAndThePopupClosesItself()
    {
        var popup = MineChest(0);
        Assert.StartsWith("button off", GameHost.Act("GMChestUI.Clk_Open"));   // each chest's key button
        Assert.Same(popup, Play.Top());
        Assert.DoesNotContain(popup.chest, c => c.isItChecked());
        Play.Run(29);
        Assert.Same(popup, Play.Top());
        Play.Run(2);
        Assert.Null(Play.Top());
        Assert.False(GMSceneManager.SceneMgr.isAction);
    }
}
