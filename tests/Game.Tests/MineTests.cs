// The mine map, dwarves mining it (their clip's event GMDwarfAniFunc.Mining, as time runs), tap mining and the
// player skills, and the dwarves' mine skills.
using System.Collections.Generic;
using System.Linq;
using GMData;
using Xunit;

public class MineTests
{
    /// <summary>Boots past the tutorials with these dwarves mining a stage of plain blocks (the map maker's NoMonster).</summary>
    static void PlainMine(params int[] party)
    {
        // NoMonster is set before PatternNewMap, so the stage is rebuilt with plain blocks before
        // the party is put to work.
        Play.Boot();
        Play.NoTutorials();
        GMMapMaker.Instance.NoMonster = true;
        GMMapMaker.Instance.PatternNewMap();
        Play.Party(party);
    }

    /// <summary>
    /// Totals the blocks over all patterns; a drop means at least one block broke.
    /// </summary>
    static int Blocks() { return GMMapMaker.PatternArray.Sum(p => p._blockList.Count); }

    /// <summary>Game time runs, the dwarves swinging, until cond holds.</summary>
    static bool SwingUntil(System.Func<bool> cond, float max = 60f) { return Play.Until(cond, max); }

    [Fact]
    public void TheMapMakerBuildsTheStagesPatternsOfBlocksMonstersAndItsBoss()
    {
        Play.Boot();
        var data = GMMapMaker.CurrentBlockData;
        var patterns = GMMapMaker.PatternArray;
        // A fresh boot starts on Slime1.
        Assert.Equal("Slime1", Player.Playdata.StageName);
        Assert.Equal(data.stageData.patternCount, patterns.Length);
        // Each pattern name is uppercase letters or digits, an underscore, and a two-digit number
        // from 01 to 09.
        Assert.All(patterns, p => Assert.Matches("^[A-Z0-9]+_0[1-9]$", p.name));
        var blocks = patterns.SelectMany(p => p._blockList).ToArray();
        // Every plain block starts at the stage's HP and has a sprite.
        Assert.All(blocks.Where(b => b._blockType == GMPatternData.BLOCK_TYPE.BLOCK), b => Assert.Equal(data.HP, b.HP));
        Assert.All(blocks.Where(b => b._blockType == GMPatternData.BLOCK_TYPE.BLOCK), b => Assert.NotNull(b._spriteRenderer.sprite));
        var monsters = blocks.Where(b => b._monster != null).Select(b => b._monster.ID).Distinct().ToArray();
        Assert.NotEmpty(monsters);
        // Every monster placed in the blocks is one of the stage's two monster ids.
        Assert.Subset(new HashSet<int> { data.stageData.monster1.MonsterID, data.stageData.monster2.MonsterID }, monsters.ToHashSet());
        var boss = GMMapMaker.Instance.BossMonsterTRS.GetComponentInChildren<UnityEngine.Animator>().runtimeAnimatorController;
        Assert.NotNull(boss);
        // The boss's animator uses the same controller object as the monster table's entry for the
        // stage boss.
        Assert.Same(GMDBData.instance._monsterLoader.FindItem(data.stageData.boss.MonsterID).controller, boss);
    }

    [Fact]
    public void DwarvesBreakBlocksForCoinsAndExpUsingStamina()
    {
        PlainMine(10001);
        var dwarf = Player.party.GetPartyList[0];
        int blocks = Blocks();
        Assert.True(SwingUntil(() => Blocks() < blocks));
        var data = GMMapMaker.CurrentBlockData;
        // One broken block pays between the stage's minCoin and 100 coins.
        Assert.InRange(Player.COIN.Count, data.minCoin, 100);
        // The EXP equals exactly one block's Exp.
        Assert.Equal(data.Exp, Player.Playdata.EXP);
        Assert.True(dwarf.currentStats.Stamina < dwarf.maxStats.Stamina);
        // The HUD coin label shows the same count.
        Assert.Contains("moneyInfo._CoinLabel 0: \"" + Player.COIN.Count + "\"", Play.Screen());
    }

