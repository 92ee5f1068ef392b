using UnityEngine;
using System.Collections.Generic;
using Popup;

/// <summary>
/// Player level-up rewards: each row gives one item (LEVEL, ID, Cnt); rows of the same level
/// form that level's reward list.
/// </summary>
public class GMLevelUpDataLoader : ScriptableObject
{
	public List<AchiveLevelData> levelupItemList = new List<AchiveLevelData>();

	public void LoadData(TextAsset textAsset)
	{
		List<Dictionary<string, object>> csvData = ZKCSV.Read(textAsset);
		foreach (Dictionary<string, object> d in csvData)
		{
			int level = int.Parse(d["LEVEL"].ToString());
			AchiveLevelData data = levelupItemList.Find(x => x.LEVEL == level);
			if (data == null)
			{
				data = new AchiveLevelData();
				data.LEVEL = level;
				levelupItemList.Add(data);
			}

			TakeItemData item = new TakeItemData();
			item.ID = int.Parse(d["ID"].ToString());
			item.Cnt = int.Parse(d["Cnt"].ToString());
			data.data.Add(item);
		}
	}
}

[System.Serializable]
public class AchiveLevelData
{
	public int LEVEL;
	public List<TakeItemData> data = new List<TakeItemData>();
}
