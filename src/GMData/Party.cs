/*
 * Manages a five-slot party of characters and passes commands on to the dwarf object of each
 * filled slot, skipping empty slots and characters without a dwarf object. Add and SUB change the
 * slots, and Add takes a character out of its old slot before placing it, so moving a member does
 * not duplicate it. Counting and search helpers read the slots, while GetTierReachCount reads the
 * Player worker, warrior, chef and thief lists instead.
 */
namespace GMData
{
    using System;
    using UnityEngine;

    public class Party
    {
        /// <summary>
        /// Slot array indexed by party position; null means the slot is empty.
        /// </summary>
        private Character[] party = new Character[5];
        public float partyAnimationSpd = 1f;
        public SkillStats activePartySkillStats = new SkillStats();
        public Stats partyBuff = new Stats();

        /// <summary>
        /// Clamps POS to 0..4, so 7 becomes 4 and -1 becomes 0, then takes the character out of any
        /// slot it already holds. An occupant with a dwarf object is removed through SUB, which
        /// deletes that object, and an occupant without one is simply overwritten. The slot then
        /// gets the character from Player.GetCharacter, and the hotkeys are redrawn.
        /// </summary>
        public void Add(int ID, int POS)
        {
            int num = Mathf.Max(0, Mathf.Min(POS, this.party.Length - 1));
            if (this.Contains(ID))
            {
                this.SUB(ID);
            }
            if ((this.party[num] != null) && (this.party[num].DWARF != null))
            {
                this.SUB(this.party[num].ID);
            }
            this.party[num] = Player.GetCharacter(ID);
            GMSceneManager.SceneMgr.UiScene.HotkeyRefresh();
        }

        /// <summary>
        /// Counts filled slots whose character is not flagged isNotBattle.
        /// </summary>
        public int BattleCharacterCount
        {
            get
            {
                int num = 0;
                for (int i = 0; i < this.party.Length; i++)
                {
                    if ((this.party[i] != null) && !this.party[i].isNotBattle)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

        /// <summary>
        /// For each slot whose character has hospital_HP_Time above zero, calls Hospital on the
        /// dwarf object in the same slot of Player.party.
        /// </summary>
        public void CheckedHospital()
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].hospital_HP_Time > 0f))
                {
                    Player.party.GetPartyList[i].DWARF.Hospital();
                }
            }
        }

        public bool Contains(int ID)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].ID == ID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When activating, sets the animator's State integer to 1 before forwarding the flag to
        /// each dwarf object.
        /// </summary>
        public void DwarfForceStop(bool isActive)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].DWARF != null))
                {
                    if (isActive)
                    {
                        Player.party.GetPartyList[i].DWARF._animator.SetInteger("State", 1);
                    }
                    this.party[i].DWARF.DwarfForceStop(isActive);
                }
            }
        }

        public void DwarfReposition()
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].DWARF != null))
                {
                    this.party[i].DWARF.RePosition();
                }
            }
        }

        /// <summary>
        /// Order matters here: the force stop is lifted first, then work is started.
        /// </summary>
        public void DwarfWorkPlay()
        {
            this.DwarfForceStop(false);
            this.SetWork(true);
        }

        public Character FindMe(int ID)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].ID == ID))
                {
                    return this.party[i];
                }
            }
            return null;
        }

        /// <summary>
        /// First slot in order whose character is not flagged isNotWork, or null if there is none.
        /// </summary>
        public Character FirstCharacter
        {
            get
            {
                for (int i = 0; i < this.party.Length; i++)
                {
                    if ((this.party[i] != null) && !this.party[i].isNotWork)
                    {
                        return this.party[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Restores health and stamina to their max stats for every member not flagged isNotWork.
        /// </summary>
        public void FullRecovery()
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && !this.party[i].isNotWork)
                {
                    this.party[i].RecoveryHealth(this.party[i].maxStats.Health);
                    this.party[i].RecoveryStamina(this.party[i].maxStats.Stamina);
                }
            }
        }

        /// <summary>
        /// Uses a tier threshold of 0, so every entry with TIER 0 or above in the four Player lists
        /// is counted.
        /// </summary>
        public int GetEmployDwarfCount =>
            this.GetTierReachCount(0);

        /// <summary>
        /// Returns the battle-ready member with the lowest current health and skips any member
        /// passed in exceptDwarf, compared by reference. Only a strictly lower value replaces the
        /// pick, so a tie keeps the earlier slot. Returns null when no member qualifies.
        /// </summary>
        public Character GetMinHealthDwarf(params Character[] exceptDwarf)
        {
            Character character = null;
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] == null) || this.party[i].isNotBattle)
                {
                    continue;
                }
                bool isExcept = false;
                for (int j = 0; j < exceptDwarf.Length; j++)
                {
                    if (object.ReferenceEquals(exceptDwarf[j], this.party[i]))
                    {
                        isExcept = true;
                        break;
                    }
                }
                if (!isExcept)
                {
                    if (character == null)
                    {
                        character = this.party[i];
                    }
                    else if (character.currentStats.Health > this.party[i].currentStats.Health)
                    {
                        character = this.party[i];
                    }
                }
            }
            return character;
        }

        /// <summary>
        /// Returns the internal array itself, so writes through it change the party.
        /// </summary>
        public Character[] GetPartyList =>
            this.party;

        /// <summary>
        /// Counts entries across the four Player lists whose TIER is at least Tier. The loop runs
        /// WorkerList.Count times and reads the same index from the warrior, chef and thief lists,
        /// so each of those lists must be at least that long.
        /// </summary>
        public int GetTierReachCount(int Tier)
        {
            int num = 0;
            for (int i = 0; i < Player.WorkerList.Count; i++)
            {
                if (Player.WorkerList[i].TIER >= Tier)
                {
                    num++;
                }
                if (Player.WarriorList[i].TIER >= Tier)
                {
                    num++;
                }
                if (Player.ChefList[i].TIER >= Tier)
                {
                    num++;
                }
                if (Player.ThiefList[i].TIER >= Tier)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Counts slots whose character currently has a dwarf object, unlike BattleCharacterCount,
        /// which goes by the isNotBattle flag.
        /// </summary>
        public int PartyCharacterCount
        {
            get
            {
                int num = 0;
                for (int i = 0; i < this.party.Length; i++)
                {
                    if ((this.party[i] != null) && (this.party[i].DWARF != null))
                    {
                        num++;
                    }
                }
                return num;
            }
        }

        public void SetDwarfAnimationSpeed(float speed)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].DWARF != null))
                {
                    this.party[i].DWARF._animator.speed = speed;
                }
            }
        }

        public void SetWork(bool isActive)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].DWARF != null))
                {
                    this.party[i].DWARF.Work(isActive);
                }
            }
        }

        /// <summary>
        /// Clears only the first slot holding this ID, deleting and detaching its dwarf object
        /// first; an ID not in the party changes nothing.
        /// </summary>
        public void SUB(int ID)
        {
            for (int i = 0; i < this.party.Length; i++)
            {
                if ((this.party[i] != null) && (this.party[i].ID == ID))
                {
                    if (this.party[i].DWARF != null)
                    {
                        this.party[i].DWARF.DwarfDelete();
                        this.party[i].DWARF = null;
                    }
                    this.party[i] = null;
                    break;
                }
            }
        }
    }
}
