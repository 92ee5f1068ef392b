// Home: the home menu's daily quests and smithy quests, counted by play and claimed, and the gem trade.
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Looked up again through Play.Find on each read, so every test gets the home UI that is live
    /// after its own boot.
    /// </summary>
    static GMHomeUI Home { get { return Play.Find<GMHomeUI>(); } }

    /// <summary>Today's draw puts "make an item" (D42, group 4) in the fourth quest slot; then an ingot is made.</summary>
    static void MakeAnIngot()
    {
        Play.Boot();
        Play.Veteran(10001);
        // The fourth slot (index 3) is overwritten after Veteran and before the smithy is used, so
        // the item made below counts toward it.
        Player.dailyQuestInfo.questInfo[3].SetData("D42");
        Player.dailyQuestInfo.CheckedQuest();
        SceneMgr.UiScene.Clk_Smithy();
        SmithyTests.Put(0, 21101, 1);
        SceneMgr.UiScene.GetSmithyUI.Clk_MakeItem();
        // Waits up to ten seconds of game time for the make-success popup; if it never opens, the
        // make did not finish and the quest counts would be wrong.
        Assert.True(Play.Until(() => Play.Top() is GMMakeSuccessPopup, 10f));
        // Closing the popup and then the smithy leaves the home menu reachable for the tests that
        // follow.
        Manager.Close();
        SceneMgr.UiScene.Clk_CloseUI();
    }

    [Fact]
    public void MadeItemCountsForTheDailyQuestWhichPaysOnce()
    {
        MakeAnIngot();
        Home.Clk_QuestUI();
        var quest = Play.Find<GMHomeQuestUI>().slotList[3];
        // One item made against a target of one; the daily slot puts the count in brackets.
        Assert.Equal("(1/1)", quest.countText.text);
        // The first claim pays 1500 coins and one key and opens the take-item popup.
        quest.Clk_Reward();
        Assert.Equal(1500, Player.COIN.Count);
        Assert.Equal(1, Player.KEY.Count);
        Assert.IsType<GMTakeItemPopup>(Play.Top());
        Manager.Close();
        // A second claim after that popup closes pays nothing, and the coins stay at 1500.
        quest.Clk_Reward();
        Assert.Equal(1500, Player.COIN.Count);
        Assert.Equal(1, Player.dailyQuestInfo.questInfo[5].clearCnt);   // one quest of the day's five done
    }

    [Fact]
    public void SmithyQuestPaysAndMovesOnToTheNext()
    {
        MakeAnIngot();
        Home.Clk_QuestUI();
        var ui = Play.Find<GMHomeQuestUI>();
        ui.Clk_Tab_Smithy();
        // The smithy tab shows the count without brackets, unlike the daily slot's "(1/1)".
        Assert.Equal("1/1", ui.smithySlot.playCntLabel.text);
        // The claim pays 500 coins and 5 pieces of material 21101. It then resets the count to
        // "0/1" and moves the label to the second target's text.
        ui.smithySlot.Clk_Reward();
        Assert.Equal(500, Player.COIN.Count);
        Assert.Equal(5, Player.Inven.GetMaterialCount(21101));
        Assert.Equal("0/1", ui.smithySlot.playCntLabel.text);
        Assert.Equal(GMLocal.Localize.Text("QUEST_S_TARGET_2"), ui.smithySlot.bot.text);
    }

    [Theory]
    [InlineData(1000, true)]
    [InlineData(999, false)]
    public void TradeTakesMaterialAndCoins(int coins, bool traded)
    {
        Play.Boot();
        Play.Veteran(10001);
        // The level is raised before the trade UI opens.
        Player.Playdata.LEVEL = 12;
        Home.Clk_TradeUI();
        var trade = Play.Find<GMHomeTradeUI>();
        var slot = Player.tradeInfo.slotData[0];
        // Slot 0 is set to ask for exactly one piece, and the player is given that one piece plus
        // the coins under test.
        slot.fromCnt = 1;
        Player.Inven.AddMaterial(slot.fromID, 1);
        Player.COIN.Take(coins);
        trade.Clk_Trade(trade.tradeSlot[0].buttonObj);
        // The cases bracket the price: with 1000 coins the piece and all 1000 coins go and one
        // toID material arrives, and with 999 nothing moves.
        Assert.Equal(traded ? 1 : 0, Player.Inven.GetMaterialCount(Player.tradeInfo.toID));
        Assert.Equal(traded ? 0 : 1, Player.Inven.GetMaterialCount(slot.fromID));
        Assert.Equal(traded ? 0 : coins, Player.COIN.Count);
        // The button label changes from the trade text to the purchased text only when the trade
        // goes through.
        Assert.Equal(GMLocal.Localize.Text(traded ? "UI_SHOP_PURCHASED" : "UI_BUTN_TRADE"), trade.tradeSlot[0].buttonMessage.label.text);
    }
}
