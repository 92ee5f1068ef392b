/*
 * Builds the dwarf skill card table from a CSV and serves lookups by card ID. LoadData appends
 * parsed cards to cardInfo, and Init then rebuilds the private dictionary from that list. FindItem
 * reads only the dictionary, so it returns null for every ID until Init has run after loading.
 */
using System.Collections.Generic;
using UnityEngine;
using MyUtil;
using System;
using GMData;

public class GMDwarfSkillCardLoader : ScriptableObject
{

    public List<GMDwarfSkillCardData> cardInfo = new List<GMDwarfSkillCardData>();

    /// <summary>
    /// Unity does not serialize a Dictionary, so this is empty after the asset loads until Init
    /// fills it.
    /// </summary>
    private Dictionary<int, GMDwarfSkillCardData> cardDic = new Dictionary<int, GMDwarfSkillCardData>();

    public void Init()
    {
        cardDic.Clear();
        for (int i = 0; i < cardInfo.Count; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated card ID, which also happens if
            // LoadData has appended the same rows twice.
            cardDic.Add(cardInfo[i].ID, cardInfo[i]);
        }
    }

    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> list = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> d in list)
        {
            GMDwarfSkillCardData item = new GMDwarfSkillCardData();
            item.ID = int.Parse(d["card"].ToString());
		item.CHAR_ID = int.Parse(d["char"].ToString());
            string job = d["job"].ToString();
            // Job text that matches none of the four cases leaves JOB at its default value.
            switch (job)
            {
                case "矿工":
                    item.JOB = GMData.JOB.WORKER;
                    break;
                case "战士":
                    item.JOB = GMData.JOB.WARRIOR;
                    break;
                case "厨师":
                    item.JOB = GMData.JOB.CHEF;
                    break;
                case "盗墓人":
                    item.JOB = GMData.JOB.THIEF;
                    break;
            }

            // Upper-casing accepts "tier3" as well as "TIER3"; any other text leaves Tier at 0.
            string tier = d["tier"].ToString().ToUpper();
            switch (tier)
            {
                case "TIER1":
                    item.Tier = 1;
                    break;
                case "TIER2":
                    item.Tier = 2;
                    break;
                case "TIER3":
                    item.Tier = 3;
                    break;
                case "TIER4":
                    item.Tier = 4;
                    break;
                case "TIER5":
                    item.Tier = 5;
                    break;
            }
            item.Skill[0] = d["skill1"].ToString();
            item.Skill[1] = d["skill2"].ToString();
            item.Skill[2] = d["skill3"].ToString();
            item.Skill[3] = d["skill4"].ToString();
            item.type = GMItemStateLoader.GetStateTypeToString(d["type"].ToString());
            // Invariant culture makes "1.5" parse the same under every device locale; the
            // int.Parse calls above throw FormatException on an empty or non-numeric card or char
            // cell.
            item.value = float.Parse(d["value"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            // For card ID 301 this gives "ITEM_NAME_301"; only cards built here replace the
            // initializer's text.
            item.cardName = "ITEM_NAME_" + item.ID;
            cardInfo.Add(item);
        }
    }


    public GMDwarfSkillCardData FindItem(int id)
    {
        GMDwarfSkillCardData skill = null;
        if (cardDic.TryGetValue(id, out skill))
        {
            return skill;
        }
        return null;
    }
}


namespace GMData
{
  [System.Serializable]
  public class GMDwarfSkillCardData
  {
      public int ID;
      public int Tier;        
      public int CHAR_ID;     
      public JOB JOB;
      public StateType type;
      public float value;
      public string cardName = "DB연결안됨";
      public string[] Skill = new string[4];
  }
}
