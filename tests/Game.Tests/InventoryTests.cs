// Inventory: GMInventory pages and page purchase, slots, the item popup (equip, unequip, sell) and the
// material popup (sell a count); full inventory and refused purchases.
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class InventoryTests
{
    /// <summary>
    /// Read from the scene manager on each access rather than cached.
    /// </summary>
    static GMInventory Inv { get { return SceneMgr.UiScene.GetInventoryUI; } }

    /// <summary>The player taps the inventory slot under grid cell i.</summary>
    static void TapSlot(int i) { Inv.Clk_InventorySlot(Inv.itemListGridTRS.GetChild(i)); }

    [Fact]
    public void EquipUnequipAndSellAWeaponFromItsSlot()
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.TakeItem(30001);   // worker's weapon
        SceneMgr.UiScene.Clk_Inventory();
        var worker = Player.GetCharacter(10001);
        // Attack is read before equipping, so the rise at the assert can be measured against it.
        float attack = worker.maxStats.Attack;
        TapSlot(0);
        var popup = Assert.IsType<GMInvenItemPopup>(Play.Top());
        // The same button puts a worn item on; on a worn item it takes the item off.
        popup.Clk_Epuip();
        Assert.Equal(30001, worker.Weapon.ID);
        Assert.True(worker.maxStats.Attack > attack);
        Manager.Close();
        Play.Act("GMCharacter.Clk_ItemPartSlot Weapon");   // the worn weapon's slot opens it
        Assert.Equal("ITEM_NAME_30001", Assert.IsType<GMInvenItemPopup>(Play.Top()).itemName.ID);
        popup.Clk_Epuip();
        Assert.Null(worker.Weapon);
        int coins = Player.COIN.Count;
        // Selling pays exactly the item table's price for 30001, removes the item and leaves no
        // popup open.
        popup.Clk_Sell();
        Assert.Equal(coins + GMDBData.instance._itemLoader.FindItem(30001).price, Player.COIN.Count);
        Assert.False(Player.Inven.ContainsEquipment(30001));
        Assert.Null(Play.Top());
        // With both a weapon and a helm in the bag, opening from the empty Helm slot filters to
        // helms. Cell 0 then holds 40001 even though 30001 has the lower id.
        Player.TakeItem(30001);
        Player.TakeItem(40001);   // a helm
        Play.Act("GMCharacter.Clk_ItemPartSlot Helm");   // an empty slot: the bag shows its part only
        TapSlot(0);
        Assert.Equal("ITEM_NAME_40001", ((GMInvenItemPopup)Play.Top()).itemName.ID);
    }

    [Fact]
    public void TheSmithysItemPopupSellsAndHasNoEquipButton()
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.TakeItem(30001);
        Play.Act("GMUIScene.Clk_Smithy");
        Play.Act("GMInventory.Clk_TabSmithyItem");
        TapSlot(0);
        // GameHost.Act returns text starting with "button off" when the tapped button isn't shown,
        // so no equip happens and the weapon stays null.
        Assert.StartsWith("button off", GameHost.Act("GMInvenItemPopup.Clk_Epuip"));
        Assert.Null(Player.GetCharacter(10001).Weapon);
        Play.Act("GMInvenItemPopup.Clk_Sell");
        Assert.False(Player.Inven.ContainsEquipment(30001));
    }

    [Fact]
    public void ThePickerSelectsAHiredDwarfAndRefusesAnUnhiredOne()
    {
        Play.Boot();
        Play.Veteran(10001, 10101);
        Play.Act("GMUIScene.Clk_Inventory");
        Play.Act("GMCharacter.Clk_FindCharacter");
        // 10003 is not in the party given to Veteran, so its slot is refused and the picker stays
        // open.
        Assert.StartsWith("button off", GameHost.Act("GMCharacterFindPopup.Clk_Slot Slot 10003"));
        Assert.IsType<GMCharacterFindPopup>(Play.Top());
        // Picking the hired 10101 selects it and closes the picker.
        Play.Act("GMCharacterFindPopup.Clk_Slot Slot 10101");
        Assert.Equal(10101, GMInventoryCharacterInfo.SelectedCharacter.ID);
        Assert.Null(Play.Top());
    }

    [Fact]
    public void EquippedOrWrongJobItemIsRefused()
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.TakeItem(31001);   // warrior's weapon
        Player.TakeItem(30001);
        SceneMgr.UiScene.Clk_Inventory();
        TapSlot(1);   // sorted by id: 31001 second
        var popup = (GMInvenItemPopup)Play.Top();
        // Equipping the warrior's weapon on this worker is refused with a message popup.
        popup.Clk_Epuip();
        Assert.Null(Player.GetCharacter(10001).Weapon);
        Assert.IsType<GMMessagePopup>(Play.Top());
        Manager.Close();
        // 30001 is equipped here, so the sale below is refused: the coins stay the same, the item
        // stays and a message popup opens.
        TapSlot(0);
        popup.Clk_Epuip();
        int coins = Player.COIN.Count;
        popup.Clk_Sell();
        Assert.Equal(coins, Player.COIN.Count);
        Assert.True(Player.Inven.ContainsEquipment(30001));
        Assert.IsType<GMMessagePopup>(Play.Top());
    }

    [Fact]
    public void SellingPartOfAMaterialStackPaysPerPiece()
    {
        Play.Boot();
        Player.TakeItem(21101, 30);
        SceneMgr.UiScene.Clk_Inventory();
        Inv.Clk_TabSmithyMatrial();
        TapSlot(0);
        var popup = Assert.IsType<GMInvenMaterialPopup>(Play.Top());
        popup.Clk_Up10();   // 1 + 10
        // 11 minus 1 leaves 10 pieces, so the sale pays 10 times the price and 30 - 10 = 20
        // remain.
        popup.Clk_Down1();
        int coins = Player.COIN.Count;
        popup.Clk_Sale();
        Assert.Equal(coins + 10 * GMDBData.instance._itemLoader.FindItem(21101).price, Player.COIN.Count);
        Assert.Equal(20, Player.Inven.GetMaterialCount(21101));
    }

    [Fact]
    public void TheMaterialBoxShowsTheBagsCounts()
    {
        Play.Boot();
        Player.TakeItem(21102, 30);
        Play.Act("GMUIScene.Clk_Smithy");
        Play.Act("GMInventory.Clk_TabSmithyMatrial");   // the bag's material tab, shown beside the smithy
        TapSlot(0);
        Play.Act("GMInvenMaterialPopup.Clk_Sale");   // one piece
        // 30 pieces minus the one sold leaves 29 in the material box's grid entry for 21102.
        Assert.Contains("materialInfo._grid/21102/Count: \"29\"", Play.Screen());
    }

    [Theory]
    [InlineData(199, 1)]   // page 2 costs 200 gems: refused
    [InlineData(200, 2)]
    public void LockedPageOffersItsPurchase(int gems, int pages)
    {
        Play.Boot();
        Player.DRAGON.Take(gems);
        SceneMgr.UiScene.Clk_Inventory();
        // Page 2 is not bought yet, so the tap stays on page index 0 and opens the buy popup
        // instead.
        Inv.Clk_Page_2();
        Assert.Equal(0, Inv.Page);
        ((GMInventoryBuyPopup)Play.Top()).Clk_OK();
        Assert.Equal(pages, Player.Inven.ItemPageBuyCount);
        Assert.Equal(pages == 2 ? 0 : gems, Player.DRAGON.Count);
        Assert.Equal(pages == 2, Play.Top() == null);   // refused: the "not enough gems" message
    }

    [Fact]
    public void FullInventoryRefusesAndTheSecondPageShowsTheRest()
    {
        Play.Boot();
        for (int i = 0; i < 40; i++) Player.TakeItem(12001);   // skill cards fill the first page
        // The 41st item is refused while only one page exists.
        Player.TakeItem(30001);
        Assert.False(Player.Inven.ContainsEquipment(30001));
        // A second page makes room, so the same weapon is now taken.
        Player.Inven.ItemPageBuyCount = 2;
        Player.TakeItem(30001);
        SceneMgr.UiScene.Clk_Inventory();
        // The EQUIP_SKILL type with part NONE shows cards and equipment together, so page index 1
        // starts with the weapon and its next cell is empty.
        Inv.SetInventory(GMInventory.INVENTORY_TYPE.EQUIP_SKILL, ITEM_PART.NONE);
        Inv.Clk_Page_2();
        Assert.Equal(1, Inv.Page);
        Assert.Equal(30001, Inv.itemListGridTRS.GetChild(0).GetComponentInChildren<GMInvenSlot>().linkItem.ID);
        Assert.Null(Inv.itemListGridTRS.GetChild(1).GetComponentInChildren<GMInvenSlot>().linkItem);
    }
}
