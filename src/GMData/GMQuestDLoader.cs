/*
 * Parses a CSV text asset of daily quests into DailyQuestData records and files them under five
 * group lists plus one all-clear record, which Find then looks up by group number and ID. LoadData
 * reads the rows through ZKCSV.Read and fills the common fields. It builds two rewards with
 * SetRewardData, maps the type text with DailyQuestData.SetType and then reads the target column
 * in the way that type needs. AddGroup then routes each record by its group text. Find's group
 * numbers 1 to 5 match the group texts G1 to G5, and 6 returns the record stored for G6.
 */
using UnityEngine;
using System.Collections.Generic;

using GMLocal;
using OrbCreationExtensions;
using OrbCreationExtensions.UI;
using GMData;
using GMSvData;
using MyUtil;
using Stores;


public class GMQuestDLoader : ScriptableObject
{
    /// <summary>
    /// Holds the single record whose group text is G6; each later G6 row overwrites the earlier
    /// one.
    /// </summary>
    public DailyQuestData allComp;
    public List<DailyQuestData> g1 = new List<DailyQuestData>();
    public List<DailyQuestData> g2 = new List<DailyQuestData>();
    public List<DailyQuestData> g3 = new List<DailyQuestData>();
    public List<DailyQuestData> g4 = new List<DailyQuestData>();
    public List<DailyQuestData> g5 = new List<DailyQuestData>();

    /// <summary>
    /// Group is numeric here: 1 to 5 search that list by exact, case-sensitive ID, and 6 returns
    /// allComp whatever ID is passed. Any other number, or an ID with no match, gives null. For
    /// example, Find(6, "x") returns allComp, and Find(7, "x") returns null.
    /// </summary>
    public DailyQuestData Find(int group, string ID)
    {
        switch(group)
        {
            case 1:
                return g1.Find(x => x.ID.Equals(ID));
            case 2:
                return g2.Find(x => x.ID.Equals(ID));
            case 3:
                return g3.Find(x => x.ID.Equals(ID));
            case 4:
                return g4.Find(x => x.ID.Equals(ID));
            case 5:
                return g5.Find(x => x.ID.Equals(ID));
            case 6:
                return allComp;
        }
        return null;
    }

    public void LoadData(TextAsset textasstes)
    {
        // Emptying the five lists first makes a reload replace them rather than append to them;
        // allComp changes only if the new data holds a G6 row.
        g1.Clear();
        g2.Clear();
        g3.Clear();
        g4.Clear();
        g5.Clear();

        List<Dictionary<string, object>> data = ZKCSV.Read(textasstes);

        foreach(Dictionary<string, object> d in data)
        {
            string group = d["group"].ToString();

            DailyQuestData item = new DailyQuestData();
            item.ID = d["ID"].ToString();

            string map = d["clear_map"].ToString();
            // The map text all is stored as an empty Map, while any other value is kept as
            // written, so "all" gives "" and "3" gives "3".
            item.Map = map.Equals("all") ? string.Empty : map;
            item.subTextID = d["callText"].ToString();
            item.mainTextID = d["mainText"].ToString();
            // The condition column must be an integer, because int.Parse throws on any other text.
            item.count = int.Parse(d["condition"].ToString());

            Popup.TakeItemData temp = null;
            // Each row always gets exactly two reward entries, in column order: first
            // rewardType1/quantity1, then rewardType2/quantity2.
            SetRewardData(out temp, d["rewardType1"].ToString(), d["quantity1"].ToString());
            item.rewardData.Add(temp);

            temp = null;
            SetRewardData(out temp, d["rewardType2"].ToString(), d["quantity2"].ToString());
            item.rewardData.Add(temp);

            // quantity3 may carry a percent sign, which is removed before parsing, so "15%" and
            // "15" both give 15.
            item.bonusExpPercent = int.Parse(d["quantity3"].ToString().Replace("%", string.Empty));

            // The type must be set before the switch below, because the type decides which form
            // the target column is read as; text SetType doesn't know leaves the default ADS.
            item.SetType(d["type"].ToString()); //enum maping

            switch(item.type)
            {
                case GMData.DailyQuestData.TYPE.MINERAL:
                case GMData.DailyQuestData.TYPE.GEM:
                case GMData.DailyQuestData.TYPE.SCULPT:
                case GMData.DailyQuestData.TYPE.ADS:
                case GMData.DailyQuestData.TYPE.CHEST:
                case GMData.DailyQuestData.TYPE.MAKE:
                case GMData.DailyQuestData.TYPE.QUEST_ALL_CLEAR:    // target 없음...
                    break;

                // The target text is upper-cased before comparing, so "miner_skill" also gives
                // WORKER; any other text leaves job unchanged.
                case GMData.DailyQuestData.TYPE.USE_SKILL:
                        if(d["target"].ToString().ToUpper().Equals("MINER_SKILL"))
                        {
                            item.job = GMData.JOB.WORKER;
                        }
                        else if(d["target"].ToString().ToUpper().Equals("WARRIOR_SKILL"))
                        {
                            item.job = GMData.JOB.WARRIOR;
                        }
                        else if(d["target"].ToString().ToUpper().Equals("ROBBER_SKILL"))
                        {
                            item.job = GMData.JOB.THIEF;
                        }
                    break;

                case GMData.DailyQuestData.TYPE.GET_ITEM:
                    // For GET_ITEM the target column must hold an integer.
                    item.ntarget = int.Parse(d["target"].ToString());
                    break;

                case GMData.DailyQuestData.TYPE.CLEAR:
                    // For CLEAR the target column is kept as raw text.
                    item.strTarget = d["target"].ToString();
                    break;
            }

            AddGroup(group, item);
        }
    }

