/*
 * Battle skills that a party character uses against the current enemy or on its own party, plus a
 * factory that maps skill IDs to them. GetBattleSkillClass.Get builds an instance from an ID. The
 * caller must call Init with the skill data and the owning character before PlayFunc, because
 * percent and damage read both fields. Most strengths come from the first valueData entry at
 * characterSkill[1]'s level, divided by 100. The effects are carried out through the battle
 * manager reached from GMSceneManager, or through the party list in GMData.Player.
 */
using System;
using UnityEngine;

namespace BattleSkill
{
    /// <summary>
    /// Shared state and scaling for every battle skill; subclasses only decide what PlayFunc does
    /// with percent.
    /// </summary>
    public abstract class Base
    {
        public int CoolTime;

        protected GMData.DwarfSkillData _skillData;
        protected GMData.Character _character;
        /// <summary>
        /// Skill value at the owner's characterSkill[1] level, turned from a whole-number
        /// percentage into a factor: a value of 30 gives 0.3. Reading it before Init dereferences
        /// null fields and throws NullReferenceException.
        /// </summary>
        protected float percent
        {
            get
            {
                return _skillData.valueData[0].CalculationValue(_character.characterSkill[1].LEVEL) * 0.01f;
            }
        }

        public abstract void PlayFunc();

        protected Base()
        {
        }

        /// <summary>
        /// Stores references rather than values, so later changes to the character's level or stats
        /// show up the next time percent or damage is read.
        /// </summary>
        public void Init(GMData.DwarfSkillData skillData, GMData.Character character)
        {
            _skillData = skillData;
            _character = character;
        }
    }

    public class EnemeyDmg : Base
    {
        /// <summary>
        /// Uses current attack times percent: Attack 157 with a value of 30 gives 47.1, which
        /// DamageApply's int cast truncates to 47.
        /// </summary>
        protected float damage
        {
            get
            {
                return _character.currentStats.Attack * percent;
            }
        }

        public EnemeyDmg()
        {
        }

        // Override
        public override void PlayFunc()
        {
            DamageApply();
        }

        /// <summary>
        /// Returns whatever Attack reports; EnemeyDmg_Recovery sizes its heal from this return
        /// value.
        /// </summary>
        protected float DamageApply()
        {
            return GMSceneManager.SceneMgr.BattleScene._battleManager.Attack((int)damage);
        }
    }

    public class EnemeyDoubleDmg : EnemeyDmg
    {
        public EnemeyDoubleDmg()
        {
        }

        // Override
        public override void PlayFunc()
        {
            // The manager receives the unrounded float damage, unlike DamageApply's int cast.
            GMSceneManager.SceneMgr.BattleScene._battleManager.DoubleEnemyAttack(_character, damage);
        }
    }

    public class EnemeyDmg_Recovery : EnemeyDmg
    {
        public EnemeyDmg_Recovery()
        {
        }

        // Override
        public override void PlayFunc()
        {
            // The hit lands before the heal is computed; if Attack returns 50, the owner recovers
            // 15.
            float recoveryValue = DamageApply() * 0.3f;
            // Only the recovery value is passed to RecoveryHealth, so the value
            // handed over is 30% of the hit.
            _character.RecoveryHealth(recoveryValue);
        }
    }

    public class AllEnemeyDotDmg : EnemeyDmg
    {
        public AllEnemeyDotDmg()
        {
        }

        // Override
        public override void PlayFunc()
        {
            // Same float damage as EnemeyDoubleDmg, handed to AllEnemyAttack without truncation.
            GMSceneManager.SceneMgr.BattleScene._battleManager.AllEnemyAttack(_character, damage);
        }
    }

    public class Sacrifice : Base
    {
        public Sacrifice()
        {
        }

