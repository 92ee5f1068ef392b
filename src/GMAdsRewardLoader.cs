using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rewarded-video gifts in the order they are handed out (itemID, count).
/// </summary>
public class GMAdsRewardLoader : ScriptableObject
{
	public List<AdsRewardData> listData = new List<AdsRewardData>();

	public void LoadData(TextAsset textAsset)
	{
		List<Dictionary<string, object>> csvData = ZKCSV.Read(textAsset);
		foreach (Dictionary<string, object> d in csvData)
		{
			AdsRewardData data = new AdsRewardData();
			data.itemID = int.Parse(d["itemID"].ToString());
			data.count = int.Parse(d["count"].ToString());
			listData.Add(data);
		}
	}
}

[System.Serializable]
public class AdsRewardData
{
	public int itemID;
	public int count;
}
