/*
 * Persists achievement progress to an encrypted text file and restores it. Each achievement type
 * has its own field. Counter types use AchivementPlayInfo_COUNT, which holds a play count and a
 * reward count. Step types use AchivementPlayInfo_DWARFLV, which holds a list of step values and a
 * reward count. Save copies live progress from the player's achievement array into these fields,
 * stores each as encrypted JSON under the type's enum name, then encrypts the whole object again
 * and writes it. Load undoes both layers and replaces the matching fields, with InitAchive called
 * before and SetLoadData called after.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using GMAchivementLoader;

namespace GMSvData
{
    public class AchivementData : SaveDataBase
    {
        /// <summary>
        /// File name used for both reading and writing; a file stored under any other name is not
        /// read by Load.
        /// </summary>
        public const string fileName = "AchivementData.txt";

        /// <summary>
        /// Counter entries. Load replaces each one when its key is found, and SetCountType
        /// overwrites it in place during Save, so the same instance carries the values between
        /// saves.
        /// </summary>
        public AchivementPlayInfo_COUNT GOD_LV = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT ADD_PARTY = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT N_RECIPE = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT S_RECIPE = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT L_RECIPE = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT DRAGON_USE = new AchivementPlayInfo_COUNT();

        public AchivementPlayInfo_COUNT SLIME_ALL_KILLER = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT ANT_ALL_KILLER = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT GOBLIN_ALL_KILLER = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT MOLE_ALL_KILLER = new AchivementPlayInfo_COUNT();
        public AchivementPlayInfo_COUNT TROLL_ALL_KILLER = new AchivementPlayInfo_COUNT();

        /// <summary>
        /// Step entries handled by SetDwarfLevel; playList in each holds one value per ClearData
        /// entry of that achievement.
        /// </summary>
        public AchivementPlayInfo_DWARFLV WORKER_LV = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV WARRIOR_LV = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV CHEF_LV = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV THIEF_LV = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV TIER_10 = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV TIER_20 = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV CRAFT = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV GOLD_GET = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV OPEN_CHEST = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV LUCK_STAGE = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV SLIME_KILL = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV ANT_KILL = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV GOBLIN_KILL = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV MOLE_KILL = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV TROLL_KILL = new AchivementPlayInfo_DWARFLV();
        public AchivementPlayInfo_DWARFLV JORMUNGANDR_KILL = new AchivementPlayInfo_DWARFLV();

        /// <summary>
        /// Restores progress. A file that reads as null or empty is handled by writing the current
        /// state, so the next start finds a file to read.
        /// </summary>
        public override void Load()
        {
            // InitAchive must run first so the player's achievement objects exist both for the
            // fresh-file Save branch, which reads them through GetArray, and for SetLoadData.
            GMData.Player.Playdata.achivement.InitAchive(GMDBData.instance._achivementLoader.achivementList);
            string txt = MyUtil.FileIOTextAssets.Read(fileName);
            if (string.IsNullOrEmpty(txt) == true)
            {
                // First run: Save serialises the freshly initialised achievements and writes the
                // file. SetLoadData is then still called, as it is after a normal load.
                Save();
                GMData.Player.Playdata.achivement.SetLoadData();
                return;
            }
            
            {

                // The file has two layers of encryption: the outer one wraps the whole JSON
                // object, and each value inside is encrypted again and decrypted per key below.
                txt = MyUtil.MyEncrypt.Decrypt(txt);
                JSONObject jsonObj = JSONObject.Parse(txt);
                // If the decrypted text does not parse, the method returns here, before
                // SetLoadData, and every field keeps its default instance.
                if (jsonObj == null)
                    return;

                // Keys come from the loader's achievement list, not from the file. A stored key
                // whose type is not in the list is ignored, and a listed type with no stored value
                // keeps its default instance.
                for (int i = 0; i < GMDBData.instance._achivementLoader.achivementList.Count; i++)
                {
                    // The key is the enum member name, e.g. AchivementType.GOLD_GET gives
                    // "GOLD_GET", the same string Save writes through data.DB.type.ToString();
                    // renaming an enum member leaves its saved entry unread.
                    string key = GMDBData.instance._achivementLoader.achivementList[i].type.ToString();
                    string str = jsonObj.GetString(key);
                    if (string.IsNullOrEmpty(str))
                        continue;
                    str = MyUtil.MyEncrypt.Decrypt( str );
                    // Each case deserialises into the class that Save used for that type; a type
                    // without a case here is skipped. Assigning replaces the field object, and
                    // Save later fills that same object.
                    switch (GMDBData.instance._achivementLoader.achivementList[i].type)
                    {
                        case AchivementType.GOD_LV:
                        GOD_LV = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;
                    case AchivementType.ADD_PARTY:
                        ADD_PARTY = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;
                    case AchivementType.N_RECIPE:
                        N_RECIPE = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;
                    case AchivementType.S_RECIPE:
                        S_RECIPE = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;
                    case AchivementType.L_RECIPE:
                        L_RECIPE = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;

                    case AchivementType.DRAGON_USE:
                        DRAGON_USE = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;

                    case AchivementType.SLIME_ALL_KILLER:
                        SLIME_ALL_KILLER = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;


                    case AchivementType.ANT_ALL_KILLER:
                        ANT_ALL_KILLER = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;


                    case AchivementType.GOBLIN_ALL_KILLER:
                        GOBLIN_ALL_KILLER = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;

                    case AchivementType.MOLE_ALL_KILLER:
                        MOLE_ALL_KILLER = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;

                    case AchivementType.TROLL_ALL_KILLER:
                        TROLL_ALL_KILLER = JsonUtility.FromJson<AchivementPlayInfo_COUNT>(str);
                        break;

                    // From here on the types are stored as AchivementPlayInfo_DWARFLV, so their
                    // JSON carries playList and rewardCnt instead of playCnt.
                    case AchivementType.WORKER_LV:
                        WORKER_LV = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.WARRIOR_LV:
                        WARRIOR_LV = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.CHEF_LV:
                        CHEF_LV = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.THIEF_LV:
                        THIEF_LV = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.TIER_10:
                        TIER_10 = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.TIER_20:
                        TIER_20 = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.CRAFT:
                        CRAFT = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.GOLD_GET:
                        GOLD_GET = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.OPEN_CHEST:
                        OPEN_CHEST = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.LUCK_STAGE:
                        LUCK_STAGE = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.SLIME_KILL:
                        SLIME_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.ANT_KILL:
                        ANT_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.GOBLIN_KILL:
                        GOBLIN_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.MOLE_KILL:
                        MOLE_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;

                    case AchivementType.TROLL_KILL:
                        TROLL_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    case AchivementType.JORMUNGANDR_KILL:
                        JORMUNGANDR_KILL = JsonUtility.FromJson<AchivementPlayInfo_DWARFLV>(str);
                        break;
                    }
                }

            }

            // Reached only after the parse succeeded and every listed type has been processed.
            GMData.Player.Playdata.achivement.SetLoadData();
        }

        /// <summary>
        /// Walks the live achievement array, copies each entry's progress into its field and adds
        /// it to SaveData, then encrypts the whole object, writes it and returns the encrypted
        /// text.
        /// </summary>
        public override string Save()
        {
            ACHIVEMENT.AchiveClear[] tempItemArray = GMData.Player.Playdata.achivement.GetArray;
            for (int i = 0; i < tempItemArray.Length; i++)
            {
                // The switch chooses the field and the downcast. The as-cast yields null when the
                // live object is not of the expected class, and both setters then return early,
                // leaving that type out of the file.
                switch (tempItemArray[i].DB.type)
                {
                    case AchivementType.GOD_LV:
                        SetCountType(GOD_LV, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.ADD_PARTY:
                        SetCountType(ADD_PARTY, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.N_RECIPE:
                        SetCountType(N_RECIPE, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.S_RECIPE:
                        SetCountType(S_RECIPE, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.L_RECIPE:
                        SetCountType(L_RECIPE, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.DRAGON_USE:
                        SetCountType(DRAGON_USE, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    
                    case AchivementType.SLIME_ALL_KILLER:
                        SetCountType(SLIME_ALL_KILLER, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;

                    case AchivementType.ANT_ALL_KILLER:
                        SetCountType(ANT_ALL_KILLER, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.GOBLIN_ALL_KILLER:
                        SetCountType(GOBLIN_ALL_KILLER, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.MOLE_ALL_KILLER:
                        SetCountType(MOLE_ALL_KILLER, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;
                    case AchivementType.TROLL_ALL_KILLER:
                        SetCountType(TROLL_ALL_KILLER, tempItemArray[i] as ACHIVEMENT.CountType);
                        break;


                    case AchivementType.WORKER_LV:
                        SetDwarfLevel(WORKER_LV, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.WARRIOR_LV:
                        SetDwarfLevel(WARRIOR_LV, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.CHEF_LV:
                        SetDwarfLevel(CHEF_LV, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.THIEF_LV:
                        SetDwarfLevel(THIEF_LV, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.TIER_10:
                        SetDwarfLevel(TIER_10, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.TIER_20:
                        SetDwarfLevel(TIER_20, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.CRAFT:
                        SetDwarfLevel(CRAFT, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.GOLD_GET:
                        SetDwarfLevel(GOLD_GET, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.OPEN_CHEST:
                        SetDwarfLevel(OPEN_CHEST, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.LUCK_STAGE:
                        SetDwarfLevel(LUCK_STAGE, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;


                    case AchivementType.SLIME_KILL:
                        SetDwarfLevel(SLIME_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.ANT_KILL:
                        SetDwarfLevel(ANT_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.GOBLIN_KILL:
                        SetDwarfLevel(GOBLIN_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.MOLE_KILL:
                        SetDwarfLevel(MOLE_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;
                    case AchivementType.TROLL_KILL:
                        SetDwarfLevel(TROLL_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    case AchivementType.JORMUNGANDR_KILL:
                        SetDwarfLevel(JORMUNGANDR_KILL, tempItemArray[i] as ACHIVEMENT.DwarfClassLv);
                        break;

                    }
     
                }
            
            // Outer encryption over the JSON text of all entries added above; Load removes this
            // layer first.
            string str = MyUtil.MyEncrypt.Encrypt(SaveData.ToString());

            MyUtil.FileIOTextAssets.Write(fileName, str);
            return str;

        }

        /// <summary>
        /// Copies the live count and reward count into the persistent field, serialises it with
        /// JsonUtility, encrypts the result and adds it to SaveData under the type name. Example:
        /// COUNT 12 and RewardCount 2 become {"playCnt":12,"rewardCnt":2} before encryption.
        /// </summary>
        void SetCountType(AchivementPlayInfo_COUNT info, ACHIVEMENT.CountType data)
        {
            if (data == null)
                return;

            if (data == null)
                return;

            info.playCnt = data.COUNT;
            info.rewardCnt = data.RewardCount;

            string str = JsonUtility.ToJson(info);
            str = MyUtil.MyEncrypt.Encrypt(str);
            SaveData.Add(data.DB.type.ToString(), str);

        }

        /// <summary>
        /// Rebuilds playList from the live ClearData values and stores the reward count, then
        /// serialises, encrypts and adds the object under the type name, the same way SetCountType
        /// does.
        /// </summary>
        void SetDwarfLevel( AchivementPlayInfo_DWARFLV info , ACHIVEMENT.DwarfClassLv data)
        {
            if (data == null)
                return;

            if (data == null)
                return;


            ACHIVEMENT.ClearData[] clearDataArray = data.ClearDataAraay;

            // Cleared first because info is the long-lived field; appending without clearing would
            // repeat the steps on every save. Example: ClearData values 5, 10 and 0 give playList
            // [5,10,0] on every save.
            info.playList.Clear();
            for (int i = 0; i < clearDataArray.Length; i++)
            {
                info.playList.Add( clearDataArray[i].Value );
            }


           
            info.rewardCnt = data.RewardCount;

            string str = JsonUtility.ToJson(info);
            str = MyUtil.MyEncrypt.Encrypt(str);
            SaveData.Add(data.DB.type.ToString(), str);
        }

    }

    /// <summary>
    /// Marked Serializable for JsonUtility, which writes the public fields below as JSON.
    /// </summary>
    [Serializable]
    public class AchivementPlayInfo_COUNT
    {
        public int playCnt;
        public int rewardCnt;
    }

    [Serializable]
    public class AchivementPlayInfo_DWARFLV
    {
        public int rewardCnt;
        /// <summary>
        /// Initialised so that SetDwarfLevel can call Clear on a fresh instance; on load,
        /// JsonUtility fills it from the stored array.
        /// </summary>
        public List<int> playList = new List<int>();
    }
}
