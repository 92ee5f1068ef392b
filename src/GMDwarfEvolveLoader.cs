/*
 * Loads evolution costs per dwarf job from a CSV. Each row adds a gem ID and count to its job's
 * list in file order, so a list index serves as the tier. GetData returns the entry for a tier,
 * and GetMaxTier returns the number of entries for a job.
 */
using System.Collections.Generic;
using UnityEngine;
using MyUtil;
using GMData;
public class GMDwarfEvolveLoader : ScriptableObject
{
    public List<DwarfEvolveData> Worker = new List<DwarfEvolveData>();
    public List<DwarfEvolveData> Warrior = new List<DwarfEvolveData>();
    public List<DwarfEvolveData> Chef = new List<DwarfEvolveData>();
    public List<DwarfEvolveData> Thief = new List<DwarfEvolveData>();

    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> list = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> d in list)
        {
            string job = d["Job"].ToString();
            // Both numbers are parsed before the job check, so a bad gemType or quan cell throws
            // even on a row whose job is then ignored.
            int id = int.Parse(d["gemType"].ToString());
            int cnt = int.Parse(d["quan"].ToString());
            switch (job)
            {
                case "矿工":
                    {
                        AddItem(JOB.WORKER,id , cnt);
                        break;
                    }
                case "战士":
                    {
                        AddItem(JOB.WARRIOR, id, cnt);
                        break;
                    }
                case "厨师":
                    {
                        AddItem(JOB.CHEF, id, cnt);
                        break;
                    }
                case "盗墓人":
                    {
                        AddItem(JOB.THIEF, id, cnt);
                        break;
                    }
            }
        }
    }


    private void AddItem(JOB job,int id,int cnt)
    {
        List<DwarfEvolveData> item = GetTarget(job);
        if (item != null)
        {
            DwarfEvolveData data = new DwarfEvolveData();
            data.GemID = id;
            data.Count = cnt;
            item.Add(data);
        }
    }



    /// <summary>
    /// Returns null only for a JOB value outside the four handled ones.
    /// </summary>
    private List<DwarfEvolveData> GetTarget(JOB job)
    {
         switch (job)
        {
            case JOB.WORKER:
                return Worker;
            case JOB.WARRIOR:
                return Warrior;
            case JOB.CHEF:
                return Chef;
            case JOB.THIEF:
                return Thief;
        }
        return null;
    }

    public DwarfEvolveData GetData(JOB job,int tier)
    {
        List<DwarfEvolveData> item = GetTarget(job);
        if (item != null)
        {
	        // Tiers past the end are clamped to the last entry; with 3 entries, tier 5 reads index
	        // 2. A negative tier, or an empty list where the index becomes -1, throws
	        // ArgumentOutOfRangeException.
	        return item[Mathf.Min(tier, item.Count - 1)];
        }
        // Unknown jobs get a new, default DwarfEvolveData rather than null.
        return new DwarfEvolveData();
    }


    public int GetMaxTier(JOB job)
    {
        List<DwarfEvolveData> item = GetTarget(job);
        if (item != null)
        {
            // Equals the entry count, so GetData accepts tiers 0 through this value minus 1
            // without clamping.
            return item.Count;
        }
        return 10;
    }
}
