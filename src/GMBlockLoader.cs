using UnityEngine;
using System.Collections.Generic;
using GMData;

/// <summary>
/// Block table: one row per stage, grouped by map in row order. Each row takes its monsters and
/// boss from the stage table, its next stages from the stage2 table, and its grade, chest and
/// material rolls from the mass-rate column (rate) and material group (grp) it names.
/// </summary>
public class GMBlockLoader : ScriptableObject
{
	public List<BlockDataStage> mapData = new List<BlockDataStage>();

	public void LoadData(TextAsset textAsset, GMStageLoader stageLoader, GMStage2Loader stage2Loader, GMMassRateLoader massRate, GMMeterial_grpLoader meterialGrp)
	{
		List<Dictionary<string, object>> csvData = ZKCSV.Read(textAsset);
		foreach (Dictionary<string, object> d in csvData)
		{
			string stage = d["Stage"].ToString();
			if (string.IsNullOrEmpty(stage))
				continue;

			BlockData data = new BlockData();
			data.Stage = stage;
			data.HP = float.Parse(d["HP"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			data.Exp = int.Parse(d["Exp"].ToString());
			data.minCoin = int.Parse(d["minCoin"].ToString());
			data.maxCoin = int.Parse(d["maxCoin"].ToString());

			string[] attr = d["attribute"].ToString().Split('#');
			data.attribute = new Attribute[attr.Length];
			for (int i = 0; i < attr.Length; i++)
				data.attribute[i] = ToAttribute(attr[i]);

			data.stageData = stageLoader.GetData(stage);
			GMstage2Data open = stage2Loader.FindItem(stage);
			if (open != null)
			{
				data.stageData.openStage1 = open.new1;
				data.stageData.openStage2 = open.new2;
			}

			string rate = d["rate"].ToString();
			data.mineral = massRate.GetMineral(rate);
			data.gem = massRate.GetGemStone(rate);
			data.chest = massRate.GetChest(rate);
			// free is the percent chance that a chest is free, shared out over the grades by their rates.
			int free = int.Parse(d["free"].ToString());
			data.chestRate = new ChestReatData[data.chest.Length];
			for (int i = 0; i < data.chest.Length; i++)
			{
				data.chestRate[i] = new ChestReatData();
				data.chestRate[i].Rate = (int)data.chest[i].Rate;
				data.chestRate[i].Free = free * data.chestRate[i].Rate / 100;
			}
			data.meterial = meterialGrp.GetMeterialGroup(int.Parse(d["grp"].ToString()) - 1);

			int map = int.Parse(d["map"].ToString());
			BlockDataStage mapStage = mapData.Find(x => x.StageName == map);
			if (mapStage == null)
			{
				mapStage = new BlockDataStage();
				mapStage.StageName = map;
				mapData.Add(mapStage);
			}
			mapStage.BlockDataList.Add(data);
		}
	}

	static Attribute ToAttribute(string code)
	{
		switch (code.ToUpper())
		{
		case "FR": return Attribute.FIRE;
		case "WA": return Attribute.WATER;
		case "WD": return Attribute.WIND;
		case "TR": return Attribute.TREE;
		}
		return Attribute.NONE;
	}

	/// <summary>
	/// map is the 1-based map number; null when the map or the stage is not in the table.
	/// </summary>
	public BlockData FindBlockData(int map, string stage)
	{
		BlockDataStage mapStage = mapData.Find(x => x.StageName == map);
		return mapStage != null ? mapStage.BlockDataList.Find(x => x.Stage == stage) : null;
	}

	/// <summary>
	/// index is zero-based (map number - 1); null past the last map.
	/// </summary>
	public BlockDataStage GetStageData(int index)
	{
		return (index >= 0 && index < mapData.Count) ? mapData[index] : null;
	}
}

public class BlockMeterial
{
	public int ID;
	public float percnet;
}

namespace GMData
{
	[System.Serializable]
	public class BlockDataStage
	{
		public int StageName;
		public List<BlockData> BlockDataList = new List<BlockData>();
	}

	[System.Serializable]
	public class ChestReatData
	{
		public int Rate;
		public int Free;
	}

	[System.Serializable]
	public class BlockData
	{
		public string Stage = string.Empty;
		public float HP;
		public int Exp;
		public int minCoin;
		public int maxCoin;
		public Attribute[] attribute;
		public GMStageData stageData;
		public ChestReatData[] chestRate;
		public MassRateItemData[] mineral;
		public MassRateItemData[] gem;
		public MassRateItemData[] chest;
		public BlockMeterial[] meterial;

		public int GetRandomMineralGrade { get { return RandomID(mineral); } }
		public int GetRandomGemGrade { get { return RandomID(gem); } }
		public int GetRandomChestGrade { get { return RandomID(chest); } }

		/// <summary>
		/// Picks a row by weight and returns its ID (the grade); 0 when every weight is 0.
		/// </summary>
		static int RandomID(MassRateItemData[] list)
		{
			float sum = 0f;
			for (int i = 0; i < list.Length; i++)
				sum += list[i].Rate;
			float roll = Random.Range(0f, sum);
			for (int i = 0; i < list.Length; i++)
			{
				roll -= list[i].Rate;
				if (roll < 0f)
					return list[i].ID;
			}
			return 0;
		}

		public int GetMeterial { get { return GetMeterialPlusPercent(0f); } }

		/// <summary>
		/// Rolls 0-100 against the group's drop chances, the roll lowered by plus; returns the
		/// material ID hit, or 0 for no drop.
		/// </summary>
		public int GetMeterialPlusPercent(float plus)
		{
			float roll = Random.Range(0f, 100f) - plus;
			for (int i = 0; i < meterial.Length; i++)
			{
				roll -= meterial[i].percnet;
				if (roll < 0f)
					return meterial[i].ID;
			}
			return 0;
		}
	}
}
