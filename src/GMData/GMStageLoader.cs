/*
 * Turns parsed stage rows into GMStageData values keyed by the Stage column and hands them out by
 * stage name. Each row fills two regular monster slots, a boss slot, spawn counts and monster stat
 * multipliers. GetData returns a default-valued struct for unknown stages rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMStageLoader
{
    private Dictionary<string, GMStageData> dicData = new Dictionary<string, GMStageData>();

    /// <summary>
    /// Every column read here must exist and hold parseable text, otherwise int.Parse or
    /// float.Parse throws and loading stops.
    /// </summary>
    public GMStageLoader(List<Dictionary<string, object>> data)
    {
        foreach (Dictionary<string, object> dic in data)
        {
            GMStageData tempResult = new GMStageData();
            string stage = dic["Stage"].ToString();
            tempResult.Stage = stage;
            tempResult.patternCount = int.Parse(dic["pattern"].ToString());
            // A percent sign is stripped and the invariant culture is used, so "120%" becomes 120f
            // and "1.5" parses with a dot on any device locale. The value is not divided by 100.
            tempResult.monAttack = float.Parse(dic["monAttack"].ToString().Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            tempResult.monHealth = float.Parse(dic["monHealth"].ToString().Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            // The level ranges are stored twice, in lv_1_min/max and lv_2_min/max as well as in
            // the monster slots' minLv/maxLv, so both places hold the same values.
            tempResult.lv_1_min = int.Parse(dic["levelMob1min"].ToString());
            tempResult.lv_1_max = int.Parse(dic["levelMob1max"].ToString());
            tempResult.lv_2_min = int.Parse(dic["levelMob2min"].ToString());
            tempResult.lv_2_max = int.Parse(dic["levelMob2max"].ToString());
            tempResult.monster1.minLv = int.Parse(dic["levelMob1min"].ToString());
            tempResult.monster1.maxLv = int.Parse(dic["levelMob1max"].ToString());
            tempResult.monster1.Exp = int.Parse(dic["expMob1"].ToString());
            tempResult.monster1.MonsterID = int.Parse(dic["mob1"].ToString());
            // isHeight is true when the type cell is H in either case.
            tempResult.monster1.isHeight = dic["mob1Type"].ToString().ToUpper().Equals("H");
            tempResult.monster2.minLv = int.Parse(dic["levelMob2min"].ToString());
            tempResult.monster2.maxLv = int.Parse(dic["levelMob2max"].ToString());
            tempResult.monster2.Exp = int.Parse(dic["expMob2"].ToString());
            tempResult.monster2.MonsterID = int.Parse(dic["mob2"].ToString());
            tempResult.monster2.isHeight = dic["mob2Type"].ToString().ToUpper().Equals("H");
            tempResult.Min = int.Parse(dic["monsterMin"].ToString());
            tempResult.Max = int.Parse(dic["monsterMax"].ToString());
            tempResult.boss.bossLv = int.Parse(dic["levelBoss"].ToString());
            tempResult.boss.Exp = int.Parse(dic["expBoss"].ToString());
            tempResult.boss.MonsterID = int.Parse(dic["boss"].ToString());
            tempResult.talkID = int.Parse(dic["talk"].ToString());
            // Assigning through the indexer means a repeated Stage replaces the earlier row
            // instead of throwing.
            dicData[stage] = tempResult;
        }
    }

    public GMStageData GetData(string stage)
    {
        if (dicData.ContainsKey(stage))
            return dicData[stage];

        // A default struct has Stage null and every number 0, so callers can only tell it apart
        // from a real stage by those values.
        return new GMStageData();
    }
}

namespace GMData
{
    [System.Serializable]
    public struct MonsterData
    {
        public int MonsterID;
        public bool isHeight;
        public int bossLv;
        public int minLv;
        public int maxLv;
        public int Exp;

        /// <summary>
        /// Field-by-field copy into this struct. Called on a copy of the struct, it changes only
        /// that copy.
        /// </summary>
        public void Copy(MonsterData src)
        {
            this.MonsterID = src.MonsterID;
            this.isHeight = src.isHeight;
            this.bossLv = src.bossLv;
            this.minLv = src.minLv;
            this.maxLv = src.maxLv;
            this.Exp = src.Exp;
        }
    }

    [System.Serializable]
    public struct GMStageData
    {
        public string Stage;
        public MonsterData monster1;
        public MonsterData monster2;
        public MonsterData boss;
        public int Min;
        public int Max;
        public float monAttack;
        public float monHealth;
        public int patternCount;
        public int talkID;
        public string openStage1;
        public string openStage2;
        public int lv_1_min;
        public int lv_1_max;
        public int lv_2_min;
        public int lv_2_max;

        /// <summary>
        /// Copies every field except openStage1 and openStage2, which keep their current values;
        /// the loader never sets those two.
        /// </summary>
        public void Copy(GMStageData src)
        {
            this.Stage = src.Stage;
            this.monster1.Copy(src.monster1);
            this.monster2.Copy(src.monster2);
            this.boss.Copy(src.boss);
            this.Min = src.Min;
            this.Max = src.Max;
            this.monAttack = src.monAttack;
            this.monHealth = src.monHealth;
            this.patternCount = src.patternCount;
            this.talkID = src.talkID;
            this.lv_1_min = src.lv_1_min;
            this.lv_1_max = src.lv_1_max;
            this.lv_2_min = src.lv_2_min;
            this.lv_2_max = src.lv_2_max;
        }
    }
}
