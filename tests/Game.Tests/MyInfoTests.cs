// My info: GMMyInfo lists the cash skills (GMMyInfoSkillSlot_Cash, paid in gems) and the coin skills
// (GMMyInfoSkillSlot, paid in coins); a level up spends the money.
using System;
using GMData;
using GMSceneManager;
using Xunit;

public class MyInfoTests
{
    /// <summary>The slots as GMMyInfo lists them: the two cash skills, then one per coin skill in table order.</summary>
    static GMMyInfoSkillSlot[] Slots { get { return SceneMgr.UiScene.GetMyInfoUI._grid.GetComponentsInChildren<GMMyInfoSkillSlot>(); } }

    static int CoinSlot(PLAYER_SKILL type)
    {
        return 2 + Array.FindIndex(GMDBData.instance._playerSkillLoader.GetPlayerCoinSkill(), s => s.skillType == type);
    }

    [Fact]
    public void LevelingTheTapSkillSpendsCoins()
    {
        Play.Boot();
        Player.COIN.Take(1000);
        SceneMgr.UiScene.Clk_MyInfo();
        Assert.Contains("lvLocal/label: \"Lv.1\"", Play.Screen());
        var slot = Slots[CoinSlot(PLAYER_SKILL.GOD_FINGER)];
        slot.Clk_LevelUp();
        Assert.Equal(1, Player.FindPlayerSkill(PLAYER_SKILL.GOD_FINGER).LEVEL);
        var costs = GMDBData.instance._playerSkillLoader.FindCoinSkill(PLAYER_SKILL.GOD_FINGER).money;
        Assert.Equal(costs[1].ToString("n0"), slot._moneyLabel.text);   // the button now shows the next level's price
        Assert.Equal(1000 - costs[0], Player.COIN.Count);
    }

    [Theory]
    [InlineData(true, 99, 0)]     // the first auto-click level costs 100 gems
    [InlineData(true, 100, 1)]
    [InlineData(false, 99, 0)]    // the first tap-skill level costs 100 coins
    public void LevelUpIsRefusedWithoutTheMoney(bool cash, int money, int level)
    {
        Play.Boot();
        (cash ? Player.DRAGON : Player.COIN).Take(money);
        SceneMgr.UiScene.Clk_MyInfo();
        Slots[cash ? 0 : CoinSlot(PLAYER_SKILL.GOD_FINGER)].Clk_LevelUp();
        var skill = cash ? Player.AutoClickSkill : Player.FindPlayerSkill(PLAYER_SKILL.GOD_FINGER);
        Assert.Equal(level, skill.LEVEL);
        Assert.Equal(level == 0 ? money : 0, (cash ? Player.DRAGON : Player.COIN).Count);
    }

    [Fact]
    public void ClosingMyInfoKeepsTheTapAttack()
    {
        Play.Boot();
        Play.NoTutorials();
        float tap = Player.Playdata.touchAttack;
        Play.Act("GMUIScene.Clk_MyInfo");
        Play.Act("GMUIScene.Clk_CloseUI");
        Assert.Equal(tap, Player.Playdata.touchAttack);   // the GOD_FINGER value plus the base 2, as at the start
    }
}
