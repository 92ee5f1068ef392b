/*
 * Loads crafting recipes from a CSV asset into three grade lists and turns a set of material IDs
 * into a crafted item. LoadData drops rows above tier 6, maps the job and item-type text to enums
 * and collects up to four weighted results per recipe. MakeItem merges the grade lists into
 * MakeDataList and starts SearchRecipe on the given MonoBehaviour. After half a second
 * SearchRecipe finds a recipe whose Mix matches the materials slot by slot, rolls a result with
 * RandomMakeID and passes the item and Exp to the callback. The GetRecipeData overloads,
 * GetRandomRecipeID and FindRecipeData only read the grade lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GMLocal;
using OrbCreationExtensions;
using OrbCreationExtensions.UI;
using GMData;
using GMSvData;
using MyUtil;
using Stores;

public class GMRecipeLoader : ScriptableObject
{
    public List<GMRecipeData> RecipeDataList_normal   = new List<GMRecipeData>();
    public List<GMRecipeData> RecipeDataList_special  = new List<GMRecipeData>();
    public List<GMRecipeData> RecipeDataList_legend   = new List<GMRecipeData>();
    /// <summary>
    /// A working list that MakeItem fills and SearchRecipe reads; it is rebuilt before each search
    /// starts.
    /// </summary>
    List<GMRecipeData> MakeDataList                   = new List<GMRecipeData>();
    
    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> d in data)
        {
            GMRecipeData item = new GMRecipeData();

            item.TEXT = d["recipeText"].ToString();
            item.ID = int.Parse(d["recipeNo"].ToString());
            item.Price = int.Parse(d["price"].ToString());

            // Tier text such as "Tier3" is upper-cased and has TIER removed, which leaves "3";
            // whatever is left must parse as an int.
            string tier = d["Tier"].ToString().ToUpper();
            tier = tier.Replace("TIER", string.Empty);

            // Rows above tier 6 are skipped before their mix, result and grade columns are read,
            // so they end up in no list.
            if(int.Parse(tier) > 6)
            {
                continue;
            }

            item.Tier = int.Parse(tier);    // TIER1, TIER2 ...

            // The nine mix columns fill Mix in order, and an empty cell becomes 0 through
            // GetMixID.
            item.Mix[0] = GetMixID(d["mix1"].ToString());
            item.Mix[1] = GetMixID(d["mix2"].ToString());
            item.Mix[2] = GetMixID(d["mix3"].ToString());
            item.Mix[3] = GetMixID(d["mix4"].ToString());
            item.Mix[4] = GetMixID(d["mix5"].ToString());
            item.Mix[5] = GetMixID(d["mix6"].ToString());
            item.Mix[6] = GetMixID(d["mix7"].ToString());
            item.Mix[7] = GetMixID(d["mix8"].ToString());
            item.Mix[8] = GetMixID(d["mix9"].ToString());

            // Exp also goes through GetMixID, so an empty exp cell gives 0.
            item.Exp = GetMixID(d["exp"].ToString());

            // Job text is compared exactly, and text that doesn't match leaves job at its enum
            // default.
            switch(d["Job"].ToString())
            {
                case "矿工":
                    item.job = GMData.JOB.WORKER;
                    break;
                case "战士":
                    item.job = GMData.JOB.WARRIOR;
                    break;
                case "厨师":
                    item.job = GMData.JOB.CHEF;
                    break;
                case "盗墓人":
                    item.job = GMData.JOB.THIEF;
                    break;
            }

            // There are up to four rate/result pairs; a pair with either cell empty is skipped, so
            // result can hold fewer than four entries in column order.
            SetResult(ref item.result, d["rate1"].ToString(), d["result1"].ToString());
            SetResult(ref item.result, d["rate2"].ToString(), d["result2"].ToString());
            SetResult(ref item.result, d["rate3"].ToString(), d["result3"].ToString());
            SetResult(ref item.result, d["rate4"].ToString(), d["result4"].ToString());
            
            // The four weapon texts all map to WEAPON; unmatched text keeps the field default
            // ACCESORY.
            switch(d["itemTypeText"].ToString())
            {
                case "镐":
                case "爪":
                case "斧":
                case "锅":
                    item.type = GMData.RecipeItemType.WEAPON;
                    break;
                case "护甲":
                    item.type = GMData.RecipeItemType.ARMOR;
                    break;
                case "鞋子":
                    item.type = GMData.RecipeItemType.BOOTS;
                    break;
                case "饰品":
                    item.type = GMData.RecipeItemType.ACCESORY;
                    break;
                case "锭":
                    item.type = GMData.RecipeItemType.INGOT;
                    break;
                case "头盔":
                    item.type = GMData.RecipeItemType.HELM;
                    break;
                case "宝石":
                    item.type = GMData.RecipeItemType.GEM;
                    break;
                case "传说材料":
                    item.type = GMData.RecipeItemType.JORMUNGAND;
                    break;
            }

            List<GMRecipeData> list = null;

            // Grade sets both the enum value and the list the record goes into; any text other
            // than SPECIAL or LEGEND (ignoring case) counts as NORMAL.
            switch(d["grade"].ToString().ToUpper())
            {
                case "SPECIAL":
                    item.grade = GRADE.SPECIAL;
                    list = RecipeDataList_special;
                    break;

                case "LEGEND":
                    item.grade = GRADE.LEGEND;
                    list = RecipeDataList_legend;
                    break;

                case "NORMAL":  
                default:   
                    item.grade = GRADE.NORMAL;
                    list = RecipeDataList_normal;
                    break;
            }
            item.imageName = d["image"].ToString();

            list.Add(item);
        }
    }
    
    int GetMixID(string text)
    {
        // Empty or null text gives 0; any other text must be an integer.
        if(string.IsNullOrEmpty(text)){  return 0;  }

        return int.Parse(text.ToString());
    }

    /// <summary>
    /// The rate is parsed with the invariant culture, so "12.5" reads as 12.5 whatever the device
    /// locale.
    /// </summary>
    void SetResult(ref List<GMRecipeData_Result> list, string Rate, string ID)
    {
        if(string.IsNullOrEmpty(ID) || string.IsNullOrEmpty(Rate))
        {
            return ;
        }

        GMRecipeData_Result result = new GMRecipeData_Result();

        result.ID = int.Parse(ID);
        result.Rate = float.Parse(Rate, System.Globalization.CultureInfo.InvariantCulture);
        
        list.Add(result);
    }

    IEnumerator SearchRecipe(GMData.JOB job, int[] Materials, System.Action<ItemData, int> complete = null)
    {
        // The search starts half a second after MakeItem, so the callback never runs in the same
        // frame as the call.
        yield return new WaitForSeconds(0.5f);

        // count starts at half of MakeDataList.Count and goes down on each miss. Once it drops
        // below zero, every further miss waits one frame before the next recipe is checked.
        int count = MakeDataList.Count / 2;
        int ID = 0;
        int exp = 0;

        for(var i = 0; i < MakeDataList.Count; i++)
        {
            bool isEquals = true;

            // Compares from both ends toward the middle, a from the front and b from the back;
            // with 9 slots the pairs are (0,8), (1,7), (2,6), (3,5) and (4,4). Materials needs at
            // least as many entries as Mix.
            for(int a = 0, b = MakeDataList[i].Mix.Length - 1; a <= b; a++, b--)
            {
                if(MakeDataList[i].Mix[a] != Materials[a] || MakeDataList[i].Mix[b] != Materials[b])
                {
                    isEquals = false;
                    break;
                }
            }

            if(!isEquals)
            {
                count--;

                if(count < 0)
                {
                    yield return null;
                }
            }
            else
            {
                // On a match a result ID is rolled and the recipe's Exp is recorded. If FindItem
                // returns null, the loop goes on to later recipes, and a later match overwrites
                // exp.
                ItemData item = GMDBData.instance._itemLoader.FindItem(MakeDataList[i].RandomMakeID());

                exp = MakeDataList[i].Exp;

                if (item != null)
                {
                    ID = item.itemID;

                    // Non-weapon equipment gets a job offset: a rolled item 5010 becomes 6010 for
                    // WARRIOR, 7010 for CHEF and 8010 for THIEF, and other jobs keep 5010. The
                    // offset ID is looked up again when the callback runs.
                    if (item.part != ITEM_PART.Weapon && item.type == TYPE.Equip)
                    {
                        switch (job)
                        {
                            case JOB.WARRIOR:       ID += 1000; break;

                            case JOB.CHEF:          ID += 2000; break;

                            case JOB.THIEF:         ID += 3000; break;
                        }
                    }

                    break;
                }
            }
        }

        // With no usable match, ID and exp stay 0, and the callback receives FindItem(0) and 0.
        if (complete != null)
        {
            complete.Invoke(GMDBData.instance._itemLoader.FindItem(ID), exp);
        }
    }

    /// <summary>
    /// Normal, special and legend recipes are merged in that order, so when two recipes have the
    /// same Mix, the earlier one found by the search wins.
    /// </summary>
    public void MakeItem(MonoBehaviour mono, GMData.JOB job, int maxTier, int[] Materials, System.Action<ItemData, int> complete = null)
    {
        MakeDataList.Clear();

        for (int i = 0; i < RecipeDataList_normal.Count; ++i)
        {
            MakeDataList.Add(RecipeDataList_normal[i]);
        }

        for (int i = 0; i < RecipeDataList_special.Count; ++i)
        {
            MakeDataList.Add(RecipeDataList_special[i]);
        }

        for (int i = 0; i < RecipeDataList_legend.Count; ++i)
        {
            MakeDataList.Add(RecipeDataList_legend[i]);
        }

        // The search runs as a coroutine on the passed MonoBehaviour, so it follows that object's
        // coroutine lifetime.
        mono.StartCoroutine(SearchRecipe(job, Materials, complete));
    }

    /// <summary>
    /// 레시피 리스트를 가져옴
    /// </summary>
    public List<GMRecipeData> GetRecipeData(GMData.GRADE grade)
    {
        // A grade outside the three cases leaves returnList null.
        List<GMRecipeData> returnList = null;
        switch (grade)
        {
            case GRADE.NORMAL:  returnList = RecipeDataList_normal; break;
            case GRADE.SPECIAL: returnList = RecipeDataList_special; break;
            case GRADE.LEGEND:  returnList = RecipeDataList_legend; break;
        }

        return returnList;
    }

    public List<GMRecipeData> returnList = new List<GMRecipeData>();
    /// <summary>
    /// Refills the shared returnList field and returns it copied into a new array, so a returned
    /// array keeps its contents after the next call clears the field.
    /// </summary>
    public GMRecipeData[] GetRecipeData(GMData.GRADE grade, GMData.RecipeItemType itemType, GMData.JOB job)
    {
        returnList.Clear();

        var recipeList = GetRecipeData(grade);
        for (int i = 0; i < recipeList.Count; ++i)
        {
            if (recipeList[i].job == job && recipeList[i].type == itemType)
            {
                returnList.Add(recipeList[i]);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// 랜덤 ID 값으로 리턴
    /// </summary>
    public int GetRandomRecipeID(GMData.GRADE grade)
    {
        List<GMRecipeData> haveRecipe = GetRecipeData(grade);
        // Unity's integer Random.Range leaves out the upper bound, so the index runs from 0 to
        // Count-1; the grade's list must not be empty.
        return haveRecipe[UnityEngine.Random.Range(0, haveRecipe.Count)].ID;
    }

    /// <summary>
    /// 레시피 ID로 찾음
    /// </summary>
    public GMRecipeData FindRecipeData(int ID)
    {
        // Searches normal, then special, then legend, so if an ID appears in several grades, the
        // first list that has it wins.
        GMRecipeData resultData = null;

        resultData = RecipeDataList_normal.Find(x => x.ID == ID);
        if (resultData != null) { return resultData; }

        resultData = RecipeDataList_special.Find(x => x.ID == ID);
        if (resultData != null) { return resultData; }

        resultData = RecipeDataList_legend.Find(x => x.ID == ID);
        if (resultData != null) { return resultData; }

        return null;
    }
}

namespace GMData
{
    [System.Serializable]
    public class GMRecipeData
    {
        public int ID;
        public int Price;
        public int Tier;
        public JOB job;
        public int Exp;
        public GRADE grade;
        public string TEXT = string.Empty;
        public int[] Mix = new int[9];
        public List<GMRecipeData_Result> result = new List<GMRecipeData_Result>();
        public RecipeItemType type = RecipeItemType.ACCESORY;
        public string imageName = string.Empty;

        /// <summary>
        /// Rolls an integer from 0 to 99 and adds up Rate in result order, returning the first ID
        /// whose running sum exceeds the roll. For example, rates 70 and 30 with a roll of 85 give
        /// 70, then 100 &gt; 85, so the second ID comes out. If the sum never exceeds the roll, the
        /// first ID is returned, so result must not be empty.
        /// </summary>
        public int RandomMakeID()
        {
            float random = UnityEngine.Random.Range(0, 100);
            float rateSum = 0f;

            for (int i = 0; i < result.Count; ++i)
            {
                rateSum += result[i].Rate;
                if (rateSum > random)
                {
                    return result[i].ID;
                }
            }

            return result[0].ID;
        }
    }

    [System.Serializable]
    public class GMRecipeData_Result
    {
        public float Rate;
        public int ID;
    }
}
