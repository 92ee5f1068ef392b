/*
 * Tag skills driven by a character's third skill slot: direct damage to the enemy, healing of
 * other battling party members, and item steal attempts. GetTagSkillClass builds an instance from
 * an upper-cased ID, Init stores the skill data and character, and Play then acts through the
 * battle manager or the party list. Unlike in the battle skills, percent here is the raw value.
 * Subclasses either divide it by 100 themselves or compare it with a roll from 0 to 99.
 */
using System;
using UnityEngine;

namespace TagSkill
{
    /// <summary>
    /// Not abstract; Play does nothing, so a plain Base instance acts as a no-op skill.
    /// </summary>
    public class Base
    {
        protected GMData.DwarfSkillData _skillData;
        protected GMData.Character _character;
        protected float percent
        {
            get
            {
                // Uses characterSkill[2]'s level and keeps the whole-number value, so 30 stays 30.
                return _skillData.valueData[0].CalculationValue(_character.characterSkill[2].LEVEL);
            }
        }

        public Base()
        {
        }

        public void Init(GMData.DwarfSkillData skillData, GMData.Character character)
        {
            _skillData = skillData;
            _character = character;
        }

        public virtual void Play()
        {
        }
    }

    public class Dmg : Base
    {
        protected float damage
        {
            get
            {
                // Attack 200 with a value of 30 gives 60, later truncated by the int cast in
                // DamageApply.
                return _character.currentStats.Attack * percent * 0.01f;
            }
        }

        public Dmg()
        {
        }

        // Override
        public override void Play()
        {
            base.Play();

            DamageApply();
        }

        protected float DamageApply()
        {
            return GMSceneManager.SceneMgr.BattleScene._battleManager.Attack((int)damage);
        }
    }

    public class Healing : Base
    {
        public Healing()
        {
        }

        // Override
        public override void Play()
        {
            base.Play();

            // The heal is a share of the caster's current Health, and each ally gets the same
            // amount: 400 Health with a value of 10 gives 40.
            float recoveryHP = _character.currentStats.Health * percent * 0.01f;
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                // The caster and members flagged isNotBattle are not healed.
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i] != _character)
                {
                    if (!GMData.Player.party.GetPartyList[i].isNotBattle)
                    {
                        GMData.Player.party.GetPartyList[i].RecoveryHealth(recoveryHP);
                    }
                }
            }
        }
    }

    public class Steal_Random : Base
    {
        public Steal_Random()
        {
        }

        // Override
        public override void Play()
        {
            // Range(0, 100) gives 0 to 99 and the test uses <=, so a value of 30 passes on 31 of
            // 100 outcomes and any value of 99 or more always passes. The manager is called with
            // the outcome either way.
            GMSceneManager.SceneMgr.BattleScene._battleManager.StealMonsterItem_Random(UnityEngine.Random.Range(0, 100) <= percent);
        }
    }

    public class Steal_GEM : Base
    {
        public Steal_GEM()
        {
        }

        // Override
        public override void Play()
        {
            GMSceneManager.SceneMgr.BattleScene._battleManager.StealMonsterItem_Gem(UnityEngine.Random.Range(0, 100) <= percent);
        }
    }

    public class Steal_MINERAL : Base
    {
        public Steal_MINERAL()
        {
        }

        // Override
        public override void Play()
        {
            GMSceneManager.SceneMgr.BattleScene._battleManager.StealMonsterItem_Mineral(UnityEngine.Random.Range(0, 100) <= percent);
        }
    }

    public class Steal_COIN : Base
    {
        public Steal_COIN()
        {
        }

        // Override
        public override void Play()
        {
            GMSceneManager.SceneMgr.BattleScene._battleManager.StealMonsterItem_Coin(UnityEngine.Random.Range(0, 100) <= percent);
        }
    }

    public class Steal_MATERIAL : Base
    {
        public Steal_MATERIAL()
        {
        }

        // Override
        public override void Play()
        {
            // base.Play is empty in Base, so this call changes nothing.
            base.Play();

            GMSceneManager.SceneMgr.BattleScene._battleManager.StealMonsterItem_Material(UnityEngine.Random.Range(0, 100) <= percent);
        }
    }

   public static class GetTagSkillClass
    {
        public static Base Get(string ID)
        {
            // Upper-casing makes the match case-insensitive. Unrecognised IDs return null, and a
            // null ID throws on ToUpper.
            switch (ID.ToUpper())
            {
                case "CHAR_SKILL_11201":
                case "CHAR_SKILL_11202":
                case "CHAR_SKILL_11203":
                case "CHAR_SKILL_11204":
                case "CHAR_SKILL_11205":

                case "CHAR_SKILL_11211":
                case "CHAR_SKILL_11212":
                case "CHAR_SKILL_11213":
                case "CHAR_SKILL_11214":
                case "CHAR_SKILL_11215":
                    return new Dmg();

                case "CHAR_SKILL_11221":
                case "CHAR_SKILL_11222":
                case "CHAR_SKILL_11223":
                case "CHAR_SKILL_11224":
                case "CHAR_SKILL_11225":
                    return new Healing();

                case "CHAR_SKILL_11231":
                    return new Steal_Random();

                case "CHAR_SKILL_11232":
                    return new Steal_MINERAL();

                case "CHAR_SKILL_11233":
                    return new Steal_GEM();

                case "CHAR_SKILL_11234":
                    return new Steal_MATERIAL();

                case "CHAR_SKILL_11235":
                    return new Steal_COIN();

                default:
                    return null;
            }
        }
    }
}
