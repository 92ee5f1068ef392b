/*
 * Parses a CSV into material groups, where each ID carries nine percentages taken from columns
 * grp1 to grp9. The constructor does all the loading, and GetMeterialGroup then picks one column
 * and returns every ID whose percentage in that column is above zero. The result is built in the
 * shared _returnData list, which is cleared on each call, and is returned as a separate array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CSVLoader;
using GMData;

public class GMMeterial_grpLoader 
{
	public List<MeterialGroup> _listData = new  List<MeterialGroup> ();
	public GMMeterial_grpLoader(TextAsset textAsset)
	{	
        _listData.Clear();
        List<Dictionary<string, object>> csvData = ZKCSV.Read (textAsset);        
        foreach (Dictionary<string, object> listData in csvData) 
        {
			MeterialGroup MeterialData = new MeterialGroup();
			string	strID = listData ["ID"].ToString();
			if (!string.IsNullOrEmpty (strID))
			{
				// Rows with an empty ID are skipped and never reach the list.
				MeterialData.ID = int.Parse(strID);
				MeterialData.percent[0] = MakeData(listData["grp1"].ToString()); 
				MeterialData.percent[1] = MakeData(listData["grp2"].ToString()); 
				MeterialData.percent[2] = MakeData(listData["grp3"].ToString()); 
				MeterialData.percent[3] = MakeData(listData["grp4"].ToString()); 
				MeterialData.percent[4] = MakeData(listData["grp5"].ToString()); 
				MeterialData.percent[5] = MakeData(listData["grp6"].ToString()); 
				MeterialData.percent[6] = MakeData(listData["grp7"].ToString()); 
				MeterialData.percent[7] = MakeData(listData["grp8"].ToString()); 
				MeterialData.percent[8] = MakeData(listData["grp9"].ToString()); 
				_listData.Add (MeterialData);						
			}
			else
			{
				continue;
			}
        }
	}

	private float MakeData ( string str)
	{
		if (!string.IsNullOrEmpty (str)) 
		{
			// Only the text before the first '%' is parsed, so "30%" gives 30 and "30" also gives
			// 30, while an empty cell gives 0.
			return float.Parse (str.Split('%')[0], System.Globalization.CultureInfo.InvariantCulture);
		}
		return 0.0f;
	}

	public List<BlockMeterial> _returnData = new List<BlockMeterial>();
	/// <summary>
	/// grp is a zero-based column index from 0 to 8, so grp1 is 0; a value outside that range
	/// throws IndexOutOfRangeException.
	/// </summary>
	public BlockMeterial[] GetMeterialGroup(int grp)
	{
		_returnData.Clear ();
		for (int i = 0; i < _listData.Count; i++)
		{
			// Entries whose percentage is zero or negative are left out.
			if(_listData[i].percent[grp] * 100 > 0.0f)
			{
				BlockMeterial m = new BlockMeterial();
				m.ID = _listData[i].ID;
				m.percnet = _listData[i].percent[grp];
				_returnData.Add(m);
			}
		}
		// The array is a copy, so clearing _returnData on the next call does not change arrays
		// already returned.
		return _returnData.ToArray();
	}

}   
namespace GMData
{
	public class MeterialGroup
	{
		public int ID; 
		public float[] percent;

		public MeterialGroup()
		{
			// Nine slots, one per grp column, filled in column order by the loader.
			percent = new float[9];
		}
	}

}
