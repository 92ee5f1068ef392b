/*
 * Builds the dwarf skill table from a CSV and serves lookups by string ID. It follows the same
 * order as the card loader: LoadData appends to dataList, Init rebuilds the dictionary from it,
 * and FindItem returns null until Init has run. Each skill carries up to two level-scaled values,
 * computed by SkillValueData.
 */
using System.Collections.Generic;
using UnityEngine;
using MyUtil;
using GMData;
using System;
public class GMDwarfSkillLoader : ScriptableObject
{
    public List<DwarfSkillData> dataList = new List<DwarfSkillData>();

    private Dictionary<string, DwarfSkillData> dataDic = new Dictionary<string, DwarfSkillData>();

    public void Init()
    {
        dataDic.Clear();
        for (int i = 0; i < dataList.Count; i++)
        {
            // A repeated ID makes Dictionary.Add throw ArgumentException.
            dataDic.Add(dataList[i].ID, dataList[i]);
        }
    }

    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> list = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> d in list)
        {
            DwarfSkillData data = new DwarfSkillData();
            data.ID = d ["ID"].ToString ();
		data.skill_name = d ["skill_name"].ToString ();
            data.textID = d["textID"].ToString();

            data.baEffect = d["baEffect"].ToString();
		data.baUIEffect = d ["baUIEffect"].ToString ();
            data.sound = d["sound"].ToString();
            data.coolTime = float.Parse(d["coolTime(Turn)"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            string value = d["value1"].ToString ();
            // An empty value1 cell skips the whole pair; when value1 is present, incValue1 must
            // parse too, or float.Parse throws.
            if(!string.IsNullOrEmpty(value))
            {
			SkillValueData skillValue = new SkillValueData ();
			// Percent signs are stripped before parsing, so "15%" becomes 15, not 0.15.
			value = value.Replace("%",string.Empty);
			skillValue.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

			value = d["incValue1"].ToString ();
			value = value.Replace("%",string.Empty);
			skillValue.incValue = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			data.valueData.Add(skillValue);
            }

		value = d["value2"].ToString ();
		// Checked independently of value1, so if value1 is empty and value2 is not, value2 ends up
		// at index 0 of valueData.
		if(!string.IsNullOrEmpty(value))
		{
			SkillValueData skillValue = new SkillValueData ();
			value = value.Replace("%",string.Empty);
			skillValue.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

			value = d["incValue2"].ToString ();
			value = value.Replace("%",string.Empty);
			skillValue.incValue = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			data.valueData.Add(skillValue);
		}
            data.minLevel = int.Parse(d["minLevel"].ToString());
            data.maxLevel = int.Parse(d["maxLevel"].ToString());

		dataList.Add(data);
        }
    }

    public DwarfSkillData FindItem(string ID)
    {
        DwarfSkillData skill = null;
        if (dataDic.TryGetValue(ID,out skill))
        {
            return skill;
        }
        return null;
    }

}

namespace GMData
{
	[System.Serializable]
    public class DwarfSkillData
	{
        /// <summary>
        /// The text field is not set by LoadData and stays empty here.
        /// </summary>
        public string ID = string.Empty;
		public string skill_name = string.Empty;
        public string textID = string.Empty;
        public string text = string.Empty;
        public string baEffect = string.Empty;
		public string baUIEffect = string.Empty;
        public string sound = string.Empty;
        public float coolTime = 0f;
        public int minLevel = 0;
        public int maxLevel = 0;
        public List<SkillValueData> valueData = new List<SkillValueData>();
	}

	[System.Serializable]
	public class SkillValueData
	{
		public float value = 0f;
		public float incValue = 0f;

		/// <summary>
		/// Returns value + incValue × LV for levels above 0; for example, value 10, incValue 2 and
		/// LV 3 give 16. Level 0 or below gives 0 rather than the base value.
		/// </summary>
		public float CalculationValue(int LV)
		{
			if(LV > 0)
			{
				return value + (incValue * LV);
			}
			return 0f;
		}
	}
}
