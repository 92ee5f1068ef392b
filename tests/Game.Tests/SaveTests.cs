// Saves: UserSaveData writes every part as AES text in the data folder, and the next start reads it back.
using System.IO;
using System.Linq;
using GMData;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Party IDs slot by slot, with 0 for an empty slot, so the whole layout can be compared as one
    /// array.
    /// </summary>
    static int[] PartyIds() { return Player.party.GetPartyList.Select(c => c == null ? 0 : c.ID).ToArray(); }

    [Fact]
    public void QuitFromTheExitPopupSavesAndTheNextStartLoadsIt()
    {
        Play.Boot();
        Play.NoTutorials();
        Play.Party(10001, 10101);
        Player.COIN.Take(1234);
        Player.Inven.AddMaterial(21101, 7);
        Player.Playdata.NickName = "Bob";
        Play.Act("key Escape");
        Play.Act("GMExitPopup.Clk_OK");
        int coins = Player.COIN.Count, ore = Player.Inven.GetMaterialCount(21101);   // with what the dwarves mined meanwhile
        Assert.True(UnityEngine.EngineHost.QuitRequested);
        // None of the six save files may contain a '{', which plain JSON text would.
        foreach (var f in new[] { "UiSvData.txt", "PlaySvData.txt", "itemSvData.txt", "characterSvData.txt", "AchivementData.txt", "MapSvData.txt" })
            Assert.DoesNotContain("{", File.ReadAllText(Path.Combine(Play.Folder, f)));

        Play.Reboot();
        Assert.Equal(coins, Player.COIN.Count);
        Assert.Equal(ore, Player.Inven.GetMaterialCount(21101));
        Assert.Equal("Bob", Player.Playdata.NickName);
        // Five slots: the two dwarves in their slots, then three empty ones.
        Assert.Equal(new[] { 10001, 10101, 0, 0, 0 }, PartyIds());
    }

    [Fact]
    public void ADwarfTakenOutOfThePartyStaysOutAfterAReload()
    {
        Play.Boot();
        Play.NoTutorials();
        Play.Party(10001, 10101);
        // Saved before and after removing 10101, so the reload must reflect the later save.
        GMSvData.UserSaveData.Save();
        Player.party.SUB(10101);
        GMSvData.UserSaveData.Save();
        Play.Reboot();
        Assert.Equal(new[] { 10001, 0, 0, 0, 0 }, PartyIds());
    }

    [Fact]
    public void AnEmptyPatternIsSavedAndLoadsBack()
    {
        Play.Boot();
        Play.NoTutorials();
        int count = GMMapMaker.PatternArray.Length;
        // Adds an empty pattern, which must come back after the reload by name and with no blocks.
        GMMapMaker.Instance.NewPattern("EMPTY_01", 1f);
        GMSvData.UserSaveData.Save();
        Play.Reboot();
        var names = GMMapMaker.PatternArray.Select(p => p.name).ToArray();
        Assert.Equal(count + 1, names.Length);
        Assert.Contains("EMPTY_01", names);
        Assert.Empty(GMMapMaker.PatternArray.First(p => p.name == "EMPTY_01")._blockList);
    }

    [Fact]
    public void ThePartysDwarvesAreOnTheMapAfterARestart()
    {
        Play.Boot();
        Play.NoTutorials();
        Play.Party(10001);
        GMSvData.UserSaveData.Save();
        Play.Reboot();
        var dwarf = Player.party.GetPartyList[0];
        // Loading the party gives its member an on-map dwarf again.
        Assert.NotNull(dwarf.DWARF);
        float stamina = dwarf.currentStats.Stamina;
        Assert.True(Play.Until(() => dwarf.currentStats.Stamina < stamina, 5f));   // and mines
    }
}
