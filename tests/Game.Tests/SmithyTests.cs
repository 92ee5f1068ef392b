// Smithy: a recipe chosen in the recipe popups, slots auto-filled (or filled by dragging materials from the
// inventory), the item made; recipe matching and its failure, and the checks that refuse to make.
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

/// <summary>
/// Each test boots anew and drives the smithy through the same click handlers the UI calls, then
/// checks inventory counts, coins and the message popup on top.
/// </summary>
public class SmithyTests
{
    static GMSmithy Smithy { get { return SceneMgr.UiScene.GetSmithyUI; } }

    /// <summary>
    /// The coin count after Open equals `coins`, which the refusal test relies on when it asserts
    /// nothing was spent.
    /// </summary>
    static void Open(int coins)
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.COIN.Take(coins);
        SceneMgr.UiScene.Clk_Smithy();
    }

    /// <summary>
    /// Waits up to 10 s of game time for the make-loading popup to leave the top, so the success
    /// popup or the failure message can be checked.
    /// </summary>
    static void Made() { Assert.True(Play.Until(() => !(Play.Top() is GMMakeLoadingPopup), 10f)); }

    /// <summary>Recipe 25001 (ore 21101 -> ingot 21201, 10 coins each) chosen to make count.</summary>
    static void Choose(int count)
    {
        // The recipe must be known before the recipe popup opens, or the Ingot tab has nothing to
        // pick.
        Player.recipe.AddItem(25001);
        Smithy.Clk_Recipe_N();
        Play.Act("GMRecipeBasePopup.Clk_Type Ingot");
        var recipes = Assert.IsType<GMRecipeBasePopup>(Play.Top());
        recipes.Clk_Slot(recipes.viewUI[0].recipeSlotGrid.transform.GetChild(0));
        var material = Assert.IsType<GMRecipeMaterialPopup>(Play.Top());
        // The count starts at 1, so each Clk_Up1 adds one: Choose(2) taps once, Choose(3) twice.
        for (int i = 1; i < count; i++) material.Clk_Up1();
        material.Clk_MakeGO();
        // Auto-fill takes the materials from the inventory; when they are short it shows
        // UI_MAKE_NOT_MAT instead.
        Smithy.Clk_AutoFill();
    }

    [Fact]
    public void IngotRecipeChosenFilledAndMade()
    {
        Open(100);
        Player.Inven.AddMaterial(21101, 3);
        Choose(2);
        // The cost is 2 ingots × 10 coins = "20".
        Assert.Equal("20", Smithy.costLabel.text);
        Smithy.Clk_MakeItem();
        Made();
        var made = Assert.IsType<GMMakeSuccessPopup>(Play.Top());
        // 3 ore in, 2 used for 2 ingots: 1 ore left and 100 − 20 = 80 coins.
        Assert.Equal(2, Player.Inven.GetMaterialCount(21201));
        Assert.Equal(1, Player.Inven.GetMaterialCount(21101));
        Assert.Equal(80, Player.COIN.Count);
        Assert.Contains(GMLocal.Localize.Text("UI_MAKE_SUCCESS_DESC"), made.textLabel.text);
    }

    [Fact]
    public void AJobTabListsTheRecipesThatMakeThatJobsItems()
    {
        Open(100);
        Player.recipe.AddItem(25031);   // the miner's pick
        Player.recipe.AddItem(25040);   // the warrior's axe
        Smithy.Clk_Recipe_N();
        Play.Act("GMRecipeBasePopup.Clk_Type Weapon");
        Play.Act("GMRecipeBasePopup.Clk_Job WORKER");
        // viewUI[1] holds the grid that the job filter fills; inactive children and slots without
        // a recipe are skipped.
        var grid = Assert.IsType<GMRecipeBasePopup>(Play.Top()).viewUI[1].recipeSlotGrid.transform;
        var shown = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(c => c.gameObject.activeSelf)
            .Select(c => c.GetComponentInChildren<GMInvenSlot>().recipe.recipe).Where(r => r != null).Select(r => r.ID);
        // Only the miner's pick is listed for WORKER; the warrior's axe is left out.
        Assert.Equal(new[] { 25031 }, shown);
    }

    [Fact]
    public void AutoFillShortOfMaterialSaysSoAndMakesNothing()
    {
        Open(100);
        Player.Inven.AddMaterial(21101, 1);
        Choose(3);
        Assert.Equal(GMLocal.Localize.Text("UI_MAKE_NOT_MAT"), Play.Message());
        // Closes the message so the next message popup is the one on top.
        Manager.Close();
        Smithy.Clk_MakeItem();
        Assert.Equal(GMLocal.Localize.Text("UI_MAKE_FILL_MAT"), Play.Message());
        Assert.Equal(1, Player.Inven.GetMaterialCount(21101));
        Assert.Equal(100, Player.COIN.Count);
    }

    /// <summary>Drags the material from the inventory onto smithy slot `slot` and, for a stack, picks `count` in the count popup.</summary>
    internal static void Put(int slot, int id, int count)
    {
        Player.Inven.AddMaterial(id, count);
        GMInventory.RefreshInventory();
        var grid = SceneMgr.UiScene.GetInventoryUI.itemListGridTRS;
        // n is the index of the inventory slot holding this material; the drag starts from it.
        int n = Enumerable.Range(0, grid.childCount).First(i => grid.GetChild(i).GetComponentInChildren<GMInvenSlot>().linkItem.ID == id);
        Play.Act("GMDragInvenItem.StartDragging @ " + n);
        Play.Act("GMDragInvenItem.StopDragging slotParent/" + slot);
        // A single piece goes straight into the slot without the count popup.
        if (count == 1) return;
        Play.Act("GMCountPopup.countLabel " + count);
        Play.Act("GMCountPopup.Clk_OK");
    }

    [Fact]
    public void MixNoRecipeMatchesFailsAndUsesTheMaterials()
    {
        Open(100);
        Put(0, 21102, 1);
        Smithy.Clk_MakeItem();
        Made();
        Assert.Equal(GMLocal.Localize.Text("UI_MAKE_FAIL"), Play.Message());
        // A failed make still uses up the ore and yields no ingot.
        Assert.Equal(0, Player.Inven.GetMaterialCount(21102));
        Assert.Equal(0, Player.Inven.GetMaterialCount(21202));
    }

    [Fact]
    public void AStackSwappedForASmallerOneMakesOnlyTheSmallerCount()
    {
        Open(100);
        Put(0, 21101, 3);
        // Put adds to the inventory each time, so 5 ore are held; the 2 replace the 3 in slot 0, 2
        // ingots are made and 5 − 2 = 3 ore remain.
        Put(0, 21101, 2);   // in place of the 3
        Smithy.Clk_MakeItem();
        Made();
        Assert.Equal(2, Player.Inven.GetMaterialCount(21201));
        Assert.Equal(3, Player.Inven.GetMaterialCount(21101));
    }

    [Theory]
    [InlineData(0, "UI_MAKE_FILL_MAT")]
    [InlineData(1, "UI_TEXT_WRONG_COUNT")]
    [InlineData(2, "UI_MAKE_NOT_COST")]
    public void MakeIsRefusedAndNothingIsSpent(int fault, string message)
    {
        Open(fault == 2 ? 0 : 10000);
        // Fault 1 mixes two materials in counts 1 and 2; fault 2 has a material but no coins.
        if (fault == 1) { Put(0, 21102, 1); Put(1, 21103, 2); }
        if (fault == 2) Put(0, 22201, 1);
        // Total material count beforehand, to show a refused make uses none.
        int materials = Player.Inven.GetMaterial.Sum(i => i.COUNT);
        Smithy.Clk_MakeItem();
        Assert.Equal(GMLocal.Localize.Text(message), Play.Message());
        Assert.Equal(materials, Player.Inven.GetMaterial.Sum(i => i.COUNT));
        Assert.Equal(fault == 2 ? 0 : 10000, Player.COIN.Count);
    }
}
