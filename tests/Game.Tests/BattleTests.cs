// Job 11 (battle): GMBattleScene.OnBattle, the BattleManager turn loop driven by the fighters' animation events,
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

    /// <summary>Boots past the tutorials with these dwarves and starts a fight with n monsters 60002 (map 1, TREE), up to
    /// the first turn: the battle-start popup's animation event BattleStart, then the 1 s wait.</summary>
    internal static void Fight(int n, params int[] dwarves)
    {
        Play.Boot();
        Play.Veteran(dwarves);
        SceneMgr.BattleScene.OnBattle(60002, n);
        AniPopup.BattleStart.GetComponent<GMAnimationPopup_func>().BattleStart();
        Play.Run(1.2f);
    }

    public static GMAnimationPopup AniPopup { get { return (GMAnimationPopup)SceneMgr.UiScene.FindPopup(POPUP_TYPE.ANIMATION_POPUP); } }

    /// <summary>The attacker's dash clip reaches its hit (event AttackDamaage).</summary>
    internal static void Hit()
    {
        var d = Bm._attacker as GMBattleCharacter_Dwarf;
        if (d != null) d.AttackDamaage(); else ((GMBattleCharacter_Monster)Bm._attacker).AttackDamaage();
    }

    /// <summary>One exchange as the clips play it: the hit; the defender's hurt clip ends (back to IDLE) or its death
    /// clip ends (event Die); the attacker's clip ends (event NextTurn); then the pause before the next turn.</summary>
    internal static void Exchange()
    {
        var a = Bm._attacker;
        var d = Bm._defender;
        Hit();
        if (d.STATE != AnimationType.DIE) d.SetState(AnimationType.IDLE);
        else if (d is GMBattleCharacter_Dwarf) ((GMBattleCharacter_Dwarf)d).Die();
        else ((GMBattleCharacter_Monster)d).Die();
        a.NextTurn();
        if (Bm.currentMonster.STATE == AnimationType.RETURN) Bm.currentMonster.SetState(AnimationType.IDLE);   // the next monster's entry clip ends
        Play.Run(0.6f);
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
        for (int i = 0; i < 40 && Bm._monsterList.Count > 0; i++) Exchange();
        Assert.Empty(Bm._monsterList);
        Assert.True(Play.Until(() => Manager.PopupList.Count > 0 && Manager.PopupList.Peek() == AniPopup, 3f));
        Assert.Equal(AnimationPopupData.TYPE.BATTLE_WIN, GMAnimationPopup.AniData.Type);
        Assert.Equal(coins + Bm.takeItemList.Where(t => t.ID == 26001).Sum(t => t.Cnt), Player.COIN.Count);
        foreach (var t in Bm.takeItemList.Where(t => t.ID != 26001))
            Assert.True(Player.Inven.ContainsMaterial(t.ID) || Player.Inven.ContainsEquipment(t.ID), "loot " + t.ID);
        AniPopup.Clk_Close();
        Assert.False(SceneMgr.BattleScene.gameObject.activeSelf);
        Assert.Empty(Manager.PopupList);
    }

    [Fact]
    public void FallenDwarfIsReplacedThenTheLastFallLosesTheBattle()
    {
        Fight(1, 10001, 10101);   // a worker in front: the monster opens
        foreach (int id in new[] { 10001, 10101 }) { Dwarf(id).currentStats.Health = 1; Dwarf(id).maxStats.Avoid = 0; }
        Assert.Same(Bm.currentMonster, Bm._attacker);
        Exchange();
        Assert.Same(Dwarf(10101), ((GMBattleCharacter_Dwarf)Bm.currentPlayer)._link_player);
        Assert.Same(Bm.currentMonster, Bm._attacker);   // the replacement comes in as the defender
        Exchange();
        Assert.True(Play.Until(() => Manager.PopupList.Count > 0, 3f));
        Assert.Equal(AnimationPopupData.TYPE.BATTLE_LOSE, GMAnimationPopup.AniData.Type);
        Assert.True(Dwarf(10001).hospital_HP_Time > 0);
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
}
