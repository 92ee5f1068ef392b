/*
 * Holds one dungeon setup per weekday, loaded from a CSV by LoadData. Each setup is an attribute
 * plus easy, normal and hard entries, and each entry has an ID, a monster ID and a count. Weekday
 * getters return the stored objects themselves. The weekend getters build a mixed result:
 * identifiers from the weekday named in the player's save data, counts from the weekend row.
 * GetDayData maps a DayOfWeek to those getters on the loader held by GMDBData.instance, and until
 * LoadData runs every day holds a freshly constructed DailyData.
 */
using System.Collections.Generic;
using UnityEngine;
using MyUtil;
using GMData;
using System;
using InGame;
public class GMDragonDungeonLoader : ScriptableObject
{
    [SerializeField]
    DailyData Monday = new DailyData();

    [SerializeField]
    DailyData Tuesday = new DailyData();

    [SerializeField]
    DailyData Wednesday = new DailyData();

    [SerializeField]
    DailyData Thursday = new DailyData();

    [SerializeField]
    DailyData Friday = new DailyData();

    [SerializeField]
    DailyData Saturday = new DailyData();

    [SerializeField]
    DailyData Sunday = new DailyData();

    /// <summary>
    /// Weekday getters hand back the serialized field itself, so a caller that edits the result
    /// edits the loaded data.
    /// </summary>
    public DailyData GetMonday
    { get { return this.Monday; } }
    public DailyData GetTuesday
    { get { return this.Tuesday; } }
    public DailyData GetWednesday
    { get { return this.Wednesday; } }
    public DailyData GetThursday
    { get { return this.Thursday; } }
    public DailyData GetFriday
    { get { return this.Friday; } }
    /// <summary>
    /// Weekend days take the attribute, monsters and reward IDs of the weekday stored in the
    /// player's save data, and only the counts from their own row.
    /// </summary>
    public DailyData GetSaturday
    {
        get
        {
            // For example, with Wednesday in the save data and an easy count of 3 in Saturday's
            // row, the result carries Wednesday's attribute, IDs and monster IDs with an easy
            // count of 3.
            DailyData RetData = GetRandomData;
            retData.attribute = RetData.attribute;
            retData.easy.ID = RetData.easy.ID;
            retData.normal.ID = RetData.normal.ID;
            retData.hard.ID = RetData.hard.ID;
            retData.easy.monsterID = RetData.easy.monsterID;
            retData.normal.monsterID = RetData.normal.monsterID;
            retData.hard.monsterID = RetData.hard.monsterID;
            retData.easy.Cnt = Saturday.easy.Cnt;
            retData.normal.Cnt = Saturday.normal.Cnt;
            retData.hard.Cnt = Saturday.hard.Cnt;
            return retData;
        }
    }

    /// <summary>
    /// GetSaturday and GetSunday both write into this single buffer and return it, so a result kept
    /// from one weekend getter changes when either getter is read again.
    /// </summary>
    DailyData retData = new DailyData();

    public DailyData GetSunday
    {
        get
        {
            DailyData RetData = GetRandomData;
            retData.attribute = RetData.attribute;
            retData.easy.ID = RetData.easy.ID;
            retData.normal.ID = RetData.normal.ID;
            retData.hard.ID = RetData.hard.ID;
            retData.easy.monsterID = RetData.easy.monsterID;
            retData.normal.monsterID = RetData.normal.monsterID;
            retData.hard.monsterID = RetData.hard.monsterID;
            retData.easy.Cnt = Sunday.easy.Cnt;
            retData.normal.Cnt = Sunday.normal.Cnt;
            retData.hard.Cnt = Sunday.hard.Cnt;
            return retData;
        }
    }

    /// <summary>
    /// Picks the weekday whose identifiers the weekend days borrow, using the day stored in the
    /// save data; a stored Saturday or Sunday matches no case and falls back to Monday.
    /// </summary>
    private DailyData GetRandomData
    { get {
            DayOfWeek week = GMSvData.UserSaveData.UIData.dailyData.dayoffweek;
            switch (week) {
                case DayOfWeek.Monday:
                    return GetMonday;
                case DayOfWeek.Tuesday:
                    return GetTuesday;
                case DayOfWeek.Wednesday:
                    return GetWednesday;
                case DayOfWeek.Thursday:
                    return GetThursday;
                case DayOfWeek.Friday:
                    return GetFriday;
            }
            return GetMonday;
}
    }

