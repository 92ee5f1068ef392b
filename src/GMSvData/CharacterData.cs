/*
 * Saves and restores dwarf characters and the party line-up in an encrypted text file. Save turns
 * every character in the four job lists into a CharacterStats record and turns the party slots
 * into PartyInfo. It serialises each with JsonUtility, encrypts each string, stores them under two
 * keys and encrypts the whole object again. Load undoes the layers and writes the values back into
 * characters already present in the player's job lists, matched by job and ID; it does not create
 * characters. Party slots are then re-added by ID and slot index.
 */
using UnityEngine;
using System.Collections.Generic;

using GMSvData;


namespace GMSvData
{
    public class CharacterData : SaveDataBase
    {
        public const string fileName = "characterSvData.txt";
        
        const string charKey = "character";
        const string partyKey = "party";

        /// <summary>
        /// Working buffer: Save refills it from the live lists, and Load replaces it with the
        /// deserialised group.
        /// </summary>
        CharacterGroup characterGroup = new CharacterGroup();

        /// <summary>
        /// Five slots of dwarf IDs, where 0 marks an empty slot.
        /// </summary>
        PartyInfo party = new PartyInfo();

        public CharacterData()
        {

        }

        public override void Load()
        {
            string txt = MyUtil.FileIOTextAssets.Read(fileName);
            // No saved text: the current state is written so the file exists, and characters in
            // memory are left as they are.
            if( string.IsNullOrEmpty(txt) == true )
            {
                Save();
                return;
            }

            string str = MyUtil.MyEncrypt.Decrypt( txt );
            if( string.IsNullOrEmpty(str) == true )
                return;


            // Each value inside this object is itself encrypted and is decrypted separately below.
            SaveData = Boomlagoon.JSON.JSONObject.Parse( str );
            if (SaveData == null)
                return;


            string charStr = SaveData.GetString(charKey);
            charStr = MyUtil.MyEncrypt.Decrypt(charStr);
            if (string.IsNullOrEmpty(charStr) == false)
            {
                // Only characters that already exist in the job lists receive these values, so the
                // lists must be filled before Load runs.
                characterGroup = JsonUtility.FromJson<CharacterGroup>(charStr);
                LoadCharacter();
            }


            string partyStr = SaveData.GetString(partyKey);
            partyStr = MyUtil.MyEncrypt.Decrypt(partyStr);
            if (string.IsNullOrEmpty(partyStr) == false)
            {
                
                party = JsonUtility.FromJson<PartyInfo>(partyStr);
                LoadParty();
            }
        }

        /// <summary>
        /// For each stored record, picks the live list for its job and finds the character with the
        /// same ID. It then overwrites level, tier, hospital timers, current HP and ST, card stats
        /// and skill levels. Records with a job outside the four cases, or with an ID not in the
        /// list, are skipped.
        /// </summary>
        void LoadCharacter()
        {
            if (characterGroup == null)
                return;

            for (int i = 0; i < characterGroup.characterList.Count; i++)
            {

                List<GMData.Character> charcterList = null;
                switch (characterGroup.characterList[i].Job)
                {
                    case GMData.JOB.WORKER:
                        charcterList = GMData.Player.WorkerList;
                        break;
                    case GMData.JOB.WARRIOR:
                        charcterList = GMData.Player.WarriorList;
                        break;
                    case GMData.JOB.CHEF:
                        charcterList = GMData.Player.ChefList;
                        break;
                    case GMData.JOB.THIEF:
                        charcterList = GMData.Player.ThiefList;
                        break;
                }

              

                if (charcterList != null)
                {
                    // The match is by ID within one job's list, so a character whose job differs
                    // from the stored one is not found.
                    GMData.Character equalIdChar = charcterList.Find(x => x.ID.Equals( characterGroup.characterList[i].ID) );
                    
                    if (equalIdChar != null)
                    {
                        equalIdChar.LEVEL =  characterGroup.characterList[i].LV;
                        equalIdChar.TIER = characterGroup.characterList[i].TIER;

                        equalIdChar.hospital_HP_Time = characterGroup.characterList[i].hospital_HP_Time;
                        equalIdChar.hospital_ST_Time = characterGroup.characterList[i].hospital_ST_Time;
                        
                        equalIdChar.currentStats.Health = characterGroup.characterList[i].HP;
                        equalIdChar.currentStats.Stamina = characterGroup.characterList[i].ST;

                        equalIdChar.cardStats.Power = characterGroup.characterList[i].cardStats.Power;
                        equalIdChar.cardStats.Defence = characterGroup.characterList[i].cardStats.Defence;
                        equalIdChar.cardStats.Luck = characterGroup.characterList[i].cardStats.Luck;
                        equalIdChar.cardStats.Health = characterGroup.characterList[i].cardStats.Health;
                        equalIdChar.cardStats.Stamina = characterGroup.characterList[i].cardStats.Stamina;
                        equalIdChar.cardStats.Attack = characterGroup.characterList[i].cardStats.Attack;

                        // Skill levels are copied by index, so the character needs at least as
                        // many skills as skillLV has entries (four by default). Index 3 is the
                        // last of those; once its level is set, InitPassive is called on it with
                        // passiveSkillStats passed by ref.
                        for (int j = 0; j < characterGroup.characterList[i].skillLV.Length; j++)
                        {
                            equalIdChar.characterSkill[j].LEVEL = characterGroup.characterList[i].skillLV[j];

                            if( j == 3 )
                            {
                                equalIdChar.characterSkill[j].InitPassive(ref equalIdChar.passiveSkillStats);
                            }
                        }
                        // StatsRefresh runs only after every restored value, including the passive
                        // skill, is in place.
                        equalIdChar.StatsRefresh(false);
                    }

                }
            }
        }

