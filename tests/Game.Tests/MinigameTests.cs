// Minigames: a mined mineral block opens GMMineralMiniGamePopup (swing as the arrow crosses the coin, gem
// and ore zones), a mined gem block opens GMGemMinigamePopup (break the blocks before the timer); each reward is
// granted once, and the popup hands the list to the take-item popup when it ends.
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class MinigameTests
{
    /// <summary>Boots past the tutorials with a worker.</summary>
    internal static void Boot()
    {
        Play.Boot();
        Play.Veteran(10001);
    }

    /// <summary>Taps a block of this type until it breaks (GMBlock.Mining, as a tap does).</summary>
    internal static void MineBlock(GMPatternData.BLOCK_TYPE type)
    {
        var block = GMMapMaker.PatternArray.SelectMany(p => p._blockList).First(b => b._blockType == type);
        block.Mining(null, 1e6f, true);
    }

    static int Got(int id) { return GMTakeItemPopup.takeItemArray.Where(t => t.ID == id).Sum(t => t.Cnt); }

    [Fact]
    public void MineralSwingsGrantEachZoneOnce()
    {
        Boot();
        int coins = Player.COIN.Count, gems = Player.DRAGON.Count;
        MineBlock(GMPatternData.BLOCK_TYPE.MINERAL);
        var game = Assert.IsType<GMMineralMiniGamePopup>(Play.Top());
        Assert.True(Play.Until(() => game._clkObject.activeSelf, 5f));   // the 3-2-1 countdown
        foreach (var zone in new[] { game._coinArea, game._dragonArea, game._mineralArea }.OrderBy(z => z.cachedTransform.localPosition.x))
        {
            float x = zone.cachedTransform.localPosition.x + 1;
            Assert.True(Play.Until(() => game._arrowTRS.localPosition.x >= x, 10f));
            Play.Act("GMMineralMiniGamePopup.Clk");
            Play.Run(0.45f);     // the swing clip: its hit event, then back to idle
        }
        Assert.True(Play.Until(() => !game.gameObject.activeSelf, 60f));   // the three rounds run out
        Assert.IsType<GMTakeItemPopup>(Play.Top());
        Assert.True(GMTakeItemPopup.takeItemArray.Length >= 3);   // the opening roll, then the three zones
        Assert.Equal(coins + Got(26001), Player.COIN.Count);
        Assert.Equal(gems + Got(26002), Player.DRAGON.Count);
        foreach (var ore in GMTakeItemPopup.takeItemArray.Where(t => t.ID < 26001).GroupBy(t => t.ID))
            Assert.Equal(ore.Sum(t => t.Cnt), Player.Inven.GetMaterialCount(ore.Key));
    }

    [Fact]
    public void SwingOutsideTheZonesGrantsNothing()
    {
        Boot();
        MineBlock(GMPatternData.BLOCK_TYPE.MINERAL);
        var game = (GMMineralMiniGamePopup)Play.Top();
        Assert.True(Play.Until(() => game._clkObject.activeSelf, 5f));
        float end = new[] { game._coinArea, game._dragonArea, game._mineralArea }.Max(z => z.cachedTransform.localPosition.x + z.width) + 1;
        Assert.True(Play.Until(() => game._arrowTRS.localPosition.x > end, 10f));
        Play.Act("GMMineralMiniGamePopup.Clk");
        Play.Run(0.3f);
        Assert.Equal(2, game.MiningCount);   // the swing is spent
        Assert.True(game._coinArea.gameObject.activeSelf && game._dragonArea.gameObject.activeSelf && game._mineralArea.gameObject.activeSelf);
    }

    [Fact]
    public void GemBlocksPayTheirItemsWhenBroken()
    {
        Boot();
        MineBlock(GMPatternData.BLOCK_TYPE.GEMSTONE);
        var game = Assert.IsType<GMGemMinigamePopup>(Play.Top());
        Play.Run(3.2f);   // Ready, Set, Go
        foreach (var slot in game.blockSlot)
            for (int i = 0; i <= game.blockHP; i++) { game.Clk_Press(slot); game.Clk_Release(); }
        Assert.True(Play.Until(() => !game.gameObject.activeSelf, 2f));   // all broken: it closes at the next tick
        Assert.Equal(Got(26001), Player.COIN.Count);
        foreach (var t in GMTakeItemPopup.takeItemArray.Where(t => t.ID > 26001).GroupBy(t => t.ID))
            Assert.Equal(t.Sum(x => x.Cnt), Player.Inven.GetMaterialCount(t.Key));
    }
    [Fact]
    public void ClosingAGameSavesItsRewardsAndTheDwarvesGoBackToWork()
    {
        Boot();
        MineBlock(GMPatternData.BLOCK_TYPE.GEMSTONE);
        var gem = (GMGemMinigamePopup)Play.Top();
        Assert.True(Play.Until(() => !gem.gameObject.activeSelf, 30f));   // the timer runs out: the opening roll alone
        Assert.IsType<GMTakeItemPopup>(Play.Top());
        Play.Act("GMTakeItemPopup.Clk_Close");
        Assert.Equal(0, Player.party.GetPartyList[0].DWARF._animator.GetInteger("State"));   // mining again
        int coins = Player.COIN.Count;
        Play.Reboot();
        Assert.Equal(coins, Player.COIN.Count);
    }
}
