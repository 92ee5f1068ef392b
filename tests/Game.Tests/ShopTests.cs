// Shop: buying with gems, the free box and card pack, and real-money packs through the store stand-in (unpaid
// unless this test makes it pay).
using System.Linq;
using GMData;
using GMSceneManager;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    static GMShop Shop { get { return SceneMgr.UiScene.GetShopUI; } }

    /// <summary>
    /// Every test starts here: boot, the veteran setup, the gem balance, then the open shop, in
    /// that order. The asserts below rely on Player.DRAGON.Count equalling gems afterwards, so
    /// Open(49) leaves exactly 49.
    /// </summary>
    static void Open(int gems)
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.DRAGON.Take(gems);
        SceneMgr.UiScene.Clk_Shop();
    }

    /// <summary>Clicks the offer and says yes to the question it asks, if any; the store answers a frame later.</summary>
    static void Buy(GMShopItemSlot slot)
    {
        slot.Clk_ShopSlot();
        // Only some offers ask first (the free box does not), so the yes is clicked only when the
        // top popup is a yes/no question.
        var ask = Play.Top() as Popup.GMYesNoPopup;
        if (ask != null) ask.Clk_OK();
        // Without this wait the store's answer has not arrived yet, and the grant or refusal would
        // not be visible to the asserts.
        Play.Run(0.2f);
    }

    [Fact]
    public void KeysBoughtWithGems()
    {
        // 60 gems with 10 left afterwards means the first key offer costs 50 and gives 5 keys.
        Open(60);
        Buy(Shop.keySlots[0]);
        Assert.Equal(5, Player.KEY.Count);
        Assert.Equal(10, Player.DRAGON.Count);
    }

    [Fact]
    public void TooFewGemsRefuseTheBuy()
    {
        // 49 is one gem under that 50 price, so the buy is refused and neither keys nor gems
        // change.
        Open(49);
        Buy(Shop.keySlots[0]);
        Assert.Equal(GMLocal.Localize.Text("UI_MONEY_NOT_ENOUGH_GEM"), Play.Message());
        Assert.Equal(0, Player.KEY.Count);
        Assert.Equal(49, Player.DRAGON.Count);
    }

    [Fact]
    public void FreeBoxGivesAnItemThenWaitsAnHour()
    {
        Open(0);
        Buy(Shop.saleSlots[1]);
        Assert.Single(Player.Inven.GetEquipment);
        Assert.IsType<Popup.GMTakeItemPopup>(Play.Top());
        // Closing the reward popup first lets the countdown be read off the slot rather than from
        // behind a popup.
        Popup.Manager.Close();
        Play.Run(1.1f);   // the shop redraws the free offers each second
        Assert.True(Shop.saleSlots[1].maskTxt.gameObject.activeSelf);
        // One hour minus the seconds just waited reads as "00:59:..", so the box is locked for
        // about an hour.
        Assert.StartsWith("00:59:", Shop.saleSlots[1].resultLabel.label.text);
        Buy(Shop.saleSlots[1]);
        // The second try inside that hour adds nothing, so the inventory still holds one item.
        Assert.Single(Player.Inven.GetEquipment);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RecipeBoughtWithGemsUnlessAllAreKnown(bool allKnown)
    {
        Open(100);
        // With every normal recipe learned up front, a bought recipe can teach nothing new, which
        // is the refused case.
        if (allKnown) foreach (var r in GMDBData.instance._recipeLoader.RecipeDataList_normal) Player.recipe.AddItem(r.ID);
        int known = Player.recipe.GetGradeCount(GRADE.NORMAL);
        Shop.Clk_Tap("Tap3");
        Buy(Shop.recipeSlots[0]);
        // The recipe result arrives later than the usual 0.2 seconds, so the test waits longer
        // here.
        Play.Run(2f);
        Assert.Equal(allKnown ? known : known + 1, Player.recipe.GetGradeCount(GRADE.NORMAL));
        // A new recipe costs all 100 gems (100 to 0); when all are known the gems stay at 100.
        Assert.Equal(allKnown ? 100 : 0, Player.DRAGON.Count);
        if (allKnown) Assert.Equal(GMLocal.Localize.Text("UI_SHOP_RECIPE_RESULT_F"), Play.Message());
        else Assert.IsType<Popup.GMTakeItemPopup>(Play.Top());
    }

    [Fact]
    public void StoreAnsweringUnpaidGrantsNothing()
    {
        Open(0);
        // Buy waits for the store's answer, which stays unpaid unless the test sets TestStorePays.
        Buy(Shop.dragonSlots[0]);
        Shop.Clk_Tap("Tap2");
        Buy(Shop.packageSlots[0]);
        Assert.Equal(0, Player.DRAGON.Count);
        Assert.Equal(0, Player.Inven.GetMaterialCount(22201));
        // An unpaid answer leaves the gem pack, the package's material and its buy count all at
        // zero.
        Assert.Equal(0, Player.shop.Package1.BuyCount);
    }

    [Fact]
    public void PaidStoreGrantsGemsPackagesInOrderAndLegendItems()
    {
        // The switch is static, so the finally block resets it and later tests keep the unpaid
        // default.
        UnityPurchasing.TestStorePays = true;
        try
        {
            Open(0);
            Buy(Shop.dragonSlots[0]);
            // The first gem pack adds 100 gems.
            Assert.Equal(100, Player.DRAGON.Count);
            Shop.Clk_Tap("Tap2");
            Buy(Shop.packageSlots[1]);   // package 2 waits for package 1
            // The gems are still 100 here, so buying package 2 first grants nothing.
            Assert.Equal(100, Player.DRAGON.Count);
            Buy(Shop.packageSlots[0]);
            // Package 1 adds 300 gems (100 to 400), 30 of material 22201 and one to its buy count.
            Assert.Equal(400, Player.DRAGON.Count);
            Assert.Equal(30, Player.Inven.GetMaterialCount(22201));
            Assert.Equal(1, Player.shop.Package1.BuyCount);
            // Once package 1 is bought, package 2's mask is hidden and package 3 shows its own
            // mask text.
            Assert.False(Shop.packageSlots[1].maskTxt.gameObject.activeSelf);
            Assert.Equal(GMLocal.Localize.Text("UI_SHOP_PACKAGE3_MASK"), Shop.packageSlots[2].maskTxt.label.text);
            Buy(Shop.packageSlots[3]);
            // The fourth package adds 500 gems (400 to 900), and the next line checks the four
            // items it gives.
            Assert.Equal(900, Player.DRAGON.Count);
            Assert.Equal(new[] { 30030, 31030, 32030, 33030 }, Player.Inven.GetEquipment.Select(i => i.ID).OrderBy(i => i));
            var legend = GMLegendItemSlot.LegendListSlot.Single(l => l.job == JOB.WORKER);
            // The legend item for JOB.WORKER is bought through its info popup's OK rather than
            // through Buy.
            legend.Clk_Slot();
            Assert.IsType<Popup.GMShopLegendInfoPopup>(Play.Top()).Clk_OK();
            Play.Run(0.2f);
            // The legend adds 1000 gems (900 to 1900), item 30047 and one to Legend2Tier1's buy
            // count.
            Assert.Equal(1900, Player.DRAGON.Count);
            Assert.Contains(Player.Inven.GetEquipment, i => i.ID == 30047);
            Assert.Equal(1, Player.shop.Legend2Tier1.BuyCount);
        }
        finally { UnityPurchasing.TestStorePays = false; }
    }

    [Fact]   // the "no inventory space" popup must also keep the pack from being rolled and added
    public void FreeCardPackWithoutRoomIsNotRolled()
    {
        Open(0);
        // Single throws unless exactly one shop entry across all lists is named UI_SHOP_SKILL1.
        var skill1 = Shop.shopLoader.recipeShopList.SelectMany(d => d.shopList).Single(d => d.Name == "UI_SHOP_SKILL1");
        // Copying that entry into today's data makes the day's sale slot offer the card pack.
        ShopData.Copy(ref Player.shop.Today.shopData, skill1);   // today's offer: the card pack
        Shop.Clk_Tap("Tap1");
        Shop.saleSlots[0].Clk_ShopSlot();   // look at today's pack of ten, then say no
        var pack = (Popup.GMShopCardPopup)Play.Top();
        pack.Clk_SelectCard("SkillCardPac");
        pack.Clk_NO();
        // Adding 30001 thirty-seven times leaves no inventory room, as the message asserted below
        // confirms.
        for (int i = 0; i < 37; i++) Player.Inven.AddItem(30001);
        Buy(Shop.saleSlots[2]);
        // The three seconds give any roll time to run; the asserts then show no card was added.
        Play.Run(3f);
        Assert.Empty(Player.Inven.GetCard);
        Assert.Equal(GMLocal.Localize.Text("UI_TEXT_NOMORE_INVENTORY"), Play.Message());
    }
}
