/*
 * Loads dwarf base stats from a CSV into one master list plus four per-job lists. LoadData adds
 * every row that has an ID to DwarfStatsList and also appends the same object to the list for its
 * job, so the lists share instances rather than copies. FindDwarf searches the master list, and
 * the job getters expose the job lists directly. Each DwarfStats record loads its animator
 * controllers from Resources on first use, caches the asset, and hands out a new instance on each
 * read.
 */
using UnityEngine;
using System.Collections.Generic;
using MyUtil;
using GMData;

public class GMDwarfStatsLoader : ScriptableObject
{
    /// <summary>
    /// Every row with a non-empty ID lands here, including rows whose job text matched none of the
    /// four cases.
    /// </summary>
    public List<DwarfStats> DwarfStatsList = new List<DwarfStats>();

    /// <summary>
    /// The job lists are serialized with the asset, and LoadData appends to whatever they already
    /// contain rather than clearing them.
    /// </summary>
    [SerializeField]
    List<DwarfStats> WorkerStatsList = new List<DwarfStats>();

    [SerializeField]
    List<DwarfStats> WarriorStatsList = new List<DwarfStats>();

    [SerializeField]
    List<DwarfStats> ChefStatsList = new List<DwarfStats>();

    [SerializeField]
    List<DwarfStats> ThiefStatsList = new List<DwarfStats>();

