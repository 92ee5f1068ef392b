/*
 * Parses set-bonus definitions from a CSV asset into SetItem records. Each record holds up to
 * three tiers of need count, stat type, value and unit. Find returns one set's tiers as an array,
 * looked up by set number.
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

public class GMSetItemLoader : ScriptableObject
{
    public List<SetItem> setList = new List<SetItem>();

    public void LoadData(TextAsset text)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(text);

        foreach(Dictionary<string, object> d in data)
        {
            SetItem item = new SetItem();
            SetItemData _item = null;

            item.ID = int.Parse(d["SetNo"].ToString());

            _item = new SetItemData();
            // A tier is added only when SetItem returns true, which means its need cell is not
            // empty, so a set holds zero to three tiers in column order.
            if (SetItem(_item, d["need_1"].ToString(), d["option1"].ToString(), d["value1"].ToString(), d["unit1"].ToString()))
            {
                item.setItem.Add(_item);
            }

            _item = new SetItemData();
            if (SetItem(_item, d["need_2"].ToString(), d["option2"].ToString(), d["value2"].ToString(), d["unit2"].ToString()))
            {
                item.setItem.Add(_item);
            }

            _item = new SetItemData();
            if (SetItem(_item, d["need_3"].ToString(), d["option3"].ToString(), d["value3"].ToString(), d["unit3"].ToString()))
            {
                item.setItem.Add(_item);
            }            

            setList.Add(item);
        }
    }

    /// <summary>
    /// Returns false and leaves item untouched when Need is empty. Otherwise it parses Need as an
    /// int and value with the invariant culture, so "2" and "5.5" give Cnt 2 and Value 5.5. The
    /// option text goes through GMItemStateLoader.GetStateTypeToString.
    /// </summary>
    bool SetItem(SetItemData item, string Need, string option, string value, string unit)
    {
        if(string.IsNullOrEmpty(Need)){     return false;   }

        item.Cnt = int.Parse(Need);
        item.stateData = new ItemStateData();
        item.stateData.Type = GMItemStateLoader.GetStateTypeToString(option);
        item.stateData.Value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        item.unit = unit;

        return true;
    }

    /// <summary>
    /// Returns null for an unknown set number, or else a new array of that set's tiers; if set
    /// numbers repeat, the first one loaded wins.
    /// </summary>
    public SetItemData[] Find(int ID)
    {
        SetItem result = setList.Find(x => x.ID == ID);

        if(result == null){ return null;    }

        return result.setItem.ToArray();
    }
}

namespace GMData
{
    [System.Serializable]
    public class SetItem
    {
        public int ID;
        public List<SetItemData> setItem = new List<SetItemData>();
    }

    [System.Serializable]
    public class SetItemData
    {
        public int Cnt;
        public ItemStateData stateData;
        public string unit;
    }
}
