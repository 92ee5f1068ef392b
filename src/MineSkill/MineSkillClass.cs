/*
 * Mining skills driven by a dwarf's first skill slot: timed buffs, stamina and health recovery,
 * revival of members flagged isNotWork, and turning a random block into another type. Duration
 * skills derive from DurationTImeSkill, whose PlayFunc starts a coroutine on PlayScene. That
 * coroutine calls InitSkill once, PlaySkill every frame, and EndSkill when time runs out or the
 * dwarf is gone. Instant skills do their work inside PlayFunc and return a bool, false for the
 * revival skills when nobody qualifies. Values come from valueData at characterSkill[0]'s level,
 * and GetMineSkillClass chooses the class from the skill ID.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MineSkill
{
    /// <summary>
    /// Runs a skill for maxTime seconds; subclasses set maxTime in their constructors and override
    /// the three hooks.
    /// </summary>
    public class DurationTImeSkill : Base
    {
        protected float maxTime;
        /// <summary>
        /// Remaining seconds, counted down every frame; public so it can be read while the skill
        /// runs.
        /// </summary>
        public float playTime;

        public DurationTImeSkill()
        {
        }

        // Override
        protected override bool PlayFunc()
        {
            // Without a dwarf no coroutine starts and no hook runs, yet true is still returned.
            if (_character.DWARF != null)
            {
                // PlayScene hosts the coroutine, so it keeps running after this call returns and
                // lives only as long as that component runs coroutines.
                GMSceneManager.SceneMgr.PlayScene.StartCoroutine(UpdateCoroutine(maxTime));
            }

            return true;
        }

        private IEnumerator UpdateCoroutine(float tSec)
        {
            // Reset from tSec on each start.
            playTime = tSec;

            InitSkill();

            // The loop ends when time runs out or the dwarf is removed, and in both cases EndSkill
            // runs afterwards. With maxTime 30 at 60 frames per second, this is about 1800 frames.
            while (playTime > 0.0f && _character.DWARF != null)
            {
                // PlaySkill still runs on the frame where playTime crosses zero.
                playTime = playTime - Time.deltaTime;

                PlaySkill();

                yield return null;
            }

            EndSkill();
        }

        protected virtual void InitSkill()
        {
        }

        protected virtual void PlaySkill()
        {
        }

        protected virtual void EndSkill()
        {
        }
    }

    public class MineSpdUp : DurationTImeSkill
    {
        public MineSpdUp()
        {
            maxTime = 30.0f;
        }

        protected override void InitSkill()
        {
            // The raw value, not scaled by 0.01, is stored as the active-skill speed bonus.
            float value = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
            _character.activeSkillStats.minerSpeed = value;
            // The animator is set from maxStats.minerSpeed only after StatsRefresh(false) has run.
            _character.StatsRefresh(false);

            if (_character.DWARF != null)
            {
                _character.DWARF._animator.speed = _character.maxStats.minerSpeed;
            }
        }

        protected override void EndSkill()
        {
            // Zeroing the bonus, refreshing and then resetting the animator undoes InitSkill's
            // steps in the same order.
            _character.activeSkillStats.minerSpeed = 0.0f;
            _character.StatsRefresh(false);

            if (_character.DWARF != null)
            {
                _character.DWARF._animator.speed = _character.maxStats.minerSpeed;
            }
        }
    }

    public class MinePowerUp : DurationTImeSkill
    {
        public MinePowerUp()
        {
            maxTime = 30.0f;
        }

        protected override void InitSkill()
        {
            // Same pattern as MineSpdUp, applied to Power and without an animator change.
            float value = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
            _character.activeSkillStats.Power = value;
            _character.StatsRefresh(false);
        }

        protected override void EndSkill()
        {
            _character.activeSkillStats.Power = 0.0f;
            _character.StatsRefresh(false);
        }
    }
    public class TwoBlockPatternAniDmg : DurationTImeSkill
    {
        /// <summary>
        /// Static, so all instances share one flag: if two runs overlap, the first to end clears it
        /// and the still-running one sets it again on its next frame.
        /// </summary>
        public static bool Skill_Char_skill_11034_Active = false;

        public TwoBlockPatternAniDmg()
        {
            maxTime = 15.0f;
        }

        // Override
        protected override void PlaySkill()
        {
            // Set every frame rather than once. Unity runs a started coroutine up to its first
            // yield immediately, so the flag is already true when PlayFunc returns.
            Skill_Char_skill_11034_Active = true;
        }

        protected override void EndSkill()
        {
            Skill_Char_skill_11034_Active = false;
        }
    }

    public class PartyPowerUp : DurationTImeSkill
    {
        public PartyPowerUp()
        {
            maxTime = 30.0f;
        }

        protected override void InitSkill()
        {
            // The bonus lives on the party rather than on one character, so every member is
            // refreshed to pick it up; when overlapping runs exist, the first to end zeroes it for
            // the whole party.
            GMData.Player.party.activePartySkillStats.Power = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                if (GMData.Player.party.GetPartyList[i] != null)
                {
                    GMData.Player.party.GetPartyList[i].StatsRefresh(false);
                }
            }
        }

        protected override void EndSkill()
        {
            GMData.Player.party.activePartySkillStats.Power = 0.0f;
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                if (GMData.Player.party.GetPartyList[i] != null)
                {
                    GMData.Player.party.GetPartyList[i].StatsRefresh(false);
                }
            }
        }
    }

    public class StaminaRecoveryOne: Base
    {
        public StaminaRecoveryOne()
        {
        }

        protected override bool PlayFunc()
        {
            GMData.Character targetCharacter = null;
            // The amount is a share of the caster's current Stamina: 80 Stamina with a value of 25
            // gives 20.
            float value = _character.currentStats.Stamina * _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL) * 0.01f;
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                // Every other member is a candidate, whatever its work state.
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i] != _character)
                {
                    if (targetCharacter == null)
                    {
                        targetCharacter = GMData.Player.party.GetPartyList[i];
                    }
                    else
                    {
                        // Compares current-to-maximum ratios, lowest wins: a member at 50 of 200
                        // (0.25) is chosen over one at 30 of 100 (0.3), and ties keep the earlier
                        // member.
                        float hpPercentCurrent = GMData.Player.party.GetPartyList[i].currentStats.Stamina / GMData.Player.party.GetPartyList[i].maxStats.Stamina;
                        float hpPercentTarget = targetCharacter.currentStats.Stamina / targetCharacter.maxStats.Stamina;
                        if (hpPercentCurrent < hpPercentTarget)
                        {
                            targetCharacter = GMData.Player.party.GetPartyList[i];
                        }
                    }
                }
            }

            if (targetCharacter != null)
            {
                targetCharacter.RecoveryStamina(value);
            }

            // Returns true even when no other member exists.
            return true;
        }
    }

    public class StaminaRecoveryParty: Base
    {
        public StaminaRecoveryParty()
        {
        }

        protected override bool PlayFunc()
        {
            float value = _character.currentStats.Stamina * _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL) * 0.01f;
            // value2 applies the second percentage on top of the first: 100 Stamina with values of
            // 50 and 40 gives 50, then 20.
            float value2 = value * _skillData.valueData[1].CalculationValue(_character.characterSkill[0].LEVEL) * 0.01f;

            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                // There is no caster exclusion, so the caster also receives value2 of both Stamina
                // and Health.
                if (GMData.Player.party.GetPartyList[i] != null)
                {
                    GMData.Player.party.GetPartyList[i].RecoveryStamina(value2);
                    GMData.Player.party.GetPartyList[i].RecoveryHealth(value2);
                }
            }
            return true;
        }
    }

    public class ResurrectionOne : Base
    {
        private System.Collections.Generic.List<GMData.Character> characterList = new System.Collections.Generic.List<GMData.Character>();

        public ResurrectionOne()
        {
        }

        protected override bool PlayFunc()
        {
            // The list is a reused field, cleared so that candidates from earlier calls do not
            // remain.
            characterList.Clear();

            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
            {
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i] != _character)
                {
                    if (GMData.Player.party.GetPartyList[i].isNotWork)
                    {
                        characterList.Add(GMData.Player.party.GetPartyList[i]);
                    }
                }
            }

            // Returns false with nothing changed when no other member is isNotWork.
            if (characterList.Count <= 0)
            {
                return false;
            }

            // Integer Random.Range excludes the upper bound, so index is always a valid position.
            int index = UnityEngine.Random.Range(0, characterList.Count);

            if (characterList[index].isNotWork)
            {
                // Both checks run independently, so a member with both timers set gets two
                // HospitalOut calls, the health one first.
                if (characterList[index].hospital_HP_Time > 0)
                {
                    characterList[index].HospitalOut(false, 10f);
                }
                if (characterList[index].hospital_ST_Time > 0)
                {
                    characterList[index].HospitalOut(true, 10f);
                }
            }

            // The base result is returned only after a revival was attempted.
            return base.PlayFunc();
        }
    }

    public class ResurrectionParty : Base {
        private System.Collections.Generic.List<GMData.Character> characterList = new System.Collections.Generic.List<GMData.Character>();

        public ResurrectionParty() {
        }

        protected override bool PlayFunc() {
            characterList.Clear();

            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i) {
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i] != _character) {
                    if (GMData.Player.party.GetPartyList[i].isNotWork) {
                        characterList.Add(GMData.Player.party.GetPartyList[i]);
                    }
                }
            }

            if (characterList.Count <= 0) {
                return false;
            }

            // Same revival as ResurrectionOne, applied to every candidate instead of one random
            // pick.
            for (int index = 0; index < characterList.Count; ++index) {
                if (characterList[index].isNotWork) {
                    if (characterList[index].hospital_HP_Time > 0) {
                        characterList[index].HospitalOut(false, 10f);
                    }
                    if (characterList[index].hospital_ST_Time > 0) {
                        characterList[index].HospitalOut(true, 10f);
                    }
                }
            }

            return base.PlayFunc();
        }
    }

    public class ChangeBlock : Base
    {
        public GMPatternData.BLOCK_TYPE blockType;

        public ChangeBlock()
        {
        }

        protected override bool PlayFunc()
        {
            // The block is picked before the roll so that the failure effect can be placed on it
            // too.
            GMBlock block = GMMapMaker.CurrentPattern != null ? GMMapMaker.CurrentPattern.RandomBlock_OnlyBlock : null;
            // The value is a success chance in percent.
            float value = _skillData.valueData[0].CalculationValue(_character.characterSkill[0].LEVEL);

            // Random.Range(0, 100) yields 0 to 99, so a value of 30 succeeds on 30 of 100
            // outcomes, 100 always succeeds and 0 never does.
            if (UnityEngine.Random.Range(0, 100) < value)
            {
                if (GMMapMaker.CurrentPattern != null && block != null)
                {
                    string skillID = _character.characterSkill[0].ID;
                    GMData.DwarfSkillData skillData = GMDBData.instance._dwarfSkillLoader.FindItem(skillID);
                    string effectName = "MineEffect/" + skillData.baEffect;
                    MyUtil.UnityResources.Instantiate<Transform>(effectName, null, block._thisTRS.position);

                    // The block becomes blockType, which subclass constructors set; ChangeBlock
                    // itself leaves it at the enum's default.
                    block.Init(blockType);
                }
            }
            else if (block != null)
            {
                string effectName = "MineEffect/" + "P_Fail";
                MyUtil.UnityResources.Instantiate<Transform>(effectName, null, block._thisTRS.position);
            }
            // True is returned whether the roll succeeded, failed or found no block.
            return true;
        }
    }

    public class ChangeBlock_Chest : ChangeBlock
    {
        public ChangeBlock_Chest()
        {
            blockType = GMPatternData.BLOCK_TYPE.TREASURE_CHEST;
        }
    }

    public class ChangeBlock_Mineral : ChangeBlock
    {
        public ChangeBlock_Mineral()
        {
            blockType = GMPatternData.BLOCK_TYPE.MINERAL;
        }
    }

    public class ChangeBlock_GEM : ChangeBlock
    {
        public ChangeBlock_GEM()
        {
            blockType = GMPatternData.BLOCK_TYPE.GEMSTONE;
        }
    }

    public static class GetMineSkillClass
    {
        public static Base Get(string ID)
        {
            // The ID is matched exactly, unlike the battle and tag factories, which upper-case it
            // first; any other ID yields null.
            switch (ID)
            {
                case "Char_skill_11001":
                case "Char_skill_11002":
                case "Char_skill_11003":
                case "Char_skill_11004":
                case "Char_skill_11005":

                case "Char_skill_11011":
                case "Char_skill_11012":
                case "Char_skill_11013":
                case "Char_skill_11014":
                case "Char_skill_11015":
                return new TwoBlockPatternDmg();

                case "Char_skill_11021":
                case "Char_skill_11022":
                case "Char_skill_11023":
                case "Char_skill_11024":
                case "Char_skill_11025":
                return new StaminaRecoveryParty();

                case "Char_skill_11031":
                return new ChangeBlock_Chest();
                case "Char_skill_11032":
                return new ChangeBlock_Mineral();
                case "Char_skill_11033":
                return new ChangeBlock_GEM();

                case "Char_skill_11034":
                return new TwoBlockPatternAniDmg();

                case "Char_skill_11035":
                return new OneBlockPatternDotDmg();
                default:
                return null;
            }
        }
    }
}