    /// <summary>
    /// The out parameter is always given a new object; both strings must be integers, the count
    /// from cnt and the ID from typeStr.
    /// </summary>
    void SetRewardData(out Popup.TakeItemData itemData, string typeStr, string cnt)
    {
        itemData = new Popup.TakeItemData();
        itemData.Cnt = int.Parse(cnt);

        itemData.ID = int.Parse(typeStr);
    }

    /// <summary>
    /// The group text is compared case-insensitively, so "g2" goes to g2 and "g6" replaces allComp.
    /// </summary>
    void AddGroup(string group, DailyQuestData item)
    {
        if (!group.ToUpper().Equals("G6"))
        {
            List<DailyQuestData> resultList = null;
            switch (group.ToUpper())
            {
                case "G1": resultList = g1; break;
                case "G2": resultList = g2; break;
                case "G3": resultList = g3; break;
                case "G4": resultList = g4; break;
                case "G5": resultList = g5; break;
            }


            resultList.Add(item);
        }
        else
        {
            allComp = item;
        }
    }
}

namespace GMData
{
    [System.Serializable]
    public class DailyQuestData
    {
        public int count;
        public int bonusExpPercent;
        public int ntarget;
        public JOB job;
        public string ID = string.Empty;
        public string Map = string.Empty;
        public TYPE type = TYPE.ADS;
        public string mainTextID = string.Empty;
        public string subTextID = string.Empty;
        public List<Popup.TakeItemData> rewardData = new List<Popup.TakeItemData>();
        public string strTarget = string.Empty;

        public enum TYPE
        {
            MINERAL = 0,
            GEM = 1,
            SCULPT = 2,
            ADS = 3,
            CHEST = 4,
            USE_SKILL = 5,
            GET_ITEM = 6,
            CLEAR = 7,
            MAKE = 8,
            QUEST_ALL_CLEAR = 9,
        }

        /// <summary>
        /// Localizes mainTextID and uses the result as a format string, putting the localized
        /// subTextID in for {0}.
        /// </summary>
        public string GetText
        {
            get
            {
                string format = Localize.Text(mainTextID);
                return string.Format(format, Localize.Text(subTextID));
            }
        }

        /// <summary>
        /// The comparison ignores case. Text "QUEST_CLEAR" maps to QUEST_ALL_CLEAR, and unknown
        /// text leaves type as it was.
        /// </summary>
        public void SetType(string typeString)
        {
            switch(typeString.ToUpper())
            {
                case "MINERAL":     type = TYPE.MINERAL; break;
                case "GEM":         type = TYPE.GEM; break;
                case "SCULPT":      type = TYPE.SCULPT; break;
                case "ADS":         type = TYPE.ADS; break;
                case "CHEST":       type = TYPE.CHEST; break;
                case "USE_SKILL":   type = TYPE.USE_SKILL; break;
                case "GET_ITEM":    type = TYPE.GET_ITEM; break;
                case "CLEAR":       type = TYPE.CLEAR; break;
                case "QUEST_CLEAR": type = TYPE.QUEST_ALL_CLEAR; break;
                case "MAKE":        type = TYPE.MAKE; break;
            }
        }
    }
}