    [Fact]
    public void TheMinersCoinDropAddsToTheCoinsOfACrackingBlock()
    {
        PlainMine();
        Player.Playdata.PassiveSkill.Coin_take_rate = 9;   // ten times the coins, as the coin blessing gives
        int blocks = Blocks();
        var data = GMMapMaker.CurrentBlockData;
        // The party is set after the rate is raised, so the very first swing uses the higher rate.
        Play.Party(10001);
        Assert.True(SwingUntil(() => Player.COIN.Count > 0));
        Assert.Equal(blocks, Blocks());   // not broken yet: only its look changed
        // A rate of 9 gives ten times the coins, so the range is 10 times the stage's min and max
        // coin.
        Assert.InRange(Player.COIN.Count, 10 * data.minCoin, 10 * data.maxCoin);
    }

    [Theory]
    [InlineData(GMPatternData.BLOCK_TYPE.MINERAL, Popup.POPUP_TYPE.MINI_GAME)]
    [InlineData(GMPatternData.BLOCK_TYPE.GEMSTONE, Popup.POPUP_TYPE.GEM_MINIGAME)]
    [InlineData(GMPatternData.BLOCK_TYPE.TREASURE_CHEST, Popup.POPUP_TYPE.ChestPopup)]
    public void BreakingAMineralGemOrChestBlockOpensItsPopupInsteadOfThePlainBlocksExp(GMPatternData.BLOCK_TYPE type, Popup.POPUP_TYPE popup)
    {
        PlainMine();
        foreach (var b in GMMapMaker.PatternArray.SelectMany(p => p._blockList)) b.Init(type);   // as the block-changing mine skills do
        Play.Party(10001);
        Assert.True(SwingUntil(() => Play.Top() != null));
        Assert.Equal(popup, Play.Top()._popupType);
        // EXP stays 0, so these blocks give their popup instead of plain-block EXP.
        Assert.Equal(0, Player.Playdata.EXP);
    }

    [Theory]
    [InlineData(Attribute.WIND, 1f)]    // wind beats the stage's tree
    [InlineData(Attribute.WATER, 3f)]   // tree beats water
    [InlineData(Attribute.FIRE, 1.5f)]  // neither
    public void ASwingCostsStaminaByTheDwarfsAttributeAgainstTheBlocks(Attribute attribute, float cost)
    {
        PlainMine(10001);
        var dwarf = Player.party.GetPartyList[0];
        dwarf.attribute = attribute;
        float before = dwarf.currentStats.Stamina;
        Assert.True(SwingUntil(() => dwarf.currentStats.Stamina < before));
        // Checked to three decimal places: one swing takes the attribute's cost, for example 3 for
        // water.
        Assert.Equal(before - cost, dwarf.currentStats.Stamina, 3);
    }

    [Fact]
    public void AnExhaustedDwarfRestsForItsWipeOutTimeThenWorksAgainAtFullStamina()
    {
        PlainMine(10001);
        var dwarf = Player.party.GetPartyList[0];
        // One stamina point lets a single swing exhaust the dwarf.
        dwarf.currentStats.Stamina = 1f;
        Assert.True(SwingUntil(() => dwarf.isNotWork));
        // The rest timer starts at the dwarf's wipeOut time, checked to one decimal place.
        Assert.Equal(dwarf.maxStats.wipeOut, dwarf.hospital_ST_Time, 1);
        Assert.Equal(0f, dwarf.DWARF._animator.speed);   // no swings while it rests
        // Two seconds before wipeOut ends the dwarf is still resting, and it wakes within the next
        // three.
        Play.Run(dwarf.maxStats.wipeOut - 2f);
        Assert.True(dwarf.isNotWork);
        Assert.True(Play.Until(() => !dwarf.isNotWork, 3f));
        Assert.Equal(dwarf.maxStats.Stamina, dwarf.currentStats.Stamina);
        Assert.True(dwarf.DWARF._animator.speed > 0f);
    }

