/*
 * Keeps one ScuiptData per weekday, indexed by DayOfWeek, plus an HP list copied from the given
 * level array. LoadData reads each row's attribute, six type/value/count triples and its day, and
 * stores the record in that day's slot, so a later row for the same day overwrites an earlier one.
 * On weekdays GetData returns today's stored record. On Saturday and Sunday it builds a new record
 * that combines the attribute held in the user's saved sculpt data with today's triples.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMSculptLoader : ScriptableObject
{
    // 일주일 7개 sculp 정보
    public GMData.ScuiptData[]  scuipDataArray = new GMData.ScuiptData[7];
    public List<int>            HpList          = new List<int>();

    public void LoadData(TextAsset textAssets, int[] lvArray)
    {
        HpList.Clear();

        for(int i = 0; i < lvArray.Length; i++)
        {
            HpList.Add(lvArray[i]);
        }

        List<Dictionary<string, object>> data = ZKCSV.Read(textAssets);

        foreach(Dictionary<string, object> d in data)
        {
            GMData.ScuiptData item = new GMData.ScuiptData();

            item.attribute = GMDragonDungeonLoader.GetAttribute(d["Attribute"].ToString());
            
            // i runs from 1 to 6, so each record gets six entries in column order: type_i as the
            // id, value_i as itemCnt and count_i as scuiptCnt.
            for(int i = 1; i < 7; i++)
            {
                GMData.tagScuiptData _temp = null;
                string key = "type_" + i;
                string valueKey = "value_" + i;
                string countKey = "count_" + i;
                
                SetScuiptData(out _temp, MyUtil.MyObject.StringToint(d[key].ToString()), MyUtil.MyObject.StringToint(d[valueKey].ToString()), MyUtil.MyObject.StringToint(d[countKey].ToString()));
                item.scuiptdata.Add(_temp);
            }

            // Day text is upper-cased first, and text that doesn't match leaves the default
            // Monday.
            switch(d["Day"].ToString().ToUpper())
            {
                case "MON":
                    item.dayofWeek = System.DayOfWeek.Monday;
                    break;
                case "TUE":
                    item.dayofWeek = System.DayOfWeek.Tuesday;
                    break;
                case "WED":
                    item.dayofWeek = System.DayOfWeek.Wednesday;
                    break;
                case "THU":
                    item.dayofWeek = System.DayOfWeek.Thursday;
                    break;
                case "FRI":
                    item.dayofWeek = System.DayOfWeek.Friday;
                    break;
                case "SAT":
                    item.dayofWeek = System.DayOfWeek.Saturday;
                    break;
                case "SUN":
                    item.dayofWeek = System.DayOfWeek.Sunday;
                    break;
            }

            // DayOfWeek numbers Sunday 0 through Saturday 6, so the seven slots match the enum;
            // "WED" goes to index 3.
            scuipDataArray[(int)item.dayofWeek] = item;
        }
    }

    void SetScuiptData(out GMData.tagScuiptData item, int itemID, int itemCnt, int scuiptCnt)
    {
        item = new GMData.tagScuiptData();

        item.itemCnt = itemCnt;
        item.id = itemID;
        item.scuiptCnt = scuiptCnt;
    }

    public GMData.ScuiptData GetData
    {
        get
        {
            // DateTime.Now is read again in each check below, so the day comes from the device's
            // local clock.
            if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Saturday || System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday)
            {
                GMData.ScuiptData _temp = null;

                // Each slot is read, so all seven must be filled; the first slot whose attribute
                // equals the saved one is used.
                for(int i = 0; i < scuipDataArray.Length; ++i)
                {
                    if(scuipDataArray[i].attribute == GMSvData.UserSaveData.UIData.sculptData.attribute)
                    {
                        _temp = scuipDataArray[i];
                        break;
                    }
                }

                GMData.ScuiptData resultScuip = new GMData.ScuiptData();
                if(_temp != null)
                {
                    resultScuip.attribute = _temp.attribute;
                    // The list is assigned by reference, not copied, so changes made through the
                    // returned record also change today's stored entry.
                    resultScuip.scuiptdata = scuipDataArray[(int)System.DateTime.Now.DayOfWeek].scuiptdata;
                }

                // With no matching attribute, a fresh record with the default attribute, Monday
                // and an empty list is returned.
                return resultScuip;
            }

            return scuipDataArray[(int)System.DateTime.Now.DayOfWeek];
        }
    }
}

namespace GMData
{
    [System.Serializable]
    public class tagScuiptData
    {
        public int itemCnt;
        public int id;
        public int scuiptCnt;

        /// <summary>
        /// Makes a new instance with the same three values, so changes to the copy don't reach this
        /// one.
        /// </summary>
        public void Copy(out tagScuiptData target)
        {
            target = new tagScuiptData();

            target.itemCnt = itemCnt;
            target.id = id;
            target.scuiptCnt = scuiptCnt;
        }
    }

    [System.Serializable]
    public class ScuiptData
    {
        public Attribute attribute;
        public System.DayOfWeek dayofWeek = System.DayOfWeek.Monday;
        public List<tagScuiptData> scuiptdata = new List<tagScuiptData>();
    }
}
