/*
 * Loads CSV rows into a list of material entries, each holding one or more item rows. A row whose
 * seq is 1 or less starts a new entry with its ID and text, and a row whose seq is above 1 joins
 * the entry added just before it, so each group's first row must come before its follow-up rows.
 * Rows with an empty seq are skipped. FindItem searches the loaded list by ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CSVLoader;
using GMData;

public class GMMaterialMassLoader : ScriptableObject 
{
	public List<MaterialMassData> massData = new  List<MaterialMassData>();

	public void LoadData(TextAsset textAsset)
	{	
        // Clearing first makes a second load replace the earlier entries instead of adding to
        // them.
        massData.Clear();
        List<Dictionary<string, object>> csvData = ZKCSV.Read (textAsset);
        foreach(Dictionary<string, object> listData in csvData)
        {
             
			string tmpSeq = listData["seq"].ToString();
			if(string.IsNullOrEmpty(tmpSeq))
				continue;

			MaterialMassItemData itemData = new MaterialMassItemData();
			itemData.item = int.Parse(listData["item"].ToString());
			itemData.item_text = listData["item_text"].ToString();   
			// The percent sign is removed and the number is parsed with the invariant culture, so
			// "12.5%" becomes 12.5 whatever the device locale.
			itemData.Rate = float.Parse(listData["Rate"].ToString().Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			itemData.quanMin = int.Parse(listData["quanMin"].ToString());
			itemData.quanMax = int.Parse(listData["quanMax"].ToString());

			int seq = int.Parse (tmpSeq);
			if(seq > 1)
			{
				// An entry must already exist here, made by an earlier row with seq 1 or less; the
				// item is added to whichever entry was added last.
				massData[massData.Count-1].itemData.Add(itemData);
			}
			else
			{
				MaterialMassData Meterial = new MaterialMassData();
				Meterial.ID = int.Parse(listData["ID"].ToString());
				Meterial.text = listData["text"].ToString();

				Meterial.itemData.Add(itemData);
				massData.Add(Meterial);
			}
        }
      }

	public MaterialMassData FindItem(int ID)
	{		
		// Returns the first entry with a matching ID, or null when there is none.
		return this.massData.Find((MaterialMassData x) => x.ID == ID);
	}
}

namespace GMData
{
	[Serializable]
	public class MaterialMassData
	{
		public int	ID;
		public string  text = string.Empty;

		public List<MaterialMassItemData> itemData = new List<MaterialMassItemData>();
	}

	[Serializable]
	public class MaterialMassItemData
	{
		public int  item;
		public string  item_text = string.Empty;
		public float Rate = 0F;
		public int  quanMin = 0;
		public int  quanMax= 0;

	}

}                                                     
