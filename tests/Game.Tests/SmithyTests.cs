// Job 19 (smithy): a recipe chosen in the recipe popups, slots auto-filled, the item made; recipe matching and the checks
// that refuse to make.
using System.Linq;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class SmithyTests
{
    static GMSmithy Smithy { get { return SceneMgr.UiScene.GetSmithyUI; } }

    static void Open(int coins)
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.COIN.Take(coins);
        SceneMgr.UiScene.Clk_Smithy();
    }

    [Fact]
    public void IngotRecipeChosenFilledAndMade()
    {
        Open(100);
        Player.recipe.AddItem(25001);
        Player.Inven.AddMaterial(21101, 3);
        Smithy.Clk_Recipe_N();
        Play.Act("GMRecipeBasePopup.Clk_Type Ingot");
        var recipeSlot = Play.Find<GMRecipeBasePopup>().viewUI[0].recipeSlotGrid.transform.GetChild(0);
        Play.Find<GMRecipeBasePopup>().Clk_Slot(recipeSlot);
        var material = Assert.IsType<GMRecipeMaterialPopup>(Play.Top());
        material.Clk_Up1();   // make 2
        material.Clk_MakeGO();
        Smithy.Clk_AutoFill();
        Smithy.Clk_MakeItem();
        Play.Run(1f);
        var made = Assert.IsType<GMMakeSuccessPopup>(Play.Top());
        Assert.Equal(2, Player.Inven.GetMaterialCount(21201));
        Assert.Equal(1, Player.Inven.GetMaterialCount(21101));
        Assert.Equal(80, Player.COIN.Count);
        Assert.Contains(GMLocal.Localize.Text("UI_MAKE_SUCCESS_DESC"), made.textLabel.text);
    }

    static void Put(int slot, int id, int count)
    {
        Player.Inven.AddMaterial(id, count);
        Smithy.EquipSlot(slot, Player.Inven.GetMaterial.First(i => i.ID == id), count);
    }

    [Fact]
    public void MixNoRecipeMatchesFailsAndUsesTheMaterials()
    {
        Open(100);
        Put(0, 21102, 1);
        Smithy.Clk_MakeItem();
        Play.Run(1f);
        Assert.Equal(GMLocal.Localize.Text("UI_MAKE_FAIL"), Play.Message());
        Assert.Equal(0, Player.Inven.GetMaterialCount(21102));
        Assert.Equal(0, Player.Inven.GetMaterialCount(21202));
    }

    [Theory]
    [InlineData(0, "UI_MAKE_FILL_MAT")]
    [InlineData(1, "UI_TEXT_WRONG_COUNT")]
    [InlineData(2, "UI_MAKE_NOT_COST")]
    [InlineData(3, "UI_TEXT_WRONG_GEM")]
    public void MakeIsRefusedAndNothingIsSpent(int fault, string message)
    {
        Open(fault == 2 ? 0 : 10000);
        if (fault == 1) { Put(0, 21102, 1); Put(1, 21103, 2); }
        if (fault == 2) Put(0, 21101, 1);
        if (fault == 3) { Put(0, 22201, 1); Put(1, 22301, 1); }
        int materials = Player.Inven.GetMaterial.Sum(i => i.COUNT);
        Smithy.Clk_MakeItem();
        Play.Run(1f);
        Assert.Equal(GMLocal.Localize.Text(message), Play.Message());
        Assert.Equal(materials, Player.Inven.GetMaterial.Sum(i => i.COUNT));
        Assert.Equal(fault == 2 ? 0 : 10000, Player.COIN.Count);
    }
}
