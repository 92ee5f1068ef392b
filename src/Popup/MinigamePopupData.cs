/*
 * Holds the grade and item table for the current minigame; SetItem must run before GetItemList
 * reads the table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Popup
{
    public class MinigamePopupData
    {
        int grade;
        List<GMData.MaterialMassItemData> Data;
        List<MinigameReturnData> retData = new List<MinigameReturnData>();

        public int GRADE
        {
            get
            {
                return grade;
            }
        }

        public void SetItem(int Grade, List<GMData.MaterialMassItemData> massData)
        {
            grade = Grade;
            Data = massData;
        }

        /// <summary>
        /// Clears and refills the same list on every call, so an earlier result changes too. Each
        /// entry with a positive item passes when Random.Range(0, 100) falls below its Rate, so a
        /// Rate of 25 passes 25 of 100 values.
        /// </summary>
        public List<MinigameReturnData> GetItemList()
        {
            retData.Clear();
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].item > 0 && Random.Range(0, 100) < Data[i].Rate)
                {
                    MinigameReturnData returnData = new MinigameReturnData();
                    returnData.itemID = Data[i].item;
                    returnData.min = Data[i].quanMin;
                    returnData.max = Data[i].quanMax;
                    retData.Add(returnData);
                }
            }
            return retData;
        }
    }
}
