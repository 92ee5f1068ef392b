/*
 * Loads experience thresholds in row order, removing commas first, so "1,200" becomes 1200. The
 * class then converts an experience total to a level and a level to its threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using CSVLoader;

public class GMPlayerExpLoader : ScriptableObject
{				
	public List<long> expList = new List<long>();
	
	public void LoadData(TextAsset textAsset)
	{		
        List<Dictionary<string, object>> csvData = ZKCSV.Read (textAsset);
        foreach (Dictionary<string, object> listData in csvData)
        {						
			long incExp				= long.Parse(listData ["incExp"].ToString().Replace(",", string.Empty));
					
			expList.Add(incExp);
        }     
	}
	
	/// <summary>
	/// Scans from index lv for the first threshold above exp and returns the index before it. With
	/// [0, 100, 300], lv 0 and exp 150, it stops at 2 and returns 1. If no threshold is above exp,
	/// it returns Count.
	/// </summary>
	public int GetLevel(int lv, long exp)
	{
		for (int i = lv; i < expList.Count; i++)
		{
			if (expList[i] > exp)
			{
				return i - 1;
			}
		}
		return expList.Count;
	}
	
	public long GetNextExp(int lv)
	{
		// Level n reads entry n-1 and is capped at the last entry; lv must be at least 1, or the
		// index is -1 and throws.
		int i = Mathf.Min(lv - 1, expList.Count - 1);
		return expList [i];
	}
}