	public void LoadData(TextAsset textAsset, Dictionary<int,RuntimeAnimatorController> animatorList, Dictionary<int,RuntimeAnimatorController> battleAnimatorList)
    {
        // A null asset leaves every list unchanged.
        if (textAsset != null)
        {
            List<Dictionary<string, object>> list = ZKCSV.Read(textAsset);


            foreach (Dictionary<string, object> d in list)
            {
                DwarfStats statily = new DwarfStats();

                string ID = d["ID"].ToString();
                {
                    // int.Parse throws FormatException on a non-numeric ID, while an empty ID
                    // skips the row entirely, so it reaches no list.
                    if (!string.IsNullOrEmpty(ID))
                        statily.ID = int.Parse(ID);
                    else
                        continue;

                    statily.Name = d["Name"].ToString();
                    // The attribute code is upper-cased before matching. Unlike GetAttribute in
                    // the dragon dungeon loader, this accepts "NO" explicitly; unmatched text
                    // leaves attribute at its default.
                    string attri = d["속성"].ToString().ToUpper();
                    if (attri.Equals("NO"))
                        statily.attribute = GMData.Attribute.NONE;
                    else if (attri.Equals("FR"))
                        statily.attribute = GMData.Attribute.FIRE;
                    else if (attri.Equals("WA"))
                        statily.attribute = GMData.Attribute.WATER;
                    else if (attri.Equals("TR"))
                        statily.attribute = GMData.Attribute.TREE;
                    else if (attri.Equals("WD"))
                        statily.attribute = GMData.Attribute.WIND;
                   
                    statily.mine_skill = d["mine_skill"].ToString();
                    statily.battle_skill = d["battle_skill"].ToString();
                    statily.tag_skill = d["tag_skill"].ToString();
                    statily.passive_skill = d["passive_skill"].ToString();
                    statily.Power = MyUtil.MyObject.StringToFloat(d["Power"].ToString());
                    // The column header is spelled "Stemina" while the field is Stamina, and the
                    // Lv_ and Rv_ stamina columns keep the header spelling.
                    statily.Stamina = MyUtil.MyObject.StringToFloat(d["Stemina"].ToString());
                    statily.Attack = MyUtil.MyObject.StringToFloat(d["Attack"].ToString());
                    statily.Health = MyUtil.MyObject.StringToFloat(d["Health"].ToString());
                    statily.minerSpeed = MyUtil.MyObject.StringToFloat(d["minerSpeed"].ToString());
                    statily.wipeOut = MyUtil.MyObject.StringToFloat(d["wipeOut"].ToString());
                    statily.injuryTime = MyUtil.MyObject.StringToFloat(d["injuryTime"].ToString());

                    statily.Luck = MyUtil.MyObject.StringToFloat(d["Luck"].ToString());
                    statily.Defence = MyUtil.MyObject.StringToFloat(d["Defence"].ToString());
                    statily.Critical = MyUtil.MyObject.StringToFloat(d["Critical"].ToString());
                    statily.Avoid = MyUtil.MyObject.StringToFloat(d["Avoid"].ToString());

                    statily.Lv_incPower = MyUtil.MyObject.StringToFloat(d["Lv_incPower"].ToString());
                    statily.Lv_incStemina = MyUtil.MyObject.StringToFloat(d["Lv_incStemina"].ToString());
                    statily.Lv_incAttack = MyUtil.MyObject.StringToFloat(d["Lv_incAttack"].ToString());
                    statily.Lv_incHealth = MyUtil.MyObject.StringToFloat(d["Lv_incHealth"].ToString());

                    statily.Rv_incPower = MyUtil.MyObject.StringToFloat(d["Rv_incPower"].ToString());
                    statily.Rv_incStemina = MyUtil.MyObject.StringToFloat(d["Rv_incStemina"].ToString());
                    statily.Rv_incAttack = MyUtil.MyObject.StringToFloat(d["Rv_incAttack"].ToString());
                    statily.Rv_incHealth = MyUtil.MyObject.StringToFloat(d["Rv_incHealth"].ToString());
                    statily.Rv_luck = MyUtil.MyObject.StringToFloat(d["Rv_luck"].ToString());
                    statily.Rv_Defence = MyUtil.MyObject.StringToFloat(d["Rv_Defence"].ToString());
                    statily.Rv_Ciritical = MyUtil.MyObject.StringToFloat(d["Rv_Ciritical"].ToString());
                    statily.Rv_Avoid = MyUtil.MyObject.StringToFloat(d["Rv_Avoid"].ToString());

                    // The five suffixes match the attribute codes handled above: no, fr, wa, wd
                    // and tr.
                    statily.rat_no = MyUtil.MyObject.StringToFloat(d["rat_no"].ToString());
                    statily.rat_fr = MyUtil.MyObject.StringToFloat(d["rat_fr"].ToString());
                    statily.rat_wa = MyUtil.MyObject.StringToFloat(d["rat_wa"].ToString());
                    statily.rat_wd = MyUtil.MyObject.StringToFloat(d["rat_wd"].ToString());
                    statily.rat_tr = MyUtil.MyObject.StringToFloat(d["rat_tr"].ToString());


                    statily.reg_no = MyUtil.MyObject.StringToFloat(d["reg_no"].ToString());
                    statily.reg_fr = MyUtil.MyObject.StringToFloat(d["reg_fr"].ToString());
                    statily.reg_wa = MyUtil.MyObject.StringToFloat(d["reg_wa"].ToString());
                    statily.reg_wd = MyUtil.MyObject.StringToFloat(d["reg_wd"].ToString());
                    statily.reg_tr = MyUtil.MyObject.StringToFloat(d["reg_tr"].ToString());
                    
                    // Added before Job is set, which still works because the list holds the same
                    // object that the switch below updates.
                    DwarfStatsList.Add(statily);
                    string job = d["Job"].ToString();
                    // Job text outside the four cases leaves Job at its default and adds the
                    // record to no job list.
                    switch (job)
                    {
                        case "矿工":
                            {
                                statily.Job = GMData.JOB.WORKER;
                                WorkerStatsList.Add(statily);
                                break;
                            }
                        case "战士":
                            {
                                statily.Job = GMData.JOB.WARRIOR;
                                WarriorStatsList.Add(statily);
                                break;
                            }
                        case "厨师":
                            {
                                statily.Job = GMData.JOB.CHEF;
                                ChefStatsList.Add(statily);
                                break;
                            }
                        case "盗墓人":
                            {
                                statily.Job = GMData.JOB.THIEF;
                                ThiefStatsList.Add(statily);
                                break;
                            }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Linear search that returns the first record with that ID, or null when none matches.
    /// Duplicate IDs from the CSV are all kept, but only the first is found.
    /// </summary>
    public DwarfStats FindDwarf(int ID)
    {        
        return DwarfStatsList.Find((x) =>x.ID.Equals( ID));        
    }


    /// <summary>
    /// Returns the live list, so a caller that modifies it changes the loader's data.
    /// </summary>
    public List<DwarfStats> GetWorkerStatsList
    { get { return this.WorkerStatsList; } }

    public List<DwarfStats> GetWarriorStatsList
    { get { return this.WarriorStatsList; } }

    public List<DwarfStats> GetChefStatsList
    { get { return this.ChefStatsList; } }

    public List<DwarfStats> GetThiefStatsList
    { get { return this.ThiefStatsList; } }
}


namespace GMData
{
    [System.Serializable]
    public class DwarfStats
    {
        public int ID = 0;

        public JOB Job;

        public Attribute attribute;

        public string Name = string.Empty;

        public float Power = 0f;

        public float Stamina = 0f;

        public float Attack = 0f;

        public float Health = 0f;

        public float minerSpeed = 0f;

        public float wipeOut = 0f;

        public float injuryTime;

        public float Luck = 0f;

        public float Defence = 0f;

        public float Critical = 0f;

        public float Avoid = 0f;

        public float Lv_incPower = 0f;

        public float Lv_incStemina = 0f;

        public float Lv_incAttack = 0f;

        public float Lv_incHealth = 0f;

        public float Rv_incPower = 0f;

        public float Rv_incStemina = 0f;

        public float Rv_incAttack = 0f;

        public float Rv_incHealth = 0f;

        public float Rv_luck = 0f;

        public float Rv_Defence = 0f;

        public float Rv_Ciritical = 0f;

        public float Rv_Avoid = 0f;

        /// <summary>
        /// Not read from the CSV; each record starts with 0.2.
        /// </summary>
        public float RV_incVal = 0.2f;

        public float rat_no = 0f;
        public float rat_fr = 0f;
        public float rat_wa = 0f;
        public float rat_wd = 0f;
        public float rat_tr = 0f;

        public float reg_no = 0f;
        public float reg_fr = 0f;
        public float reg_wa = 0f;
        public float reg_wd = 0f;
        public float reg_tr = 0f;

        public string mine_skill = string.Empty;

        public string battle_skill = string.Empty;

        public string tag_skill = string.Empty;

        public string passive_skill = string.Empty;

        /// <summary>
        /// Holds the loaded asset, not an instance, so the getter clones it on every read.
        /// </summary>
        RuntimeAnimatorController loadController = null;

        /// <summary>
        /// Loads "Aniamtion CTRL/&lt;ID&gt;" once (ID 10101 reads "Aniamtion CTRL/10101") and then
        /// returns a fresh Instantiate copy each time. If no asset exists at that path, the cache
        /// stays null, the load is retried on every read, and Instantiate throws ArgumentException
        /// on the null.
        /// </summary>
        public RuntimeAnimatorController controller
        {
            get {
                if( loadController == null )
                {
                    loadController = Resources.Load<RuntimeAnimatorController>("Aniamtion CTRL/" + ID);
                }                
                return GameObject.Instantiate(loadController); 
                 
            }
        }

        RuntimeAnimatorController loadController_Battler = null;

        /// <summary>
        /// Same caching as controller, with "B" appended to the ID, so ID 10101 loads "Aniamtion
        /// CTRL/10101B".
        /// </summary>
        public RuntimeAnimatorController battleController
        {
            get
            {
                if (loadController_Battler == null)
                {
                    loadController_Battler = Resources.Load<RuntimeAnimatorController>("Aniamtion CTRL/" + ID + "B");
                }
                return GameObject.Instantiate(loadController_Battler);
            }
        }

        RuntimeAnimatorController loadController_raid = null;

        /// <summary>
        /// The path depends on Job rather than ID, and WORKER and WARRIOR share one controller
        /// name. A Job outside the four cases leaves the name empty and loads from "Aniamtion
        /// CTRL/".
        /// </summary>
        public RuntimeAnimatorController battleRaidController
        {
            get
            {
                string name = string.Empty;
                switch (Job)
                {
                    case GMData.JOB.WORKER:
                        name = "10901B_W";
                        break;
                    case GMData.JOB.WARRIOR:
                        name = "10901B_W";
                        break;
                    case GMData.JOB.THIEF:
                        name = "10903B_T";
                        break;
                    case GMData.JOB.CHEF:
                        name = "10902B_C";
                        break;
                }
                // The cache is not keyed by name, so the controller loaded on the first read is
                // kept even if Job changes afterwards.
                if (loadController_raid == null)
                {
                    loadController_raid = Resources.Load<RuntimeAnimatorController>("Aniamtion CTRL/" + name);
                }
                return GameObject.Instantiate(loadController_raid);
            }
        }

    }
}
