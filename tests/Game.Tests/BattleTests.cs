// Battle: GMBattleScene.OnBattle, the BattleManager turn loop driven by the fighters' animation events,
// loot, win and lose; the damage rules (attributes, criticals, misses, defence) and battle skills.
using System.Linq;
using GMBattle;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class BattleTests
{
    public static BattleManager Bm { get { return SceneMgr.BattleScene._battleManager; } }

    /// <summary>Boots past the tutorials with these dwarves and starts a fight with n monsters 60002 (map 1, TREE); game
    /// time runs (the battle-start clip, the 1 s wait) until the first attacker's dash begins.</summary>
    internal static void Fight(int n, params int[] dwarves)
    {
        Play.Boot();
        Play.Veteran(dwarves);
        SceneMgr.BattleScene.OnBattle(60002, n);
        Assert.True(Play.Until(() => Bm._attacker != null && Bm._attacker.STATE == AnimationType.DASH, 5f));
    }

    public static GMAnimationPopup AniPopup { get { return (GMAnimationPopup)SceneMgr.UiScene.FindPopup(POPUP_TYPE.ANIMATION_POPUP); } }

    /// <summary>Game time runs until the attacker's dash clip reaches its hit (event AttackDamaage).</summary>
    internal static void Hit() { Assert.True(Play.Until(() => Bm._defender.STATE != AnimationType.IDLE, 1f)); }

    /// <summary>Game time runs, the fighters' clips playing, until the result popup shows its close button.</summary>
    internal static void ToTheResult()
    {
        Assert.True(Play.Until(() => Play.Top() == AniPopup && GMAnimationPopup.AniData.Type != AnimationPopupData.TYPE.BATTLE_START
            && AniPopup.closeButotn.gameObject.activeSelf, 90f));
    }

    static Character Dwarf(int id) { return Player.GetCharacter(id); }

    [Fact]
    public void WarriorBeatsTwoMonstersAndTakesTheLoot()
    {
        Fight(2, 10101, 10001);
        Dwarf(10101).maxStats.Avoid = 100;   // the monsters never hurt it
        Assert.Equal(AnimationType.DASH, Bm._attacker.STATE);   // a warrior in front strikes first
        Assert.Same(Bm.currentPlayer, Bm._attacker);
        int coins = Player.COIN.Count;
        ToTheResult();
        Assert.Empty(Bm._monsterList);
        Assert.Equal(AnimationPopupData.TYPE.BATTLE_WIN, GMAnimationPopup.AniData.Type);
        Assert.Equal(coins + Bm.takeItemList.Where(t => t.ID == 26001).Sum(t => t.Cnt), Player.COIN.Count);
        foreach (var t in Bm.takeItemList.Where(t => t.ID != 26001))
            Assert.True(Player.Inven.ContainsMaterial(t.ID) || Player.Inven.ContainsEquipment(t.ID), "loot " + t.ID);
        Play.Act("Popup.GMAnimationPopup.Clk_Close");
        Assert.False(SceneMgr.BattleScene.gameObject.activeSelf);
        Assert.Empty(Manager.PopupList);
    }

    [Fact]
    public void FallenDwarfIsReplacedThenTheLastFallLosesTheBattle()
    {
        Fight(1, 10001, 10101);   // a worker in front: the monster opens
        foreach (int id in new[] { 10001, 10101 }) { Dwarf(id).currentStats.Health = 1; Dwarf(id).maxStats.Avoid = 0; }
        Assert.Same(Bm.currentMonster, Bm._attacker);
        Assert.True(Play.Until(() => ((GMBattleCharacter_Dwarf)Bm.currentPlayer)._link_player == Dwarf(10101), 3f));
        Assert.True(Bm.currentPlayer.gameObject.activeSelf);   // the replacement fights on the other body
        Assert.Contains("awaiterPlayer 0/_dieObject", Play.Screen());   // the fallen one's card says so, the fighter's doesn't
        Assert.DoesNotContain("Battler_P/_dieObject", Play.Screen());
        ToTheResult();
        Assert.Equal(AnimationPopupData.TYPE.BATTLE_LOSE, GMAnimationPopup.AniData.Type);
        Assert.True(Dwarf(10001).hospital_HP_Time > 0);
    }

    [Fact]
    public void TaggedDwarfComesInOnTheOtherBodyAndTheFightGoesOn()
    {
        Fight(2, 10101, 10001);
        Dwarf(10101).maxStats.Avoid = Dwarf(10001).maxStats.Avoid = 100;
        Assert.True(Play.Until(() => Bm.tagManager.isTag, 20f));   // every third turn
        Play.Act("GMBattleCharacterSlot.Clk_TagDwarf @ awaiterPlayer 0");
        Assert.True(Play.Until(() => ((GMBattleCharacter_Dwarf)Bm.currentPlayer)._link_player == Dwarf(10001), 5f));
        Assert.True(Bm.currentPlayer.gameObject.activeSelf);
        ToTheResult();
        Assert.Equal(AnimationPopupData.TYPE.BATTLE_WIN, GMAnimationPopup.AniData.Type);
    }

    [Theory]
    [InlineData(0f, 40)]        // no attribute share: full attack
    [InlineData(0.25f, 30)]     // 25 % taken off against the monster's element (TREE)
    public void DwarfHitsTheMonsterWithItsAttributeShare(float treeShare, int damage)
    {
        Fight(1, 10101);
        Dwarf(10101).currentStats.Attack = 40;
        Dwarf(10101).maxStats.rat.TREE = treeShare;
        Dwarf(10101).maxStats.Critical = 0;
        var monster = Bm._monsterList[0];
        float hp = monster.Health;
        Hit();
        Assert.Equal(hp - damage, monster.Health, 3);
    }

    [Theory]
    [InlineData(14, 80)]   // past the tutorial a sure critical doubles the hit
    [InlineData(7, 40)]    // up to save id 7 criticals are off
    public void CriticalsDoubleTheHitOnlyAfterTheTutorial(int saveId, int damage)
    {
        Fight(1, 10101);
        GMTutorialManager.TutoriaSaveID = saveId;
        Dwarf(10101).currentStats.Attack = 40;
        Dwarf(10101).maxStats.rat.TREE = 0;
        Dwarf(10101).maxStats.Critical = 100;
        var monster = Bm._monsterList[0];
        monster.Health = monster.MAX_Health = 1000;
        Hit();
        Assert.Equal(1000 - damage, monster.Health, 3);
    }

    [Theory]
    [InlineData(0, 20f, 2f, 0.5f, 9f)]    // (attack - defence) * (1 - the dwarf's TREE resistance)
    [InlineData(0, 5f, 8f, 0f, 1f)]       // defence above the attack: still 1
    [InlineData(100, 20f, 0f, 0f, 0f)]    // a sure miss: no damage
    public void MonsterHitsTheDwarfAfterDefenceResistanceAndAvoid(int avoid, float attack, float defence, float resist, float lost)
    {
        Fight(1, 10001);   // the monster opens
        var dwarf = Dwarf(10001);
        dwarf.maxStats.Avoid = avoid;
        dwarf.maxStats.Defence = defence;
        dwarf.maxStats.rdf.TREE = resist;
        dwarf.currentStats.Health = 50;
        Bm._monsterList[0].Attack = attack;
        Hit();
        Assert.Equal(50 - lost, dwarf.currentStats.Health, 3);
        Assert.Equal(AnimationType.DAMAGE, Bm.currentPlayer.STATE);
    }

    [Fact]
    public void LootCountsEveryTakenPiece()
    {
        Play.Boot();
        Bm.TakeItem(21101, 3);
        Bm.TakeItem(21101, 2);
        Assert.Equal(5, Bm.takeItemList.Single(t => t.ID == 21101).Cnt);
    }

    [Fact]
    public void HealingSkillMendsTheWeakestDwarf()
    {
        Fight(1, 10201, 10001, 10101);
        var chef = Dwarf(10201);
        chef.characterSkill[1].LEVEL = 1;
        Dwarf(10001).currentStats.Health = 5;
        Dwarf(10101).currentStats.Health = 10;
        var skill = new BattleSkill.RecoveryWeakCharacter();
        var data = new DwarfSkillData();
        data.valueData.Add(new SkillValueData { value = 10 });   // 10 % of the target's max health
        skill.Init(data, chef);
        skill.PlayFunc();
        Assert.Equal(5 + Dwarf(10001).maxStats.Health * 0.1f, Dwarf(10001).currentStats.Health, 3);
        Assert.Equal(10f, Dwarf(10101).currentStats.Health);
    }

    [Fact]
    public void DrainingSkillHealsItsCasterByAThirdOfTheHit()
    {
        Fight(1, 10101);
        var warrior = Dwarf(10101);
        warrior.characterSkill[1].LEVEL = 1;
        warrior.currentStats.Attack = 100;
        warrior.currentStats.Health = 10;
        warrior.maxStats.Health = 1000;
        warrior.maxStats.rat.TREE = 0;
        warrior.maxStats.Critical = 0;
        Bm._monsterList[0].Health = Bm._monsterList[0].MAX_Health = 1000;
        var skill = new BattleSkill.EnemeyDmg_Recovery();
        var data = new DwarfSkillData();
        data.valueData.Add(new SkillValueData { value = 100 });   // a hit of the whole attack
        skill.Init(data, warrior);
        skill.PlayFunc();
        Assert.Equal(900f, Bm._monsterList[0].Health);
        Assert.Equal(10 + 100 * 0.3f, warrior.currentStats.Health, 3);
    }
}
