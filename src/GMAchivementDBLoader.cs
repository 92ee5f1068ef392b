/*
 * Turns a CSV asset into achivementList, with one GMAchivementData per achievement type holding
 * its steps. LoadData appends without clearing the list, so calling it twice duplicates every
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

/// <summary>
/// Achievement table: each row is one step (type, condition, target, quantity, mainText, subText);
/// rows of the same type form one group, in row order.
/// </summary>
public class GMAchivementDBLoader : ScriptableObject
{
	public List<GMAchivementData> achivementList = new List<GMAchivementData>();

	public void LoadData(TextAsset textAsset)
	{
		List<Dictionary<string, object>> csvData = ZKCSV.Read(textAsset);
		foreach (Dictionary<string, object> d in csvData)
		{
			string typeName = d["type"].ToString();
			// Rows whose type cell is empty are skipped before any other cell is parsed.
			if (string.IsNullOrEmpty(typeName))
				continue;

			// Enum.Parse is case-sensitive and throws on a name not in AchivementType, which stops
			// the load partway.
			GMAchivementLoader.AchivementType type = (GMAchivementLoader.AchivementType)System.Enum.Parse(typeof(GMAchivementLoader.AchivementType), typeName);
			// Groups are found by linear search, so rows of one type need not be next to each
			// other in the file.
			GMAchivementData group = achivementList.Find(x => x.type == type);
			if (group == null)
			{
				group = new GMAchivementData();
				group.type = type;
				achivementList.Add(group);
			}

			AchivementItem item = new AchivementItem();
			// int.Parse throws FormatException on an empty or non-numeric cell.
			item.condition = int.Parse(d["condition"].ToString());
			item.target = int.Parse(d["target"].ToString());
			item.quantity = int.Parse(d["quantity"].ToString());
			item.mainText = d["mainText"].ToString();
			item.subText = d["subText"].ToString();
			group.AchivementList.Add(item);
		}
	}
}

namespace GMData
{
	[System.Serializable]
	public class GMAchivementData
	{
		public GMAchivementLoader.AchivementType type;
		public List<AchivementItem> AchivementList = new List<AchivementItem>();
	}

	[System.Serializable]
	public class AchivementItem
	{
		public int condition;
		public int target;
		public int quantity;
		public string mainText = string.Empty;
		public string subText = string.Empty;
	}
}
