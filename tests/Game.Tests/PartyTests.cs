// Skill cards and the party: learning from cards, hiring, level up, evolve, setting the party by drag.
using System.Linq;
using GMData;
using GMSceneManager;
using Xunit;

public class PartyTests
{
    static GMUIScene Ui { get { return SceneMgr.UiScene; } }

    /// <summary>
    /// Drags the first item of the skill tab onto the skill panel; the inventory's skill tab must
    /// already be open.
    /// </summary>
    static void DragCardOntoDwarf()
    {
        Play.Act("GMDragInvenItem.StartDragging @ 0");   // the card, first in the skill tab
        Play.Act("GMDragInvenItem.StopDragging skill");   // dropped on the dwarf's skill panel
    }

    [Fact]
    public void CardDraggedOntoDwarfTeachesItsSkill()
    {
        Play.Boot();
        Play.Veteran(10001);
        var dwarf = Player.GetCharacter(10001);
        // At level 5 the skill is not at its limit, so learning needs no confirmation, unlike the
        // next test.
        dwarf.LEVEL = 5;
        Player.Inven.AddItem(12001);
        Ui.Clk_Inventory();
        Ui.GetInventoryUI.characterInfoUI.Clk_Tab_Skill();
        DragCardOntoDwarf();
        // The first drag only fills the card slot; switching tabs empties it, so the card has to
        // be dragged again before learning.
        Assert.Contains("cardSlotTRS 0/", Play.Screen());
        Play.Act("GMCharacter.Clk_Tab_Equip");   // the skill panel hides and empties its card slot
        Assert.DoesNotContain("SkillGroup", Play.Screen());
        Play.Act("GMCharacter.Clk_Tab_Skill");
        Assert.DoesNotContain("cardSlotTRS 0/", Play.Screen());
        DragCardOntoDwarf();
        Ui.GetInventoryUI.characterInfoUI.inventoryCharacter.skill.Clk_LearnSkill();
        Assert.Equal(1, dwarf.characterSkill[0].LEVEL);
        Assert.Equal(1f, dwarf.cardStats.Power);
        Assert.Empty(Player.Inven.GetCard);
        Assert.DoesNotContain("card.skillSlot", Play.Screen());   // no sprite left in the bag or the card slot
    }

    [Fact]
    public void CardPastTheDwarfLevelAsksFirstAndTeachesNothing()
    {
        Play.Boot();
        Play.Veteran(10001);
        var dwarf = Player.GetCharacter(10001);
        dwarf.characterSkill[0].LEVEL = 1;   // level 1 dwarf: the skill is at its limit
        Player.Inven.AddItem(12001);
        Ui.Clk_Inventory();
        Ui.GetInventoryUI.characterInfoUI.Clk_Tab_Skill();
        DragCardOntoDwarf();
        Ui.GetInventoryUI.characterInfoUI.inventoryCharacter.skill.Clk_LearnSkill();
        var ask = Assert.IsType<Popup.GMYesNoTextPopup>(Play.Top());
        // The card stays in the bag until the question is answered.
        Assert.Single(Player.Inven.GetCard);
        ask.Clk_OK();
        // Confirming uses up the card, yet the skill stays at level 1.
        Assert.Equal(1, dwarf.characterSkill[0].LEVEL);
        Assert.Empty(Player.Inven.GetCard);
    }

    static GMCharacterListSlot Row(int id)
    {
        // First throws when the party list has no row for that ID.
        return Ui.GetPartyUI.PartyInfo.partyAllList.slotList.First(r => r._character.ID == id);
    }

    [Fact]
    public void HiredDwarfDraggedIntoSlotJoinsTheParty()
    {
        Play.Boot();
        Play.Veteran(10001);
        // Five of material 22201 is the hire price: after Clk_Buy none is left, and TIER goes from
        // -1 (not hired) to 0.
        Player.Inven.AddMaterial(22201, 5);
        Ui.Clk_Party();
        Row(10002).Clk_Buy();
        Assert.Equal(0, Player.GetCharacter(10002).TIER);
        Assert.Equal(0, Player.Inven.GetMaterialCount(22201));
        // Drags draggable entry 1, the new hire, onto party slot 2.
        Play.Act("GMDragObject.StartDragging @ 1");
        Play.Act("GMDragObject.StopDragging _selectSlot 2");
        Assert.Equal(10002, Player.party.GetPartyList[2].ID);
        Assert.Equal("Lv1", Ui.GetPartyUI.PartyInfo._selectSlot[2].PartySelectSlotData._levelLabel.text);
    }

