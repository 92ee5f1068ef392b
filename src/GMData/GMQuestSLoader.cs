/*
 * Reads smithy quest rows from a CSV asset into SmithyQuestData records and adds them to
 * smithyDataList. Each row gives a '#'-separated list of target item IDs, a target count and three
 * reward ID/count pairs, with every number parsed as an int.
 */
using UnityEngine;
using System.Collections.Generic;
using GMLocal;

public class GMQuestSLoader : ScriptableObject
{
    public List<GMData.SmithyQuestData> smithyDataList = new List<GMData.SmithyQuestData>();

    public void LoadData(TextAsset textAssets)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(textAssets);

        foreach(var d in data)
        {
            GMData.SmithyQuestData item = new GMData.SmithyQuestData();

            item.top = d["mission"].ToString();
            item.bot = d["Target_text"].ToString();

            var strItemID = d["TargetID"].ToString();
            // The TargetID column may list several IDs; for example, "101#102" becomes itemID
            // [101, 102], and "101" becomes [101].
            string[] bufferID = strItemID.Split('#');
            for(int i = 0; i < bufferID.Length; i++)
            {
                item.itemID.Add(int.Parse(bufferID[i]));
            }

            item.count = int.Parse(d["TargetCnt"].ToString());

            // Reward columns are named rewardID1 to rewardID3 and rewardCnt1 to rewardCnt3, so
            // each record gets exactly three rewards in that order.
            for(int i = 0; i < 3; i++)
            {
                var tempItem = new Popup.TakeItemData();

                string rewardID = "rewardID" + (i + 1);
                string rewardCnt = "rewardCnt" + (i + 1);

                tempItem.ID = int.Parse(d[rewardID].ToString());
                tempItem.Cnt = int.Parse(d[rewardCnt].ToString());
                
                item.rewardData.Add(tempItem);
            }

            smithyDataList.Add(item);
        }
    }
}

namespace GMData
{
    [System.Serializable]
    public class SmithyQuestData
    {
        public int count;
        public string top = string.Empty;
        public string mid = string.Empty;
        public string bot = string.Empty;
        public List<int> itemID = new List<int>();
        public List<Popup.TakeItemData> rewardData = new List<Popup.TakeItemData>();
    }
}
