/*
 * Builds the shop catalogue from a CSV TextAsset and picks random rewards for skill books and
 * recipes. LoadData reads the rows in order and sends each one to one of three tab lists by its
 * division column. A row with seq 1 opens a new ShopDivision tab, while a higher seq appends its
 * ShopData to the newest tab of that list. GetSkillBook and GetRecipe start coroutines on a
 * MonoBehaviour that the caller supplies; these search the item, skill card or recipe tables over
 * several frames and report one random ID, or -1, through a callback. FindCard writes its advance
 * into the static progress field, which all instances share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GMData;
using System;

public class GMShopLoader : ScriptableObject
{
    /// <summary>
    /// Each list holds the tabs built by LoadData. LoadData only appends, so a second call adds a
    /// second copy of every tab.
    /// </summary>
    public List<ShopDivision> dragonShopList = new List<ShopDivision>();
    public List<ShopDivision> packageShopList = new List<ShopDivision>();
    public List<ShopDivision> recipeShopList = new List<ShopDivision>();

    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> dic in data)
        {
            List<ShopDivision> list = null;
            // Picks the target list from the division text. Text matching none of the three cases
            // leaves list null.
            switch (dic["division"].ToString())
            {
                case "龙之商店":
                    list = dragonShopList;
                    break;
                case "礼包商品":
                    list = packageShopList;
                    break;
                case "配方及技能":
                    list = recipeShopList;
                    break;
            }

            // A row with an empty seq is skipped before any ShopData is built, although its
            // division has already been looked up.
            string seq = dic["seq"].ToString();
            // 줄바꿈
            if (string.IsNullOrEmpty(seq))
            {
                continue;
            }

            // Name keeps the raw text_id. The switch maps known ids to a SHOP_TYPE, and an id
            // matching no case keeps the enum's default value.
            ShopData shopData = new ShopData();
            shopData.Name = dic["text_id"].ToString();
            switch (shopData.Name)
            {
                case "UI_SHOP_FREE1":
                    shopData.shopType = SHOP_TYPE.FREE_N_BOX;
                    break;
                    
                case "UI_SHOP_FREE2":
                    shopData.shopType = SHOP_TYPE.FREE_R_SKILL;
                    break;

                case "UI_SHOP_FREE3":
                    shopData.shopType = SHOP_TYPE.TODAY;
                    break;

                case "UI_SHOP_DRAGON1":
                    shopData.shopType = SHOP_TYPE.DRAGON_1;
                    break;

                case "UI_SHOP_DRAGON2":
                    shopData.shopType = SHOP_TYPE.DRAGON_2;
                    break;

                case "UI_SHOP_DRAGON3":
                    shopData.shopType = SHOP_TYPE.DRAGON_3;
                    break;

                case "UI_SHOP_DRAGON4":
                    shopData.shopType = SHOP_TYPE.DRAGON_4;
                    break;

                case "UI_SHOP_DRAGON5":
                    shopData.shopType = SHOP_TYPE.DRAGON_5;
                    break;

                case "UI_SHOP_DRAGON6":
                    shopData.shopType = SHOP_TYPE.DRAGON_6;
                    break;

                case "UI_SHOP_KEY1":
                    shopData.shopType = SHOP_TYPE.KEY;
                    break;

                case "UI_SHOP_KEY2":
                    shopData.shopType = SHOP_TYPE.KEY_GROUP;
                    break;

                case "UI_SHOP_KEY3":
                    shopData.shopType = SHOP_TYPE.KEY_BOX;
                    break;

                case "UI_SHOP_EXCHAGE1":
                    shopData.shopType = SHOP_TYPE.COIN_1;
                    break;

                case "UI_SHOP_EXCHAGE2":
                    shopData.shopType = SHOP_TYPE.COIN_2;
                    break;

                case "UI_SHOP_EXCHAGE3":
                    shopData.shopType = SHOP_TYPE.COIN_3;
                    break;

                case "UI_SHOP_PACKAGE1":
                    shopData.shopType = SHOP_TYPE.PACKAGE_1;
                    break;

                case "UI_SHOP_PACKAGE2":
                    shopData.shopType = SHOP_TYPE.PACKAGE_2;
                    break;

                case "UI_SHOP_PACKAGE3":
                    shopData.shopType = SHOP_TYPE.PACKAGE_3;
                    break;

                case "UI_SHOP_PREMIUM1":
                    shopData.shopType = SHOP_TYPE.PREMIUM_1;
                    break;

                case "UI_SHOP_PREMIUM2":
                    shopData.shopType = SHOP_TYPE.PREMIUM_2;
                    break;

                case "UI_SHOP_PREMIUM3":
                    shopData.shopType = SHOP_TYPE.PREMIUM_3;
                    break;

                case "UI_SHOP_RECIPE1":
                    shopData.shopType = SHOP_TYPE.RECIPE_NORMAL;
                    break;

                case "UI_SHOP_RECIPE2":
                    shopData.shopType = SHOP_TYPE.RECIPE_SPECIAL;
                    break;

                case "UI_SHOP_RECIPE3":
                    shopData.shopType = SHOP_TYPE.RECIPE_LEGEND;
                    break;

                case "UI_SHOP_SKILL1":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_NORMAL;
                    break;

                case "UI_SHOP_SKILL2":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_HIGH;
                    break;

                case "UI_SHOP_SKILL3":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_WORKER;
                    break;

                case "UI_SHOP_SKILL4":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_WARRIOR;
                    break;

                case "UI_SHOP_SKILL5":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_CHEF;
                    break;

                case "UI_SHOP_SKILL6":
                    shopData.shopType = SHOP_TYPE.SKILL_BOOK_THIEF;
                    break;

                case "UI_SHOP_MINE1":
                    shopData.shopType = SHOP_TYPE.INGOT_BOX_NORMAL;
                    break;

                case "UI_SHOP_MINE2":
                    shopData.shopType = SHOP_TYPE.INGOT_BOX_HIGH;
                    break;

                case "UI_SHOP_MINE3":
                    shopData.shopType = SHOP_TYPE.INGOT_BOX_BEST;
                    break;

                case "UI_SHOP_JEWEL1":
                    shopData.shopType = SHOP_TYPE.GEM_BOX_NORMAL;
                    break;

                case "UI_SHOP_JEWEL2":
                    shopData.shopType = SHOP_TYPE.GEM_BOX_HIGH;
                    break;

                case "UI_SHOP_JEWEL3":
                    shopData.shopType = SHOP_TYPE.GEM_BOX_BEST;
                    break;
            }

            // Reads up to 21 reward pairs from the columns result1/amt1 through result21/amt21,
            // and every one of these columns must exist in the CSV for the indexer to find it. A
            // pair is kept only if both cells are non-empty, and gaps are skipped rather than
            // ending the scan. Example: result1=5001, amt1=3, an empty pair 2, then result3=7,
            // amt3=1 gives two entries, {5001,3} and {7,1}.
            for (int i = 0; i < 21; i++)
            {
                string result = "result" + (i+1);
                string amt = "amt" + (i + 1);
                if (string.IsNullOrEmpty(dic[result].ToString()) == false && string.IsNullOrEmpty(dic[amt].ToString()) == false)
                {
                    ShopResult temp = new ShopResult();
                    temp.amount = int.Parse(dic[amt].ToString());
                    temp.result = int.Parse(dic[result].ToString());
                    shopData.result.Add(temp);

                    // 한 번만
                    if (i == 0)
                    {
                        // RESULT mirrors the amount of the first pair only. When pair 1 is
                        // incomplete, RESULT stays 0 even if later pairs exist.
                        shopData.RESULT = (string.IsNullOrEmpty(dic[amt].ToString())) ? 0 : int.Parse(dic[amt].ToString());
                    }
                }
            }

            // Numeric cells default to 0 when empty. Non-empty cells must be integer text, because
            // int.Parse throws FormatException otherwise, so a USD price is stored as a whole
            // number.
            shopData.DRAGON = (string.IsNullOrEmpty(dic["dragon"].ToString())) ? 0 : int.Parse(dic["dragon"].ToString());
            shopData.googleKey = dic["googleKey"].ToString();
            shopData.iOSKey = dic["iOSKey"].ToString();
            shopData.KRW = (string.IsNullOrEmpty(dic["KRW"].ToString())) ? 0 : int.Parse(dic["KRW"].ToString());
            shopData.USD = (string.IsNullOrEmpty(dic["USD"].ToString())) ? 0 : int.Parse(dic["USD"].ToString());
            shopData.desc = dic["desc_id"].ToString();

            // seq is parsed only after the rest of the row has been read, and it must be integer
            // text.
            int _seq = int.Parse(seq);

            // Rows must be ordered so that a seq 1 row comes before its followers, because a seq
            // above 1 is appended to the last tab of the chosen list. Example: seq 1, 2, 3 under
            // one division give one tab with three products, and a later seq 1 opens a second tab.
            if (_seq > 1)
            {
                list[list.Count - 1].shopList.Add(shopData);
            }
            else
            {
                // A seq of 1 or less, including 0 or negative values, opens a new tab. Its name
                // comes from line_text_id, its kind comes from the type column, and this row's
                // ShopData becomes its first product.
                ShopDivision shopDivision = new ShopDivision();
                shopDivision.tabName = dic["line_text_id"].ToString();
                // Two package type texts map to the same PACKAGE division. Unmatched text keeps
                // the default division.
                switch (dic["type"].ToString())
                {
                    case "打折":
                        shopDivision.division = SHOP_DIVISION.SALE;
                        break;

                    case "现金":
                        shopDivision.division = SHOP_DIVISION.CASH;
                        break;

                    case "钥匙":
                        shopDivision.division = SHOP_DIVISION.KEY;
                        break;

                    case "换钱":
                        shopDivision.division = SHOP_DIVISION.EXCHANGE;
                        break;

                    case "礼包1":
                    case "礼包2":
                        shopDivision.division = SHOP_DIVISION.PACKAGE;
                        break;

                    case "配方":
                        shopDivision.division = SHOP_DIVISION.RECIPE;
                        break;

                    case "技能书":
                        shopDivision.division = SHOP_DIVISION.SKILL_BOOK;
                        break;

                    case "材料":
                        shopDivision.division = SHOP_DIVISION.MATERAIL;
                        break;
                }

                shopDivision.shopList.Add(shopData);
                list.Add(shopDivision);

            }
        }
    }

    public static double progress = 0d;
    /// <summary>
    /// Coroutine behind GetSkillBook, which works in two passes. The first pass collects every Card
    /// item whose Tier lies within min_lv..max_lv inclusive and whose job matches, with JOB.ALL
    /// accepting any job. The second pass keeps only cards whose skill card's character is in the
    /// player's list for that job, and finally one of those IDs chosen at random, or -1, goes to
    /// info.Complete.
    /// </summary>
    IEnumerator FindCard(GMItemLoader itemLoader, GMDwarfSkillCardLoader skillCardLoader, SKILL_BOOK_INFO info)
    {
        // progress is static, so two searches running at once overwrite each other's value.
        progress = 0d;
        List<int> searchList = new List<int>();
        List<int> searchList2 = new List<int>();

        //아이템 조회
        ItemData[] item_All = itemLoader.GetAllItem();
        for (int i = 0; i < item_All.Length; i++)
        {
            if (item_All[i].type == TYPE.Card &&
                info.min_lv <= item_All[i].Tier  &&
                info.max_lv >= item_All[i].Tier)
            {
                if (info.job == JOB.ALL || info.job == item_All[i].job)
                {
                    searchList.Add(item_All[i].itemID);
                }
            }
            // The first pass fills progress from 0 to 0.5; with 100 items, i=40 gives 0.4*0.5=0.2.
            // It yields one frame at i=0, 20, 40 and so on, which spreads large item tables over
            // several frames.
            progress = ((float)i / (float)item_All.Length) * 0.5f;
            if (i % 20 == 0) yield return null;
        }

        //플레이어가 보유한 캐릭터의 스킬 카드 찾기
        progress = 0.5d;
        for (int i = 0; i < searchList.Count; i++)
        {
            // A card with no skill card entry, or whose JOB is none of the four cases, leaves
            // charList null and is dropped.
            GMDwarfSkillCardData skillCard = skillCardLoader.FindItem(searchList[i]);
            List<Character> charList = null;
            if (skillCard != null)
            {
                switch (skillCard.JOB)
                {
                    case JOB.WORKER:
                        charList = Player.WorkerList;
                        break;
                    case JOB.WARRIOR:
                        charList = Player.WarriorList;
                        break;
                    case JOB.CHEF:
                        charList = Player.ChefList;
                        break;
                    case JOB.THIEF:
                        charList = Player.ThiefList;
                        break;
                }

                if (charList != null)
                {
                    // The card is kept only if the player holds a character whose ID equals the
                    // card's CHAR_ID.
                    Character chara = charList.Find(x => x.ID.Equals(skillCard.CHAR_ID));
                    if (chara != null)
                    {
                        searchList2.Add(searchList[i]);
                    }
                }
            }

            // This pass yields once per candidate before updating progress, so it takes at least
            // one frame per card while progress moves from 0.5 toward 1.
            yield return null;
            progress = 0.5f + ((float)i / (float)searchList.Count) * 0.5f;
        }

        progress = 1d;
        if (info.Complete != null)
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count-1 can be picked. -1 signals that no card matched.
            if (searchList2.Count > 0)
                info.Complete(searchList2[UnityEngine.Random.Range(0, searchList2.Count)]);
            else
                info.Complete(-1);
        }
    }

    // 캐릭터가 이 스킬카드를 배울 수 있는지 체크
    bool CheckedAddRetItem(GMDwarfSkillCardLoader skillCardLoader, GMDwarfSkillCardData skillCard, Character character)
    {
        // Only the first non-empty entry of skillCard.Skill decides the answer, and later skills
        // are never checked. A card with no non-empty skill returns false.
        for (int i = 0; i < skillCard.Skill.Length; i++)
        {
            // Example: a skill at level 150 plus 49 matching books in the inventory gives 199, so
            // the result is true; with 50 books the total is 200 and the result is false.
            if (string.IsNullOrEmpty(skillCard.Skill[i]) == false)
            {
                // 캐릭터가 배운 스킬의 레벨 + 인벤에 있는 똑같은 종류의 스킬북을 더해서 200보다 작으면 똑같은 종류의 스킬북을 사용 할 수 있다
                if (GetCharacterSkillLevel(character, skillCard.Skill[i]) + GetInvenCardCount(skillCardLoader, skillCard.Skill[i]) < 200)
                    return true;
                else
                    return false;
            }
        }
        return false;
    }

    // 캐릭터의 스킬 레벨을 가져옴
    int GetCharacterSkillLevel(Character character, string ID)
    {
        // Linear scan by skill ID. A skill the character hasn't learned counts as level 0.
        for (int i = 0; i < character.characterSkill.Length; i++)
        {
            if (character.characterSkill[i].ID.Equals(ID))
                return character.characterSkill[i].LEVEL;
        }

        return 0;
    }

    // 인벤에 동일한 종류의 스킬북이 몇개 있는지
    int GetInvenCardCount(GMDwarfSkillCardLoader skillCardLoader, string skill_ID)
    {
        // Counts skill entries, not cards, so a card that lists the same skill twice adds 2. Each
        // card in Player.Inven.GetCard is looked up in the skill card table by its item ID.
        int skillCount = 0;
        Item[] cardList = Player.Inven.GetCard;
        for (int i = 0; i < cardList.Length; i++)
        {
            GMDwarfSkillCardData card = skillCardLoader.FindItem(cardList[i].ID);
            for (int j = 0; j < card.Skill.Length; j++)
            {
                if (card.Skill[j].Equals(skill_ID))
                    skillCount++;
            }
        }
        return skillCount;
    }

    /// <summary>
    /// Search settings for GetSkillBook: an inclusive Tier range, a job filter where JOB.ALL
    /// matches every job, and the callback that receives the chosen card ID or -1.
    /// </summary>
    public struct SKILL_BOOK_INFO
    {
        public int min_lv;
        public int max_lv;
        public JOB job;
        public Action<int> Complete;
    }

    /// <summary>
    /// Runs FindCard on the given MonoBehaviour, so the search stops if that object's GameObject is
    /// deactivated or destroyed. The result arrives later through info.Complete, not as a return
    /// value.
    /// </summary>
    public void GetSkillBook(GMItemLoader itemLoader, GMDwarfSkillCardLoader skillCardLoader, MonoBehaviour mono, SKILL_BOOK_INFO info)
    {
        mono.StartCoroutine(FindCard(itemLoader, skillCardLoader, info));
    }

    /// <summary>
    /// Same pattern for recipes: the callback receives a random recipe ID of the given grade whose
    /// ID is not in Player.recipe, or -1 if there is none.
    /// </summary>
    public void GetRecipe(GMRecipeLoader recipeLoader, MonoBehaviour mono, GRADE grade, Action<int> complete)
    {
        mono.StartCoroutine(FindRecipe(recipeLoader, grade, complete));
    }

    IEnumerator FindRecipe(GMRecipeLoader recipeLoader, GRADE grade, Action<int> complete)
    {
        //레시피 조회
        List<GMRecipeData> recipe = recipeLoader.GetRecipeData(grade);
        // Sets the yield step so the scan spans about ten frames. Example: 35 recipes give max(1,
        // 3) = 3, so it yields at i=0, 3, 6 and so on. Fewer than 20 recipes give a step of 1, so
        // the scan yields after every recipe.
        int yield = (recipe != null) ? Mathf.Max(1, recipe.Count / 10) : 1;
        List<int> recipeIDList = new List<int>();
        if (recipe != null)
        {
            for (int i = 0; i < recipe.Count; i++)
            {
                // Recipes whose ID is already in Player.recipe are left out of the pick.
                if (GMData.Player.recipe.Contains(recipe[i].ID) == false)
                    recipeIDList.Add(recipe[i].ID);

                if (i % yield == 0)
                    yield return null;
            }
        }

        // 반환
        if (complete != null)
        {
            // -1 is also passed when the loader returned null for this grade.
            if (recipeIDList.Count > 0)
                complete(recipeIDList[UnityEngine.Random.Range(0, recipeIDList.Count)]);
            else
                complete(-1);
        }
    }
}

namespace GMData
{
    /// <summary>
    /// One shop tab, holding its division kind, the line_text_id text as tabName, and its products
    /// in CSV row order.
    /// </summary>
    [Serializable]
    public class ShopDivision
    {
        public SHOP_DIVISION division;
        public string tabName = string.Empty;
        public List<ShopData> shopList = new List<ShopData>();
    }

    [Serializable]
    public class ShopData
    {
        /// <summary>
        /// RESULT copies the first reward amount. DRAGON, KRW and USD are 0 when their CSV cell was
        /// empty.
        /// </summary>
        public SHOP_TYPE shopType;
        public int DRAGON;
        public int RESULT;
        public int KRW;
        public int USD;
        public string Name = string.Empty;
        public string desc = string.Empty;
        public List<ShopResult> result = new List<ShopResult>();

        public string googleKey = string.Empty;
        public string iOSKey = string.Empty;

        /// <summary>
        /// Product key for the running platform: googleKey on Android, iOSKey on iPhone, and an
        /// empty string in the editor or on any other platform.
        /// </summary>
        public string IN_APP_KEY
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)
                    return googleKey;
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    return iOSKey;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Overwrites ori field by field with src and returns it. The result list is rebuilt with
        /// new ShopResult objects, so editing the copy's rewards leaves src untouched. ori is never
        /// reassigned, so the caller's variable still points at the same object.
        /// </summary>
        public static ShopData Copy(ref ShopData ori, ShopData src)
        {
            ori.Name = src.Name;
            ori.shopType = src.shopType;
            ori.DRAGON = src.DRAGON;
            ori.RESULT = src.RESULT;
            ori.desc = src.desc;
            ori.KRW = src.KRW;
            ori.USD = src.USD;
            ori.result.Clear();
            for (int i = 0; i < src.result.Count; i++)
            {
                ShopResult shop = new ShopResult();
                shop.result = src.result[i].result;
                shop.amount = src.result[i].amount;
                ori.result.Add(shop);
            }

            ori.googleKey = src.googleKey;
            ori.iOSKey = src.iOSKey;

            return ori;
        }

        /// <summary>
        /// Unary plus returns a new ShopData that carries only Name, with every other field at its
        /// default.
        /// </summary>
        public static ShopData operator +(ShopData s1)
        {
            ShopData rs = new ShopData();
            rs.Name = s1.Name;
            return rs;
        }
    }

    /// <summary>
    /// One reward, where result holds the ID from a resultN column and amount holds its amtN value.
    /// </summary>
    [Serializable]
    public class ShopResult
    {
        public int result;
        public int amount;
        public int count;
    }
}