    [Fact]
    public void AMemberDraggedToAnotherSlotMovesThereAndItsOldSlotShowsEmpty()
    {
        Play.Boot();
        Play.Veteran(10001, 10101);
        Ui.Clk_Party();
        Play.Act("GMDragObject_CharacterChange.StartDragging @ 0");   // the face in slot 1
        Play.Act("GMDragObject_CharacterChange.StopDragging _selectSlot 2");
        // Moving the member leaves slot 0 null, and no screen line for slot 0 may still show a
        // level label.
        Assert.Null(Player.party.GetPartyList[0]);
        Assert.Equal(10001, Player.party.GetPartyList[2].ID);
        Assert.DoesNotContain(Play.Screen().Split('\n'), l => l.Contains("_selectSlot 0/") && l.Contains("\"Lv"));
    }

    /// <summary>
    /// The party UI's message label, compared against localized texts in the tests below.
    /// </summary>
    static string PartyMessage { get { return Ui.GetPartyUI.PartyInfo._buttonMessage._buttonLocalChange.label.text; } }

    /// <summary>
    /// With player level 5 and 1000 coins the dwarf reaches level 2; with no coins it is refused
    /// for coins; at player level 1 it cannot pass the player's level.
    /// </summary>
    [Theory]
    [InlineData(5, 1000, 2, null)]
    [InlineData(5, 0, 1, "UI_TEXT_COIN_LACK")]
    [InlineData(1, 1000, 1, "UI_PARTY_PLAYER_LEVEL_MIN")]
    public void LevelUpCostsCoinsAndStopsAtPlayerLevel(int playerLevel, int coins, int level, string message)
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.Playdata.LEVEL = playerLevel;
        Player.COIN.Take(coins);
        Ui.Clk_Party();
        // The price is read before the level-up, as the cost of the level being bought.
        int cost = Player.GetCharacter(10001).GetLevelUpCoin;
        Row(10001).Clk_Levelup();
        Assert.Equal(level, Player.GetCharacter(10001).LEVEL);
        // For example, with 1000 coins and a cost c, 1000 - c remain after a level-up; a refused
        // one leaves the coins as they were.
        Assert.Equal(level == 2 ? coins - cost : coins, Player.COIN.Count);
        if (message != null) Assert.Equal(GMLocal.Localize.Text(message), PartyMessage);
    }

    [Theory]
    [InlineData(10, 1)]
    [InlineData(9, 0)]
    public void EvolveAtMaxLevelTakesTheGems(int gems, int tier)
    {
        Play.Boot();
        Play.Veteran(10001);
        var dwarf = Player.GetCharacter(10001);
        // Evolving needs the dwarf at tier 0's max level from the upgrade table.
        dwarf.LEVEL = GMDBData.instance._dwarfUpgradeLoader.MaxLevel(0);
        Player.Inven.AddMaterial(22201, gems);
        Ui.Clk_Party();
        Row(10001).Clk_Upgrade();
        Assert.Equal(tier, dwarf.TIER);
        // A successful evolve takes all 10 of 22201 and resets LEVEL to 1; with 9 the gems stay
        // and the gem-lack message shows.
        Assert.Equal(tier == 1 ? 0 : gems, Player.Inven.GetMaterialCount(22201));
        if (tier == 0) Assert.Equal(GMLocal.Localize.Text("UI_TEXT_GEM_LACK"), PartyMessage);
        else Assert.Equal(1, dwarf.LEVEL);
    }

    [Fact]
    public void HireWithoutGemsIsRefused()
    {
        Play.Boot();
        Play.Veteran(10001);
        Player.Inven.AddMaterial(22201, 4);
        Ui.Clk_Party();
        Row(10002).Clk_Buy();
        // Four of 22201 is one short of the price, so 10002 stays unhired at TIER -1 and nothing
        // is taken.
        Assert.Equal(-1, Player.GetCharacter(10002).TIER);
        Assert.Equal(4, Player.Inven.GetMaterialCount(22201));
    }
}