        /// <summary>
        /// Re-adds each filled slot by ID and slot index. Example: dwarfID [3,0,7,0,0] calls
        /// Add(3,0) and Add(7,2); slots holding 0 or a negative value are skipped.
        /// </summary>
        void LoadParty()
        {
            if (party == null)
                return;

            for (int i = 0; i < party.dwarfID.Length; i++)
            {
                if ( party.dwarfID[i] > 0)
                {
                    GMData.Player.party.Add(party.dwarfID[i],i);
                }  
            }
        }

        public override string Save()
        {
            string str = string.Empty;
          

            //재저장 전에 리셋
            characterGroup.characterList.Clear( );

            // Lists are appended in job order (worker, warrior, chef, thief). Load matches by job
            // and ID, so this order does not matter on reload.
            SetCharacterData(GMData.Player.WorkerList.ToArray());
            SetCharacterData(GMData.Player.WarriorList.ToArray());
            SetCharacterData(GMData.Player.ChefList.ToArray());
            SetCharacterData(GMData.Player.ThiefList.ToArray());


            str = JsonUtility.ToJson( characterGroup );
            str = MyUtil.MyEncrypt.Encrypt(str);


            string partyStr = string.Empty;
            SetParty();
            partyStr = JsonUtility.ToJson(party);
            partyStr = MyUtil.MyEncrypt.Encrypt(partyStr);




            SaveData.Add(charKey, str);
            SaveData.Add(partyKey, partyStr);

            // Outer encryption over the whole object; the two values inside were already encrypted
            // one by one.
            string txt = MyUtil.MyEncrypt.Encrypt(SaveData.ToString());

            MyUtil.FileIOTextAssets.Write(fileName, txt);

            return txt;
        }

        /// <summary>
        /// Appends one CharacterStats record per character to characterGroup. It does not clear the
        /// list; Save does that beforehand.
        /// </summary>
        void SetCharacterData( GMData.Character[] characterArray)
        {
            
            for (int i = 0; i < characterArray.Length; i++)
            {
                CharacterStats stats= new CharacterStats();


                stats.ID = characterArray[i].ID;
                stats.Job = characterArray[i].job;
                stats.LV = characterArray[i].LEVEL;
                stats.TIER = characterArray[i].TIER;

                stats.hospital_HP_Time = characterArray[i].hospital_HP_Time;
                stats.hospital_ST_Time = characterArray[i].hospital_ST_Time;
                
                stats.HP = characterArray[i].currentStats.Health;
                stats.ST = characterArray[i].currentStats.Stamina;

                // The loop runs over the record's four-slot array, so each character must have at
                // least four skills.
                for (int j = 0; j < stats.skillLV.Length; j++)
                {
                    stats.skillLV[j] = characterArray[i].characterSkill[j].LEVEL;

             
                }
                stats.cardStats.Power = characterArray[i].cardStats.Power;
                stats.cardStats.Defence = characterArray[i].cardStats.Defence;
                stats.cardStats.Luck = characterArray[i].cardStats.Luck;
                stats.cardStats.Health = characterArray[i].cardStats.Health;
                stats.cardStats.Stamina = characterArray[i].cardStats.Stamina;
                stats.cardStats.Attack = characterArray[i].cardStats.Attack;

                characterGroup.characterList.Add( stats );
            }
        }

        /// <summary>
        /// Writes each slot's character ID, or 0 for an empty slot, at the same index. The party
        /// list may hold at most five entries because dwarfID has five slots.
        /// </summary>
        void SetParty()
        {
            GMData.Character[] partyArray = GMData.Player.party.GetPartyList;
            for (int i = 0; i < partyArray.Length; i++)
            {
                party.dwarfID[i] = partyArray[i] == null ? 0 : partyArray[i].ID;
            }
        }
    }

    [System.Serializable]
    public class CharacterStats 
    {
        public int ID;
        public GMData.JOB Job;
        public int LV;
        public int TIER;
        public float hospital_HP_Time;
        public float hospital_ST_Time;
        public float HP;
        public float ST;
        /// <summary>
        /// Fixed at four skill levels; index 3 is the one LoadCharacter treats specially.
        /// </summary>
        public int[] skillLV = new int[4];

        public CardStats cardStats = new CardStats();
    }

    [System.Serializable]
    public class CardStats
    {
        public float Power;
        public float Stamina;
        public float Attack;
        public float Health;
        public float Luck;
        public float Defence;
    }
    
    [System.Serializable]
    public class CharacterGroup
    {
        public List<CharacterStats> characterList = new List<CharacterStats>();
    }

    [System.Serializable]
    public class PartyInfo
    {
        /// <summary>
        /// The index is the party slot, and the value is a character ID or 0.
        /// </summary>
        public int[] dwarfID = new int[5];
    }
}