    /// <summary>
    /// Reads through GMDBData.instance._dailyLoader rather than this object's own fields, so the
    /// result depends on what that loader holds. A value outside the seven days returns null.
    /// </summary>
    public DailyData GetDayData(DayOfWeek day)
    {
        switch (day) {
            case DayOfWeek.Monday:
                return GMDBData.instance._dailyLoader.GetMonday;
            case DayOfWeek.Tuesday:
                return GMDBData.instance._dailyLoader.GetTuesday;
            case DayOfWeek.Wednesday:
                return GMDBData.instance._dailyLoader.GetWednesday;
            case DayOfWeek.Thursday:
                return GMDBData.instance._dailyLoader.GetThursday;
            case DayOfWeek.Friday:
                return GMDBData.instance._dailyLoader.GetFriday;
            case DayOfWeek.Saturday:
                return GMDBData.instance._dailyLoader.GetSaturday;
            case DayOfWeek.Sunday:
                return GMDBData.instance._dailyLoader.GetSunday;
        }
        return null;
    }

    public void LoadData(TextAsset textAssets)
    {
        List<Dictionary<string, object>> list = ZKCSV.Read(textAssets);
        foreach (Dictionary<string, object> d in list)
        {
            // The day code is upper-cased, so "mon" and "Mon" both select Monday; rows whose code
            // is empty or matches none of the seven codes are skipped.
            string day = d["Day"].ToString().ToUpper();
            if (!string.IsNullOrEmpty(day))
            {
                switch (day)
                {
                    case "MON":
                        {
                            // Set writes into the existing DailyData, so a second row for the same
                            // day overwrites the first one field by field.
                            Set(ref Monday, d);
                        }
                        break;
                    case "TUE":
                        {
                            Set(ref Tuesday, d);
                        }
                        break;
                    case "WED":
                        {
                            Set(ref Wednesday, d);
                        }
                        break;
                    case "THU":
                        {
                            Set(ref Thursday, d);
                        }
                        break;
                    case "FRI":
                        {
                            Set(ref Friday, d);
                        }
                        break;
                    case "SAT":
                        {
                            Set(ref Saturday, d);
                        }
                        break;
                    case "SUN":
                        {
                            Set(ref Sunday, d);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Every column name here must be present in the row, otherwise the dictionary indexer throws
    /// KeyNotFoundException before any later field is written.
    /// </summary>
    private void Set(ref DailyData item, Dictionary<string, object> dic)
    {
        item.easy.ID = MyObject.StringToint(dic["easy"].ToString());
        item.easy.Cnt = MyObject.StringToint(dic["easyValue"].ToString());
        item.easy.monsterID = MyObject.StringToint(dic["easy_Mon"].ToString());
        item.normal.ID = MyObject.StringToint(dic["normal"].ToString());
        item.normal.Cnt = MyObject.StringToint(dic["normalValue"].ToString());
        item.normal.monsterID = MyObject.StringToint(dic["normal_Mon"].ToString());
        item.hard.ID = MyObject.StringToint(dic["hard"].ToString());
        item.hard.Cnt = MyObject.StringToint(dic["hardValue"].ToString());
        item.hard.monsterID = MyObject.StringToint(dic["hard_Mon"].ToString());
        item.attribute = GetAttribute(dic["Attribute"].ToString());
    }

    /// <summary>
    /// Matches exact, case-sensitive two-letter codes; any other text, including lower-case "fr" or
    /// "NO", yields NONE.
    /// </summary>
    public static GMData.Attribute GetAttribute(string attributeStr)
    {
        if (attributeStr.Equals("FR"))
        {
            return GMData.Attribute.FIRE;
        }
        else if (attributeStr.Equals("WD"))
        {
            return GMData.Attribute.WIND;
        }
        else if (attributeStr.Equals("TR"))
        {
            return GMData.Attribute.TREE;
        }
        else if (attributeStr.Equals("WA"))
        {
            return GMData.Attribute.WATER;
        }
        return GMData.Attribute.NONE;
    }

}

namespace GMData
{
    /// <summary>
    /// Serializable so Unity stores it inside the loader asset. The three difficulty entries are
    /// allocated by their initializers, which Set relies on when it writes into them directly.
    /// </summary>
    [System.Serializable]
    public class DailyData
    {
        public Attribute attribute;
        public tagDailyData easy = new tagDailyData();
        public tagDailyData normal = new tagDailyData();
        public tagDailyData hard = new tagDailyData();
    }
}
