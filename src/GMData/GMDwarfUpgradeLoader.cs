/*
 * Reads upgrade coin costs from a CSV in which each row is a level and the columns tier1 to tier10
 * are tiers. Each row appends one level cost to every tier whose cell is not empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GMData;

public class GMDwarfUpgradeLoader: ScriptableObject
{
	public UpgradeCoin[] UpgradeCoin = new UpgradeCoin[10];

	// CSV파일을 읽어들임
	public void LoadData(TextAsset textAsset)
	{
		List<Dictionary<string,object>> tempList = ZKCSV.Read(textAsset);
		foreach(Dictionary<string,object> item in tempList)
		{
			SetCoin(0, item["tier1"].ToString());
			SetCoin(1, item["tier2"].ToString());
			SetCoin(2, item["tier3"].ToString());
			SetCoin(3, item["tier4"].ToString());
			SetCoin(4, item["tier5"].ToString());
			SetCoin(5, item["tier6"].ToString());
			SetCoin(6, item["tier7"].ToString());
			SetCoin(7, item["tier8"].ToString());
			SetCoin(8, item["tier9"].ToString());
			SetCoin(9, item["tier10"].ToString());
		}
	}

	private void SetCoin(int tier, string coin)
	{
		// Blank cells are skipped, so a tier can have fewer levels than there are rows, and
		// MaxLevel reports that count.
		if(!string.IsNullOrEmpty(coin))
		{
			if(UpgradeCoin[tier] == null)
			{
				UpgradeCoin[tier] = new UpgradeCoin();
			}
			UpgradeCoin[tier].coin.Add(int.Parse(coin));
		}
	}

	public int GetUpgradeCoin(int tier, int lv)
	{
		// lv is a zero-based position in row order: lv 0 is the first CSV row's cost for that
		// tier.
		return UpgradeCoin[tier].coin[lv];
	}

	public int MaxLevel(int tier)
	{
		return UpgradeCoin[tier].coin.Count;
	}
}

namespace GMData
{
	[System.Serializable]
	public class UpgradeCoin
	{
		public List<int> coin = new List<int>();
	}
}