        // Override
        public override void PlayFunc()
        {
            // Cost is a share of current Health: Health 200 with a factor of 0.3 costs 60.
            float sacrificeValue = _character.currentStats.Health * percent;
            // nextHP is the health actually given up. With 200 Health and a factor of 0.3 it is
            // 60. With a factor of 1.5 the cost of 300 exceeds Health, so nextHP becomes 199,
            // matching the drop to the floor of 1 on the next line.
            float nextHP = _character.currentStats.Health > sacrificeValue ? sacrificeValue : _character.currentStats.Health - 1.0f;
            // Health never falls below 1, so this skill cannot knock out its own user.
            _character.currentStats.Health = Mathf.Max(1.0f, _character.currentStats.Health - sacrificeValue);

            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                // Skips empty slots and the user; members flagged isNotBattle are skipped below.
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i] != _character)
                {
                    if (!GMData.Player.party.GetPartyList[i].isNotBattle)
                    {
                        // The second valueData entry, also at characterSkill[1]'s level, sets each
                        // ally's share: nextHP of 60 with a value of 50 heals each ally for 30.
                        float _percent = _skillData.valueData[1].CalculationValue(_character.characterSkill[1].LEVEL) * 0.01f;
                        GMData.Player.party.GetPartyList[i].RecoveryHealth(nextHP * _percent);
                    }
                }
            }
        }
    }

    public class RecoveryWeakCharacter : Base
    {
        public RecoveryWeakCharacter()
        {
        }

        // Override
        public override void PlayFunc()
        {
            // This local shadows the field. The owner is passed to GetMinHealthDwarf, and only a
            // non-null result is healed.
            GMData.Character _character = GMData.Player.party.GetMinHealthDwarf(this._character);
            if (_character != null)
            {
                // The heal scales with the target's maximum health, not its current health: a
                // maximum of 500 with a factor of 0.2 heals 100.
                float recoveryValue = _character.maxStats.Health * percent;
                _character.RecoveryHealth(recoveryValue);
            }
        }
    }

    public class DotDamage : EnemeyDmg
    {
        public DotDamage()
        {
        }

        // Override
        public override void PlayFunc()
        {
            GMSceneManager.SceneMgr.BattleScene._battleManager.EnemyDebuff(3, GMBattle.ConditionData.TYPE.DOT_FIRE, damage);
        }
    }

    public class EnemyAttDown : Base
    {
        public EnemyAttDown()
        {
        }

        // Override
        public override void PlayFunc()
        {
            GMSceneManager.SceneMgr.BattleScene._battleManager.EnemyDebuff(99999, GMBattle.ConditionData.TYPE.ATT_DOWN, percent);
        }
    }

    public class EnemyAddDamage : Base
    {
        public EnemyAddDamage()
        {
        }

        // Override
        public override void PlayFunc()
        {
            GMBattle.ConditionData.TYPE type = GMBattle.ConditionData.TYPE.NONE;
            // Attributes without a case leave type as NONE, which is still passed to EnemyDebuff.
            switch (_character.attribute)
            {
                case GMData.Attribute.FIRE:
                    type = GMBattle.ConditionData.TYPE.ADD_FIRE;
                    break;
                case GMData.Attribute.WIND:
                    type = GMBattle.ConditionData.TYPE.ADD_WIND;
                    break;
                case GMData.Attribute.TREE:
                    type = GMBattle.ConditionData.TYPE.ADD_TREE;
                    break;
                case GMData.Attribute.NONE:
                    type = GMBattle.ConditionData.TYPE.ADD_NONE;
                    break;
                case GMData.Attribute.WATER:
                    type = GMBattle.ConditionData.TYPE.ADD_WATER;
                    break;
            }
			// A null currentMonster stays null through the cast, so no debuff is applied; a
			// non-null object of another type makes the cast throw InvalidCastException.
			GMBattleCharacter_Monster monster =  (GMBattleCharacter_Monster)GMSceneManager.SceneMgr.BattleScene._battleManager.currentMonster;
            if (monster != null)
            {
                float attributionValue = _character.maxStats.GetAttributeValue_ATT(monster._link_monster.attribute);
                // The owner's maximum attack is reduced by its attribute value against the
                // monster's attribute: Attack 100, a factor of 0.5 and an attribute value of 0.2
                // give 40.
                float attackPoint = _character.maxStats.Attack * percent * (1 - attributionValue);
                GMSceneManager.SceneMgr.BattleScene._battleManager.EnemyDebuff(99999, type, attackPoint);
            }
        }
    }

    public static class GetBattleSkillClass
    {
        /// <summary>
        /// Upper-cases the ID so mixed-case IDs match; unknown IDs return null, which callers must
        /// check before Init. A null ID throws on ToUpper.
        /// </summary>
        public static Base Get(string ID)
        {
            switch (ID.ToUpper())
            {
                case "CHAR_SKILL_11101":
                case "CHAR_SKILL_11102":
                case "CHAR_SKILL_11103":
                case "CHAR_SKILL_11104":
                case "CHAR_SKILL_11105":

                case "CHAR_SKILL_11131":
                case "CHAR_SKILL_11132":
                case "CHAR_SKILL_11133":
                case "CHAR_SKILL_11134":
                case "CHAR_SKILL_11135":
                    return new EnemeyDmg();

                case "CHAR_SKILL_11111":
                case "CHAR_SKILL_11112":
                case "CHAR_SKILL_11113":
                case "CHAR_SKILL_11114":
                case "CHAR_SKILL_11115":
                    return new EnemeyDoubleDmg();

                case "CHAR_SKILL_11121":
                case "CHAR_SKILL_11122":
                case "CHAR_SKILL_11123":
                case "CHAR_SKILL_11124":
                case "CHAR_SKILL_11125":
				
                return new EnemyAddDamage();
				
                default:
                    return null;
            }
        }
    }
}