    [Fact]
    public void ReachingTheNextLevelsExpLevelsUpOpensThePopupAndHealsTheParty()
    {
        PlainMine(10001);
        var dwarf = Player.party.GetPartyList[0];
        // EXP is set one short of level 2, so the first broken block levels up.
        Player.Playdata.EXP = GMDBData.instance._expLoader.GetNextExp(1) - 1;
        // Stamina is lowered so the heal on level-up shows at the assert below.
        dwarf.currentStats.Stamina = 50f;
        int blocks = Blocks();
        Assert.True(SwingUntil(() => Blocks() < blocks));
        Assert.Equal(2, Player.Playdata.LEVEL);
        // EXP restarts at 0 after the level-up.
        Assert.Equal(0, Player.Playdata.EXP);
        Assert.Equal(dwarf.maxStats.Stamina, dwarf.currentStats.Stamina);
        // Peek reads the top of the popup stack, which is the level-up animation popup.
        Assert.Equal(Popup.POPUP_TYPE.ANIMATION_POPUP, Popup.Manager.PopupList.Peek()._popupType);
        Assert.Contains("Levelup/LocalChange_lv/label: \"Lv.2\"", Play.Screen());   // the popup and the HUD show the level
        Assert.Contains("playerInfo.Level/label: \"Lv.2\"", Play.Screen());
    }

    [Fact]
    public void TheLevelReachedIsKeptAfterARestart()
    {
        PlainMine();
        Player.Playdata.EXP = GMDBData.instance._expLoader.GetNextExp(1) - 1;
        // The mine is tapped through GameHost on each poll until level 2 is reached.
        Assert.True(Play.Until(() => { GameHost.Act("GMUIScene.Mining"); return Player.Playdata.LEVEL == 2; }, 30f));
        Play.Run(1.5f);   // the level-up popup's clip
        Play.Reboot();
        Assert.Equal(2, Player.Playdata.LEVEL);
    }

    [Fact]
    public void ATapHitsOneBlockWithTheTapAttackOncePerTouchIntervalAndShowsTheGodHand()
    {
        PlainMine();
        var pattern = GMMapMaker.CurrentPattern;
        float hp = GMMapMaker.CurrentBlockData.HP;
        Play.Run(1f);
        // Two taps in a row take only one touchAttack from the current pattern, because the second
        // comes within the touch interval.
        Play.Act("GMUIScene.Mining");
        Play.Act("GMUIScene.Mining");
        Assert.Equal(hp * pattern._blockList.Count - Player.Playdata.touchAttack, pattern._blockList.Sum(b => b.HP), 3);
        Assert.True(GMSceneManager.SceneMgr.UiScene.godHand.gameObject.activeSelf);
    }

    /// <summary>Hit points the blocks of the stage have lost (a broken block counts its full HP).</summary>
    static float Damage(int blocks0)
    {
        // Example: 10 blocks of HP 5 gives 50. If one block broke and another is at 3, the other
        // eight stay at 5, so 43 remains and 7 is lost.
        return blocks0 * GMMapMaker.CurrentBlockData.HP - GMMapMaker.PatternArray.SelectMany(p => p._blockList).Sum(b => b.HP);
    }

