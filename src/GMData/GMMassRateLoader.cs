/*
 * Reads drop-rate tables from a CSV in which each row is one mineral, gem or chest ID with a
 * percentage in each of nine rate columns. The constructor appends that ID to the matching
 * category list in all nine MassRateData tables. The getters return a new array of one category
 * for a given rate name.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMMassRateLoader
{
	public MassRateData rate1 = new MassRateData();
	public MassRateData rate2 = new MassRateData();
	public MassRateData rate3 = new MassRateData();
	public MassRateData rate4 = new MassRateData();
	public MassRateData rate5 = new MassRateData();
	public MassRateData rate6 = new MassRateData();
	public MassRateData rate7 = new MassRateData();
	public MassRateData rate8 = new MassRateData();
	public MassRateData rate9 = new MassRateData();
	
	public GMMassRateLoader(TextAsset textAsset)
	{
		List<Dictionary<string,object>> tempList = ZKCSV.Read(textAsset);
		foreach(Dictionary<string,object> item in tempList)
		{
			// 기본 아이템 정보 저장
			string type = item["type"].ToString();
			// Every row needs a numeric ID, even one whose type is unrecognised and gets nothing
			// stored.
			int id = int.Parse(item["ID"].ToString());
			
			NewData(rate1, id, MakeData(item["rate1"].ToString()), type);
			NewData(rate2, id, MakeData(item["rate2"].ToString()), type);
			NewData(rate3, id, MakeData(item["rate3"].ToString()), type);
			NewData(rate4, id, MakeData(item["rate4"].ToString()), type);
			NewData(rate5, id, MakeData(item["rate5"].ToString()), type);
			NewData(rate6, id, MakeData(item["rate6"].ToString()), type);
			NewData(rate7, id, MakeData(item["rate7"].ToString()), type);
			NewData(rate8, id, MakeData(item["rate8"].ToString()), type);
			NewData(rate9, id, MakeData(item["rate9"].ToString()), type);
		}
	}
	
	private void NewData(MassRateData data, int id, float val, string type)
	{
		// 새제너레이터
		MassRateItemData newData = new MassRateItemData();
		newData.ID = id;
		newData.Rate = val;
		
		// The type is matched case-insensitively. Any other type drops the entry for all nine
		// tables alike, so the tables stay in step with each other.
		if(type.ToUpper().Equals("MI"))
		{
			data.MINERAL.Add(newData);
		}
		else if(type.ToUpper().Equals("GS"))
		{
			data.GEM.Add(newData);
		}
		else if(type.ToUpper().Equals("TC"))
		{
			data.CHEST.Add(newData);
		}
	}
	
	private float MakeData(string str)
	{
		if(!string.IsNullOrEmpty(str))
		{
			// Example: "12.5%" splits to "12.5" and parses to 12.5 with a dot as the decimal
			// separator whatever the device culture. The percent sign is dropped, not divided out,
			// and a blank cell gives 0.
			return float.Parse(str.Split('%')[0], System.Globalization.CultureInfo.InvariantCulture);
		}
		return 0.0f;
	}
	
	public MassRateItemData[] GetMineral(string rate)
	{
		// The rate name is upper-cased first, so "rate3" selects rate3. Any name outside RATE1 to
		// RATE9 falls back to rate1.
		switch(rate.ToUpper())
		{
		case "RATE1": return rate1.MINERAL.ToArray();
		case "RATE2": return rate2.MINERAL.ToArray();
		case "RATE3": return rate3.MINERAL.ToArray();
		case "RATE4": return rate4.MINERAL.ToArray();
		case "RATE5": return rate5.MINERAL.ToArray();
		case "RATE6": return rate6.MINERAL.ToArray();
		case "RATE7": return rate7.MINERAL.ToArray();
		case "RATE8": return rate8.MINERAL.ToArray();
		case "RATE9": return rate9.MINERAL.ToArray();
		}
		return rate1.MINERAL.ToArray();
	}
	
	/// <summary>
	/// Same lookup and rate1 fallback as GetMineral, over the chest lists.
	/// </summary>
	public MassRateItemData[] GetChest(string rate)
	{
		switch(rate.ToUpper())
		{
		case "RATE1": return rate1.CHEST.ToArray();
		case "RATE2": return rate2.CHEST.ToArray();
		case "RATE3": return rate3.CHEST.ToArray();
		case "RATE4": return rate4.CHEST.ToArray();
		case "RATE5": return rate5.CHEST.ToArray();
		case "RATE6": return rate6.CHEST.ToArray();
		case "RATE7": return rate7.CHEST.ToArray();
		case "RATE8": return rate8.CHEST.ToArray();
		case "RATE9": return rate9.CHEST.ToArray();
		}
		return rate1.CHEST.ToArray();
	}
	
	/// <summary>
	/// Same lookup and rate1 fallback as GetMineral, over the gem lists.
	/// </summary>
	public MassRateItemData[] GetGemStone(string rate)
	{
		switch(rate.ToUpper())
		{
		case "RATE1": return rate1.GEM.ToArray();
		case "RATE2": return rate2.GEM.ToArray();
		case "RATE3": return rate3.GEM.ToArray();
		case "RATE4": return rate4.GEM.ToArray();
		case "RATE5": return rate5.GEM.ToArray();
		case "RATE6": return rate6.GEM.ToArray();
		case "RATE7": return rate7.GEM.ToArray();
		case "RATE8": return rate8.GEM.ToArray();
		case "RATE9": return rate9.GEM.ToArray();
		}
		return rate1.GEM.ToArray();
	}
}

namespace GMData
{
	[System.Serializable]
	public class MassRateData
	{
		public List<MassRateItemData> MINERAL = new List<MassRateItemData>();
		public List<MassRateItemData> GEM = new List<MassRateItemData>();
		public List<MassRateItemData> CHEST = new List<MassRateItemData>();
	}

	[System.Serializable]
	public class MassRateItemData
	{
		/// <summary>
		/// Holds the percentage number as written, e.g. 12.5 for 12.5%.
		/// </summary>
		public float Rate;
		public int ID;
	}
}
