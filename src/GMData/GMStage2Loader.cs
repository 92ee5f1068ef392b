/*
 * Indexes stage rows by their stage text, each row holding the new1 and new2 strings, and returns
 * them by stage.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMStage2Loader
{
    private Dictionary<string, GMstage2Data> dicData = new Dictionary<string, GMstage2Data>();

    public GMStage2Loader(List<Dictionary<string, object>> data)
    {
        foreach (Dictionary<string, object> dic in data)
        {
            // Rows without a stage column are skipped. A repeated stage value makes Dictionary.Add
            // throw ArgumentException.
            if (dic.ContainsKey("stage"))
            {
                GMstage2Data tempResult = new GMstage2Data();
                tempResult.new1 = dic["new1"].ToString();
                tempResult.new2 = dic["new2"].ToString();
                dicData.Add(dic["stage"].ToString(), tempResult);
            }
        }
    }

    public GMstage2Data FindItem(string stage)
    {
        GMstage2Data rs = null;
        // Returns null for an unknown stage.
        dicData.TryGetValue(stage, out rs);
        if (rs != null)
            return rs;

        return null;
    }
}

namespace GMData
{
    public class GMstage2Data
    {
        public string new1 = string.Empty;
        public string new2 = string.Empty;
    }

}