    [Fact]
    public void AutoClickTapsFiveTimesASecondForItsTimeThenCoolsDown()
    {
        PlainMine();
        Player.AutoClickSkill.LEVEL = 1;                 // bought in the shop
        // Refreshing the skill UI makes the bought skill's slot usable.
        GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
        int blocks = Blocks();
        Play.Act("GMPlayerSkillSlot.Clk_AutoSkill @ slotList 0");
        Play.Run(1f);
        // One second of auto-click does 4 to 6 taps' worth of damage, about five taps.
        Assert.InRange(Damage(blocks) / Player.Playdata.touchAttack, 4f, 6f);
        Play.Run(30f);
        float done = Damage(blocks);
        // A tap during the cooldown does no further damage in two seconds, and the refresh time is
        // still running.
        Play.Act("GMPlayerSkillSlot.Clk_AutoSkill @ slotList 0");
        Play.Run(2f);
        Assert.Equal(done, Damage(blocks));
        Assert.True(Player.Playdata.autoClickSkill.RefreshTime > 0f);
    }

    [Fact]
    public void SpeedUpDoublesTheDwarvesSwingSpeedForItsTime()
    {
        PlainMine(10001);
        var dwarf = Player.party.GetPartyList[0].DWARF;
        float speed = dwarf._animator.speed;
        Play.Act("GMPlayerSkillSlot.Clk_GameSpdUp @ slotList 1");
        // Speed-up doubles the dwarf animator's speed at once.
        Assert.Equal(2f * speed, dwarf._animator.speed);
        Assert.True(Play.Until(() =>
        {
            if (Play.Top() != null) Play.Act("Popup.GMAnimationPopup.Clk_Close");   // a level reached meanwhile
            return dwarf._character.currentStats.minerSpeed == speed;                // the next swing's speed
        }, 40f));
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 2)]   // before the tired tutorial the potion only shows a hint
    public void APotionWakesTheExhaustedDwarvesOnceTheTiredTutorialIsDone(bool tiredDone, int potionsLeft)
    {
        PlainMine(10001);
        // The tutorial flag decides whether the potion works. The dwarf gets two potions, zero
        // stamina and thirty seconds left of rest.
        GMTutorialManager.GetTutorialData(GMTutorialManager.TutorialTermsType.TIRED).COMPLETE = tiredDone;
        Player.POTION.Take(2);
        var dwarf = Player.party.GetPartyList[0];
        dwarf.hospital_ST_Time = 30f;
        dwarf.currentStats.Stamina = 0f;
        Play.Act("GMPlayerSkillSlot.Clk_POTION @ slotList 2");
        Play.Run(0.5f);
        // When the tutorial is done one potion is used and the dwarf works again; otherwise both
        // potions stay and the dwarf keeps resting.
        Assert.Equal(potionsLeft, Player.POTION.Count);
        Assert.Equal(tiredDone, !dwarf.isNotWork);
    }

    static void LearnMineSkill(Character c)
    {
        c.characterSkill[0].LEVEL = 1;                   // learnt from a skill card
        // The hotkeys are refreshed so the new skill's key shows.
        GMSceneManager.SceneMgr.UiScene.HotkeyRefresh();
    }

    [Fact]
    public void AMineSkillKeyPlaysTheSkillAndItsEffectHitsTheBlocks()
    {
        PlainMine(10001, 10305);
        var c = Player.party.GetPartyList[0];
        LearnMineSkill(c);
        var hotkey = Play.Find<GMHotkey_Mine>();
        Assert.True(hotkey._skill[0].skillSprite.gameObject.activeSelf);
        var pattern = GMMapMaker.CurrentPattern;
        float hp = pattern._blockList.Sum(b => b.HP);
        hotkey.Clk_SKill(hotkey._skill[0].skillSprite);
        // The key sets the animator's SKILL flag on the first party dwarf.
        Assert.True(c.DWARF._animator.GetBool("SKILL"));
        Play.Run(0.95f);                                 // the skill clip plays its effect, then goes back to mining
        // The pattern is null when every block broke; otherwise its blocks lost more than the
        // dwarf's Power.
        Assert.True(pattern == null || pattern._blockList.Sum(b => b.HP) < hp - c.maxStats.Power);
        // State 0 means the dwarf is back to mining.
        Assert.Equal(0, c.DWARF._animator.GetInteger("State"));
        hotkey.Clk_SKill(hotkey._skill[0].skillSprite);  // refused while the key cools down
        Assert.False(c.DWARF._animator.GetBool("SKILL"));
        // Right after use, the cooldown fill is between 0.8 and 1.
        Assert.InRange(hotkey._skill[0].cooltimeSprite.fillAmount, 0.8f, 1f);

        // The thief's dot sweeps the blocks from index 25 to the end each second, with the other dwarf mining beside it;
        // blocks that leave the list between two steps are skipped.
        var thief = Player.party.GetPartyList[1];
        LearnMineSkill(thief);
        GMMapMaker.Instance.PatternNewMap();             // whole blocks, which one step of the dot doesn't break
        pattern = GMMapMaker.CurrentPattern;
        var list = pattern._blockList;
        // At least 28 blocks, so index 25 onward holds three or more blocks to sweep.
        Assert.True(list.Count > 27);
        var last = list[list.Count - 1];
        float lastHp = last.HP;
        hotkey.Clk_SKill(hotkey._skill[1].skillSprite);
        Assert.True(Play.Until(() => last.HP < lastHp, 3f));   // the sweep's first step
        // Two heavy hits on the first block change the list in the middle of the sweep. The blocks
        // from index 25 are then recorded, and each must still lose HP over the next 1.5 seconds.
        list[0].Mining(null, 1e6f, false);
        list[0].Mining(null, 1e6f, false);
        var swept = list.Skip(25).ToList();
        var before = swept.Select(b => b.HP).ToList();
        Play.Run(1.5f);
        // The pattern is not replaced, so the blocks compared are still on the map.
        Assert.Same(pattern, GMMapMaker.CurrentPattern);
        Assert.All(swept.Zip(before, (b, h) => b.HP < h), Assert.True);
    }

    [Fact]
    public void AnExhaustedDwarfsSkillDoesNothing()
    {
        PlainMine(10001);
        var c = Player.party.GetPartyList[0];
        LearnMineSkill(c);
        c.currentStats.Stamina = 1f;
        // Waits until the dwarf is exhausted before tapping its skill.
        Assert.True(SwingUntil(() => c.isNotWork));
        float done = Damage(Blocks());
        var hotkey = Play.Find<GMHotkey_Mine>();
        hotkey.Clk_SKill(hotkey._skill[0].skillSprite);
        Play.Run(1f);
        // One second after the tap, the damage is unchanged.
        Assert.Equal(done, Damage(Blocks()));
    }

    [Fact]
    public void AChefsSkillKeyTogglesAutoUseInsteadOfPlayingTheSkill()
    {
        PlainMine(10201);
        var c = Player.party.GetPartyList[0];
        LearnMineSkill(c);
        var hotkey = Play.Find<GMHotkey_Mine>();
        hotkey.Clk_SKill(hotkey._skill[0].skillSprite);
        // The tap only turns on auto-use and lights its toggle effect; no skill is played by hand.
        Assert.True(c.characterSkill[0].isAuto);
        Assert.True(hotkey._skill[0].chefToggleEffect.activeSelf);
        Assert.False(c.DWARF._animator.GetBool("SKILL"));
        // The cooldown passes 9 right after each automatic use, drops to 0 within eleven seconds,
        // then starts again.
        Assert.True(Play.Until(() => c.mineSkillProc.CoolTime > 9f, 3f));    // the chef plays it by itself
        Assert.True(Play.Until(() => c.mineSkillProc.CoolTime <= 0f, 11f));
        Assert.True(Play.Until(() => c.mineSkillProc.CoolTime > 9f, 3f));    // and again once it has cooled down
        // Once toggled off, the cooldown ends and is not restarted within eleven seconds.
        hotkey.Clk_SKill(hotkey._skill[0].skillSprite);
        Assert.False(c.characterSkill[0].isAuto);
        Play.Run(11f);
        Assert.True(c.mineSkillProc.CoolTime <= 0f);
    }
}
