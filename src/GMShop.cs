/*
 * Runs a tabbed in-game shop screen. A tab click picks one of three lists from the shop loader,
 * and each entry goes into a fixed slot of a matching slot array, chosen by its shop type. Outside
 * code sets the _selected* fields and then calls PurchaseStart. That method checks recipe
 * ownership, inventory room and premium currency, deducting the currency. It then sends certain
 * shop types to the store plugin by product ID, or grants keys, coins, materials, a free item,
 * skill cards or a recipe directly. Card and recipe grants arrive later through loader callbacks,
 * which open the result popups, and PurchaseSuccess or PurchaseFail clear the selection
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using MyUtil.GMConst;
using GMData;
using GMLocal;
using Popup;
using UnityEngine.Purchasing;
using Stores;
using Allerio;



public class GMShop : GMUIBase
{

    /// <summary>
    /// Item table taken from the shared GMDBData instance in Start when unset. Take_Free_Item draws
    /// its random item from it.
    /// </summary>
    private GMItemLoader itemLoader;


    /// <summary>
    /// Supplies the three tab lists and performs the asynchronous skill book and recipe draws,
    /// which report back through callbacks.
    /// </summary>
    public GMShopLoader shopLoader;

    /// <summary>
    /// Prefabs instantiated under the object tagged PopupList once a card draw finishes. The pack
    /// popup is used when more than one card was drawn, the single card popup otherwise.
    /// </summary>
    public Transform cardPacOpenPopup;
    public Transform cardOpenPopup;



    /// <summary>
    /// The active tab's button gets sprite UI_BTN_2 and the other two get UI_BTN_1.
    /// </summary>
    public UISprite tapBtn1, tapBtn2, tapBtn3;
    public GameObject tapContents1, tapContents2, tapContents3;


    /// <summary>
    /// SetShopItemToSlot writes to these by fixed index. Each array needs at least as many elements
    /// as the highest index used there: saleSlots 3, keySlots 3, exchageSlots 3, recipeSlots 3, and
    /// dragonSlots, packageSlots, skillSlots and materialSlots 6 each.
    /// </summary>
    public GMShopItemSlot[] saleSlots, dragonSlots, keySlots, exchageSlots, packageSlots, recipeSlots, skillSlots, materialSlots;

    public UIScrollView scrollView;


    /// <summary>
    /// Remembered from the last FREE_N_BOX entry placed, so Update can redraw that slot once per
    /// interval.
    /// </summary>
    private GMData.ShopData freeItem;
    private GMData.SHOP_DIVISION freeItemDiv;

    /// <summary>
    /// Remembered from the last FREE_R_SKILL entry, for the same periodic redraw.
    /// isPurchaseFreeCard is set only on the UI_SHOP_FREE2 path, and PurchaseSuccess reads it to
    /// mark the free card as bought.
    /// </summary>
    private GMData.ShopData freeCard;
    private GMData.SHOP_DIVISION freeCardDiv;
    private bool isPurchaseFreeCard;

    /// <summary>
    /// timeLeft is the redraw interval in seconds, and nextTime is the Time.time after which the
    /// next redraw happens.
    /// </summary>
    float timeLeft = 1.0f;
    private float nextTime;

    /// <summary>
    /// Current selection, written by outside code before PurchaseStart. NonSerialized keeps Unity
    /// from storing it with the object. Clk_Tap, PurchaseSuccess and PurchaseFail all reset it to
    /// null, 1, 0 and false.
    /// </summary>
    [System.NonSerialized]
    public GMData.ShopData _selectedShopData;
    [System.NonSerialized]
    public int _selectedPerPrice;
    /// <summary>
    /// When true, CheckDragonMoney halves the price and PurchaseSuccess completes the today offer.
    /// </summary>
    [System.NonSerialized]
    public bool _selectedIsToday;
    /// <summary>
    /// Multiplies the price in CheckDragonMoney. It is also the number of empty item slots a skill
    /// card pack needs and the number of cards drawn.
    /// </summary>
    [System.NonSerialized]
    public int _selectedCnt = 1;

    /// <summary>
    /// Redraws the two free slots only after both free entries have been seen in a populated list,
    /// whatever tab is showing. Example: with timeLeft 1.0 and Time.time 10.3, nextTime becomes
    /// 11.3, so the next redraw comes on the first frame after 11.3.
    /// </summary>
    void Update()
    {
        if (freeItem != null && freeCard != null)
        {
            if (Time.time > nextTime)
            {
                nextTime = Time.time + timeLeft;

                SetShopItemToSlot(freeItem, freeItemDiv);
                SetShopItemToSlot(freeCard, freeCardDiv);
            }
        }
    }

    /// <summary>
    /// Opening the screen shows tab 1, which fills slots from dragonShopList.
    /// </summary>
    public override void Init()
    {
        Clk_Tap("Tap1");
    }
    /// <summary>
    /// Slot contents change only through tab clicks, purchases and the timed redraw in Update, so
    /// this does nothing.
    /// </summary>
    public override void RefreshUI()
    {
    }
    /// <summary>
    /// This screen never reports a new-content state.
    /// </summary>
    public override bool IsNewIcon()
    {
        return false;
    }
    public override void Exit()
    {

    }

    void Start()
    {
        if (itemLoader == null)
        {
            itemLoader = GMDBData.instance._itemLoader;
        }
    }

    /// <summary>
    /// Maps a tab name to its button sprites, content panel and source list. An unknown name
    /// changes no tab, but it still resets the scroll position and the selection.
    /// </summary>
    public void Clk_Tap(string tap)
    {
        scrollView.ResetPosition();

        switch (tap)
        {
            case "Tap1":
                tapBtn1.spriteName = "UI_BTN_2";
                tapBtn2.spriteName = "UI_BTN_1";
                tapBtn3.spriteName = "UI_BTN_1";
                tapContents1.SetActive(true);
                tapContents2.SetActive(false);
                tapContents3.SetActive(false);
                // Only the slots whose shop types appear in this list are rewritten. Slots of
                // other tabs keep whatever they last showed.
                SetShopItem(shopLoader.dragonShopList);
                break;
            case "Tap2":
                tapBtn1.spriteName = "UI_BTN_1";
                tapBtn2.spriteName = "UI_BTN_2";
                tapBtn3.spriteName = "UI_BTN_1";
                tapContents1.SetActive(false);
                tapContents2.SetActive(true);
                tapContents3.SetActive(false);
                SetShopItem(shopLoader.packageShopList);
                break;
            case "Tap3":
                tapBtn1.spriteName = "UI_BTN_1";
                tapBtn2.spriteName = "UI_BTN_1";
                tapBtn3.spriteName = "UI_BTN_2";
                tapContents1.SetActive(false);
                tapContents2.SetActive(false);
                tapContents3.SetActive(true);
                SetShopItem(shopLoader.recipeShopList);
                break;

        }
        // Any tab switch clears the selection, including the switches made inside the package,
        // premium and today purchase paths.
        _selectedShopData = null;
        _selectedCnt = 1;
        _selectedPerPrice = 0;
        _selectedIsToday = false;
    }


    /// <summary>
    /// Returns the stored today product. When its refresh flag is set, it calls Init, picks a
    /// random name from the list below, and searches the dragon, package and recipe lists in that
    /// order. The first entry with that name goes to ShopData.Copy along with the stored object by
    /// reference, and Copy's return value is returned. If no list has the name, the stored object
    /// is returned after Init.
    /// </summary>
    private GMData.ShopData TodayDiscountProduct()
    {
        GMData.ShopData data = GMData.Player.shop.Today.shopData;

        if (GMData.Player.shop.Today.IsRefreshItem)
        {
            GMData.Player.shop.Today.Init();

            string[] itemNameArray =
			{

			"UI_SHOP_KEY1",      "UI_SHOP_KEY2",      "UI_SHOP_KEY3",
			"UI_SHOP_EXCHAGE1",  "UI_SHOP_EXCHAGE2",  "UI_SHOP_EXCHAGE3",
			"UI_SHOP_RECIPE1",   "UI_SHOP_RECIPE2",   "UI_SHOP_RECIPE3",
			"UI_SHOP_SKILL1",    "UI_SHOP_SKILL2",    "UI_SHOP_SKILL3",    "UI_SHOP_SKILL4",    "UI_SHOP_SKILL5",   "UI_SHOP_SKILL6",
            "UI_SHOP_MINE1",     "UI_SHOP_MINE2",     "UI_SHOP_MINE3",
            "UI_SHOP_JEWEL1",    "UI_SHOP_JEWEL2",    "UI_SHOP_JEWEL3"
			};

            // The int overload of Random.Range excludes its upper bound, so with 21 names the
            // index runs from 0 to 20.
            string randName = itemNameArray[(int)Random.Range(0, itemNameArray.Length)];

            // The search stops at the first match, so a name present in more than one list
            // resolves to the earliest list searched.
            for (int i = 0; i < shopLoader.dragonShopList.Count; ++i)
            {
                for (int j = 0; j < shopLoader.dragonShopList[i].shopList.Count; ++j)
                {
                    if (shopLoader.dragonShopList[i].shopList[j].Name == randName)
                    {
                        return GMData.ShopData.Copy(ref data, shopLoader.dragonShopList[i].shopList[j]);
                    }
                }
            }

            for (int i = 0; i < shopLoader.packageShopList.Count; ++i)
            {
                for (int j = 0; j < shopLoader.packageShopList[i].shopList.Count; ++j)
                {
                    if (shopLoader.packageShopList[i].shopList[j].Name == randName)
                    {
                        return GMData.ShopData.Copy(ref data, shopLoader.packageShopList[i].shopList[j]);
                    }
                }
            }

            for (int i = 0; i < shopLoader.recipeShopList.Count; ++i)
            {
                for (int j = 0; j < shopLoader.recipeShopList[i].shopList.Count; ++j)
                {
                    if (shopLoader.recipeShopList[i].shopList[j].Name == randName)
                    {
                        return GMData.ShopData.Copy(ref data, shopLoader.recipeShopList[i].shopList[j]);
                    }
                }
            }

        }
        return data;
    }

    /// <summary>
    /// Walks every division and every entry in it, passing the division's tag so each slot knows
    /// where its entry came from.
    /// </summary>
    void SetShopItem(List<ShopDivision> _dataList)
    {
        for (int i = 0; i < _dataList.Count; ++i)
        {
            for (int j = 0; j < _dataList[i].shopList.Count; ++j)
            {
                SetShopItemToSlot(_dataList[i].shopList[j], _dataList[i].division);
            }
        }
    }


    /// <summary>
    /// Routes one entry to its slot by shop type. Types not listed here are ignored.
    /// </summary>
    void SetShopItemToSlot(GMData.ShopData data, GMData.SHOP_DIVISION division)
    {

        switch (data.shopType)
        {
            case GMData.SHOP_TYPE.TODAY:
                // A TODAY entry's own data is replaced by the today product, which is shown in
                // saleSlots[0] with the extra true argument. Each call can reroll the product if
                // the refresh flag is set, and nothing is shown if the lookup returns null.
                data = TodayDiscountProduct();
                if (data != null)
                {
                    saleSlots[0].SetShopSlot(data, division, true);
                }
                break;
            case GMData.SHOP_TYPE.FREE_N_BOX:
                // The free entries are also stored so that Update keeps redrawing them.
                freeItem = data;
                freeItemDiv = division;
                saleSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.FREE_R_SKILL:
                freeCard = data;
                freeCardDiv = division;
                saleSlots[2].SetShopSlot(data, division);
                break;

            case GMData.SHOP_TYPE.DRAGON_1:
                dragonSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.DRAGON_2:
                dragonSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.DRAGON_3:
                dragonSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.DRAGON_4:
                dragonSlots[3].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.DRAGON_5:
                dragonSlots[4].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.DRAGON_6:
                dragonSlots[5].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.KEY:
                keySlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.KEY_GROUP:
                keySlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.KEY_BOX:
                keySlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.COIN_1:
                exchageSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.COIN_2:
                exchageSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.COIN_3:
                exchageSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PACKAGE_1:
                packageSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PACKAGE_2:
                packageSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PACKAGE_3:
                packageSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PREMIUM_1:
                packageSlots[3].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PREMIUM_2:
                packageSlots[4].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.PREMIUM_3:
                packageSlots[5].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.RECIPE_NORMAL:
                recipeSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.RECIPE_SPECIAL:
                recipeSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.RECIPE_LEGEND:
                recipeSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_NORMAL:
                skillSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_HIGH:
                skillSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_WORKER:
                skillSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_WARRIOR:
                skillSlots[3].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_CHEF:
                skillSlots[4].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.SKILL_BOOK_THIEF:
                skillSlots[5].SetShopSlot(data, division);
                break;

            case GMData.SHOP_TYPE.INGOT_BOX_NORMAL:
                materialSlots[0].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.INGOT_BOX_HIGH:
                materialSlots[1].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.INGOT_BOX_BEST:
                materialSlots[2].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.GEM_BOX_NORMAL:
                materialSlots[3].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.GEM_BOX_HIGH:
                materialSlots[4].SetShopSlot(data, division);
                break;
            case GMData.SHOP_TYPE.GEM_BOX_BEST:
                materialSlots[5].SetShopSlot(data, division);
                break;
        }
    }



    /// <summary>
    /// Returns false when the inventory lacks room for the selected product, and true for names not
    /// listed here. The switch reads _selectedShopData.Name and does not consult shopName. For
    /// example, a package needs at least 4 empty item slots and 4 empty material slots.
    /// </summary>
    bool isInventoryChecked(string shopName, int cardCnt)
    {
        switch (_selectedShopData.Name)
        {
            case "UI_SHOP_FREE1":
            case "UI_SHOP_FREE2":
                if (GMData.Player.Inven.ItemEmptySlotCount < 1)
                {
                    return false;
                }
                break;
            case "UI_SHOP_PACKAGE1":
            case "UI_SHOP_PACKAGE2":
            case "UI_SHOP_PACKAGE3":
                if (GMData.Player.Inven.ItemEmptySlotCount < 4)
                {
                    return false;
                }
                if (GMData.Player.Inven.MaterialEmptySlotCount < 4)
                {
                    return false;
                }
                break;
            case "UI_SHOP_PREMIUM1":
            case "UI_SHOP_PREMIUM2":
            case "UI_SHOP_PREMIUM3":
                if (GMData.Player.Inven.ItemEmptySlotCount < 10)
                {
                    return false;
                }
                if (GMData.Player.Inven.MaterialEmptySlotCount < 10)
                {
                    return false;
                }
                break;

            // Skill packs need one empty item slot per card drawn. With cardCnt 3 and only 2 empty
            // slots, the check returns false.
            case "UI_SHOP_SKILL1":
            case "UI_SHOP_SKILL2":
            case "UI_SHOP_SKILL3":
            case "UI_SHOP_SKILL4":
            case "UI_SHOP_SKILL5":
            case "UI_SHOP_SKILL6":
                if (GMData.Player.Inven.ItemEmptySlotCount < cardCnt)
                {
                    return false;
                }
                break;
            case "UI_SHOP_MINE1":
                if (GMData.Player.Inven.MaterialEmptySlotCount < 2)
                {
                    return false;
                }
                break;
            case "UI_SHOP_MINE2":
                if (GMData.Player.Inven.MaterialEmptySlotCount < 2)
                {
                    return false;
                }
                break;
            case "UI_SHOP_MINE3":
                if (GMData.Player.Inven.MaterialEmptySlotCount < 1)
                {
                    return false;
                }
                break;

            case "UI_SHOP_JEWEL1":
            case "UI_SHOP_JEWEL2":
            case "UI_SHOP_JEWEL3":
                if (GMData.Player.Inven.MaterialEmptySlotCount < 4)
                {
                    return false;
                }
                break;


        }
        return true;
    }

    //결제시작
    public void PurchaseStart()
    {
        // Steps run in a fixed order. A null selection fails silently. A recipe grade the player
        // already fully owns stops the purchase with a message. Then come the inventory check and
        // the currency check, which deducts. After that, matching shop types go to the store and
        // matching names are granted directly. Every early exit happens before the currency
        // deduction.
        isPurchaseFreeCard = false;

        if (_selectedShopData == null)
        {
            PurchaseFail(2);
            return;
        }

        // Only the three listed names set a grade. Any other name containing RECIPE is treated as
        // NORMAL.
        if (_selectedShopData.Name.Contains("RECIPE"))
        {
            GMData.GRADE grade = GMData.GRADE.NORMAL;
            switch (_selectedShopData.Name)
            {
                case "UI_SHOP_RECIPE1":
                    grade = GMData.GRADE.NORMAL;
                    break;
                case "UI_SHOP_RECIPE2":
                    grade = GMData.GRADE.SPECIAL;
                    break;
                case "UI_SHOP_RECIPE3":
                    grade = GMData.GRADE.LEGEND;
                    break;
            }

            bool isAllHave = false;

            switch (grade)
            {
                case GMData.GRADE.NORMAL:
                    isAllHave = isAllHaveRecipe(ref GMDBData.instance._recipeLoader.RecipeDataList_normal);
                    break;
                case GMData.GRADE.SPECIAL:
                    isAllHave = isAllHaveRecipe(ref GMDBData.instance._recipeLoader.RecipeDataList_special);
                    break;
                case GMData.GRADE.LEGEND:
                    isAllHave = isAllHaveRecipe(ref GMDBData.instance._recipeLoader.RecipeDataList_legend);
                    break;
            }

            // Owning every recipe of that grade ends the purchase here, so no currency is spent.
            if (isAllHave)
            {
                Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_SHOP_RECIPE_RESULT_F"));
                return;
            }
        }

        if (!isInventoryChecked(_selectedShopData.Name, _selectedCnt))
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_NOMORE_INVENTORY"));
            return;
        }

        // CheckDragonMoney deducts the price itself when it succeeds. On failure it has already
        // shown its message and cleared the selection.
        if (CheckDragonMoney() == false)
        {
            return;
        }


        // These shop types are handed to the store plugin by product ID and are not granted in
        // this method. Purchase_Dragon_Process, Purchase_Package_Process and
        // Purchase_Premium_Process take a product string for that kind of grant.
        switch (_selectedShopData.shopType)
        {
            case GMData.SHOP_TYPE.DRAGON_1:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin1");
                break;
            case GMData.SHOP_TYPE.DRAGON_2:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin2");
                break;
            case GMData.SHOP_TYPE.DRAGON_3:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin3");
                break;
            case GMData.SHOP_TYPE.DRAGON_4:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin4");
                break;
            case GMData.SHOP_TYPE.DRAGON_5:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin5");
                break;
            case GMData.SHOP_TYPE.DRAGON_6:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.coin6");
                break;
            case GMData.SHOP_TYPE.PACKAGE_1:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.package_1");
                break;
            case GMData.SHOP_TYPE.PACKAGE_2:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.package_2");
                break;
            case GMData.SHOP_TYPE.PACKAGE_3:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.package_3");
                break;
            case GMData.SHOP_TYPE.PREMIUM_1:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.pre_package_1");
                break;
            case GMData.SHOP_TYPE.PREMIUM_2:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.pre_package_2");
                break;
            case GMData.SHOP_TYPE.PREMIUM_3:
                HRUnityIAP.OnBuyProductID("com.meldeto.dwarflikegold.pre_package_3");
                break;

        }
        //FreePurchase
       
        switch (_selectedShopData.Name)
        {
            case "UI_SHOP_FREE1":
                Take_Free_Item();
                break;
            case "UI_SHOP_FREE2":
                // The free card uses the same draw settings as UI_SHOP_SKILL1, any job with levels
                // 1 to 2. It also raises isPurchaseFreeCard so that PurchaseSuccess records the
                // free card as used.
                cardPacJob = GMData.JOB.ALL;
                cardPacMin = 1;
                cardPacMax = 2;
                isPurchaseFreeCard = true;
                Purchase_CardPac_Process1();
                break;


            case "UI_SHOP_KEY1":
            case "UI_SHOP_KEY2":
            case "UI_SHOP_KEY3":
                Purchase_Key_Process();
                break;
            case "UI_SHOP_EXCHAGE1":
            case "UI_SHOP_EXCHAGE2":
            case "UI_SHOP_EXCHAGE3":
                Purchase_Coin_Process();
                break;

            case "UI_SHOP_RECIPE1":
                Purchase_Recipe_Process1(GMData.GRADE.NORMAL);
                break;
            case "UI_SHOP_RECIPE2":
                Purchase_Recipe_Process1(GMData.GRADE.SPECIAL);
                break;
            case "UI_SHOP_RECIPE3":
                Purchase_Recipe_Process1(GMData.GRADE.LEGEND);
                break;
            case "UI_SHOP_SKILL1":
                // cardPacJob, cardPacMin and cardPacMax must be set before
                // Purchase_CardPac_Process1, which copies them into each draw request.
                cardPacJob = GMData.JOB.ALL;
                cardPacMin = 1;
                cardPacMax = 2;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_SKILL2":
                cardPacJob = GMData.JOB.ALL;
                cardPacMin = 3;
                cardPacMax = 4;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_SKILL3":
                cardPacJob = GMData.JOB.WORKER;
                cardPacMin = 2;
                cardPacMax = 4;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_SKILL4":
                cardPacJob = GMData.JOB.WARRIOR;
                cardPacMin = 2;
                cardPacMax = 4;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_SKILL5":
                cardPacJob = GMData.JOB.CHEF;
                cardPacMin = 2;
                cardPacMax = 4;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_SKILL6":
                cardPacJob = GMData.JOB.THIEF;
                cardPacMin = 2;
                cardPacMax = 4;
                Purchase_CardPac_Process1();
                break;
            case "UI_SHOP_MINE1":
            case "UI_SHOP_MINE2":
            case "UI_SHOP_MINE3":
            case "UI_SHOP_JEWEL1":
            case "UI_SHOP_JEWEL2":
            case "UI_SHOP_JEWEL3":
                Purchase_Material_Process();
                break;


        }

    }
    /// <summary>
    /// The price is DRAGON times _selectedCnt, halved with integer division for the today offer.
    /// Example: 15 × 1 = 15, which becomes 7. When the balance covers it, the amount is deducted
    /// and the method returns true; otherwise PurchaseFail(1) runs.
    /// </summary>
    bool CheckDragonMoney()
    {
        int selectedMoney = _selectedShopData.DRAGON * _selectedCnt;
        if (_selectedIsToday)
        {
            selectedMoney = selectedMoney / 2;
        }

        if (GMData.Player.DRAGON.Count >= selectedMoney)
        {
            GMData.Player.DRAGON.Use(selectedMoney);
            return true;
        }
        PurchaseFail(1);
        return false;
    }

    /// <summary>
    /// Grants one random item whose type and grade are 0 and whose Tier is at most the rolled tier.
    /// It marks the free item bought through shop.Item.BuyComplete and saves play data and
    /// inventory itself, without PurchaseSuccess, so the selection fields keep their values.
    /// </summary>
    void Take_Free_Item()
    {
        List<int> itemList = new List<int>();
        itemList.Clear();
        // Random.Range(0, 100) yields 0 to 99, and 69 of those values are above 30. So tier 1 has
        // a 69% chance and tier 2, which also allows tier 1 items, has 31%.
        int tier = UnityEngine.Random.Range(0, 100) > 30 ? 1 : 2;
        for (int i = 0; i < itemLoader.itemList.Count; ++i)
        {
            if ((int)itemLoader.itemList[i].type == 0 && (int)itemLoader.itemList[i].grade == 0 && itemLoader.itemList[i].Tier <= tier)
            {
                itemList.Add(itemLoader.itemList[i].itemID);
            }
        }

        // If no item qualifies, Random.Range(0, 0) returns 0 and itemList[0] throws
        // ArgumentOutOfRangeException.
        int randIndex = Random.Range(0, itemList.Count);
        GMData.Player.Inven.AddItem(itemList[randIndex]);


        // The take popup reads the static takeItemArray, so the array must be set before the popup
        // opens.
        Popup.TakeItemData[] takeArray = new Popup.TakeItemData[1];
        takeArray[0] = new Popup.TakeItemData();
        takeArray[0].ID = itemList[randIndex];
        takeArray[0].Cnt = 1;

        GMTakeItemPopup.takeItemArray = takeArray;
        Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);

        GMData.Player.shop.Item.BuyComplete();

        GMSvData.UserSaveData.playData.Save();
        GMSvData.UserSaveData.Inventory.Save();
    }

    /// <summary>
    /// Grants result[0].amount keys once, then runs the common success cleanup.
    /// </summary>
    void Purchase_Key_Process()
    {
        GMData.Player.KEY.Take(_selectedShopData.result[0].amount);
        PurchaseSuccess();
    }

    void Purchase_Coin_Process()
    {
        GMData.Player.COIN.Take(_selectedShopData.result[0].amount);
        PurchaseSuccess();
    }

    /// <summary>
    /// The product argument is not read. The grant is the first result entry's amount in premium
    /// currency.
    /// </summary>
    public void Purchase_Dragon_Process(string product)
    {
        GMData.Player.DRAGON.Take(_selectedShopData.result[0].amount);
        PurchaseSuccess();
    }

    /// <summary>
    /// Adds each result entry's material with its amount. Entries whose ID is negative are skipped.
    /// </summary>
    void Purchase_Material_Process()
    {
        for (int i = 0; i < _selectedShopData.result.Count; ++i)
        {
            if (_selectedShopData.result[i].result >= 0)
            {
                GMData.Player.Inven.AddMaterial(_selectedShopData.result[i].result, _selectedShopData.result[i].amount);
            }
        }
        PurchaseSuccess();
    }

    /// <summary>
    /// Grants result[0].amount in premium currency, then passes each later entry with a
    /// non-negative ID to Player.TakeItem with a count from the table below. After that it records
    /// the package as bought and redraws tab 2. Clk_Tap has already cleared the selection at that
    /// point, so PurchaseSuccess finds _selectedIsToday and the other fields reset.
    /// </summary>
    public void Purchase_Package_Process(string product)
    {
        GMData.Player.DRAGON.Take(_selectedShopData.result[0].amount);
        for (int i = 1; i < _selectedShopData.result.Count; ++i)
        {
            if (_selectedShopData.result[i].result >= 0)
            {
                int addValue = 0;
                // IDs ending in 1, 2 and 3 in the listed groups get 30, 20 and 10. For example,
                // 22301 gives 30, 22402 gives 20 and 22503 gives 10. An unlisted ID is passed with
                // 0.
                switch(_selectedShopData.result[i].result)
                {
                    case 22201:
                        addValue = 30;
                        break;
                    case 22301:
                        addValue = 30;
                        break;
                    case 22401:
                        addValue = 30;
                        break;
                    case 22501:
                        addValue = 30;
                        break;
                    case 22202:
                        addValue = 20;
                        break;
                    case 22302:
                        addValue = 20;
                        break;
                    case 22402:
                        addValue = 20;
                        break;
                    case 22502:
                        addValue = 20;
                        break;
                    case 22203:
                        addValue = 10;
                        break;
                    case 22303:
                        addValue = 10;
                        break;
                    case 22403:
                        addValue = 10;
                        break;
                    case 22503:
                        addValue = 10;
                        break;
                }
                Player.TakeItem(_selectedShopData.result[i].result, addValue);
            }
        }

        if (_selectedShopData.shopType == SHOP_TYPE.PACKAGE_1)
        {
            GMData.Player.shop.Package1.BuyCount = 1;
        }
        else if (_selectedShopData.shopType == SHOP_TYPE.PACKAGE_2)
        {
            GMData.Player.shop.Package2.BuyCount = 1;
        }
        else if (_selectedShopData.shopType == SHOP_TYPE.PACKAGE_3)
        {
            GMData.Player.shop.Package3.BuyCount = 1;
        }

        Clk_Tap("Tap2");
        PurchaseSuccess();
    }

    /// <summary>
    /// Same flow as the package grant, except that each later result entry is added as one item
    /// through Inven.AddItem.
    /// </summary>
    public void Purchase_Premium_Process(string product)
    {
        GMData.Player.DRAGON.Take(_selectedShopData.result[0].amount);
        for (int i = 1; i < _selectedShopData.result.Count; ++i)
        {
            if (_selectedShopData.result[i].result >= 0)
            {
                GMData.Player.Inven.AddItem(_selectedShopData.result[i].result);
            }
        }

        if (_selectedShopData.shopType == SHOP_TYPE.PREMIUM_1)
        {
            GMData.Player.shop.Premium1.BuyCount = 1;
        }
        else if (_selectedShopData.shopType == SHOP_TYPE.PREMIUM_2)
        {
            GMData.Player.shop.Premium2.BuyCount = 1;
        }
        else if (_selectedShopData.shopType == SHOP_TYPE.PREMIUM_3)
        {
            GMData.Player.shop.Premium3.BuyCount = 1;
        }

        Clk_Tap("Tap2");
        PurchaseSuccess();

    }

    /// <summary>
    /// Holds the drawn card IDs for a pack. It is filled from the last index toward the first as
    /// the draw callbacks arrive.
    /// </summary>
    [System.NonSerialized]
    public int[] skCardArray;
    int cardPacMin;
    int cardPacMax;
    int loadingCnt;
    GMData.JOB cardPacJob = GMData.JOB.ALL;

    /// <summary>
    /// Checks for room again, shows the loading popup and sizes the result array. It then starts
    /// _selectedCnt independent draws that share the same level range and job, each reporting to
    /// Purchase_CardPac_Process2.
    /// </summary>
    void Purchase_CardPac_Process1()
    {
        if (GMData.Player.Inven.ItemEmptySlotCount < _selectedCnt)
        {
            Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_NOMORE_INVENTORY"));
            return;
        }

        Popup.Manager.Open(Popup.POPUP_TYPE.CARD_LOADING);


        skCardArray = new int[_selectedCnt];
        loadingCnt = _selectedCnt;
        for (int i = 0; i < _selectedCnt; ++i)
        {
            GMShopLoader.SKILL_BOOK_INFO t_data;
            t_data = new GMShopLoader.SKILL_BOOK_INFO();
            t_data.min_lv = cardPacMin;
            t_data.max_lv = cardPacMax;
            t_data.job = cardPacJob;
            t_data.Complete = Purchase_CardPac_Process2;

            shopLoader.GetSkillBook(GMDBData.instance._itemLoader, GMDBData.instance._skillCardLoader, this, t_data);
        }
    }

    /// <summary>
    /// Runs once per finished draw. An ID of 0 or less is ignored without counting down, so the
    /// loading popup stays open until enough positive IDs arrive. With _selectedCnt 3, the IDs land
    /// at indexes 2, 1 and 0. At 0 the loading popup closes and the result popup opens.
    /// </summary>
    private void Purchase_CardPac_Process2(int id)
    {
        if (id <= 0)
        {
            return;
        }

        loadingCnt--;
        skCardArray[loadingCnt] = id;
        GMData.Player.Inven.AddItem(id);

        if (loadingCnt <= 0)
        {
            Popup.Manager.Close();

            if (_selectedCnt > 1)
            {
                CardPacOpenData t_p = new CardPacOpenData();
                t_p.shopData = _selectedShopData;
                t_p.skCardList = new int[skCardArray.Length];
                t_p.skCardList = skCardArray;
                t_p.perPrice = _selectedPerPrice;

                // An object tagged PopupList must exist in the scene. Otherwise FindWithTag
                // returns null and reading .transform throws.
                Transform parent = GameObject.FindWithTag("PopupList").transform;
                Transform popup = MyUtil.UnityResources.Instantiate<Transform>(cardPacOpenPopup, parent);
                popup.GetComponent<GMCardPacOpenPopup>().SetData<CardPacOpenData>(t_p);
            }
            else
            {
                CardOpenData t_p = new CardOpenData();
                t_p.shopData = _selectedShopData;
                t_p.skCard = id;
                t_p.perPrice = _selectedPerPrice;

                Transform parent = GameObject.FindWithTag("PopupList").transform;
                Transform popup = MyUtil.UnityResources.Instantiate<Transform>(cardOpenPopup, parent);
                popup.GetComponent<GMCardOpenPopup>().SetData<CardOpenData>(t_p);

            }

        }
    }

    /// <summary>
    /// Shows the loading popup and asks the loader for one recipe of the grade. The result arrives
    /// in Purchase_Recipe_Process2.
    /// </summary>
    void Purchase_Recipe_Process1(GMData.GRADE grade)
    {
        Popup.Manager.Open(Popup.POPUP_TYPE.CARD_LOADING);

        shopLoader.GetRecipe(GMDBData.instance._recipeLoader, this, grade, Purchase_Recipe_Process2);
    }

    /// <summary>
    /// Index i walks up from the first entry and j walks down from the last until i passes the end,
    /// so every entry is tested. It returns false at the first recipe ID the player lacks, and true
    /// for an empty list.
    /// </summary>
    bool isAllHaveRecipe(ref List<GMData.GMRecipeData> recipeListDB)
    {
        for(int i=0,j= recipeListDB.Count-1;i<j || j>0 || i<recipeListDB.Count;i++,j--)
        {
            if (!GMData.Player.recipe.Contains(recipeListDB[i].ID)|| !GMData.Player.recipe.Contains(recipeListDB[j].ID))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Closes the loading popup and clears the reused list. An ID of 0 or less, or an ID with no
    /// recipe data, ends the call without a grant, and in that case PurchaseSuccess does not run.
    /// </summary>
    private void Purchase_Recipe_Process2(int id)
    {
        Popup.Manager.Close();
        takeRecipeList.Clear();
        if (id <= 0)
        {
            return;
        }


        GMData.GMRecipeData GMrecipe = GMDBData.instance._recipeLoader.FindRecipeData(id);
        if (GMrecipe != null)
        {
            TakeItemData t_Recipe = new TakeItemData();
            t_Recipe.Cnt = 1;
            t_Recipe.ID = GMrecipe.ID;

            takeRecipeList.Add(t_Recipe);
            // ToArray hands the popup its own array, so clearing takeRecipeList on the next draw
            // leaves the shown popup unchanged.
            GMTakeItemPopup.takeItemArray = takeRecipeList.ToArray();
            Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
            GMData.Player.recipe.AddItem(id);
            PurchaseSuccess();

        }

    }

    /// <summary>
    /// Completes the today offer and redraws tab 1 when that offer was bought. It marks the free
    /// card used when that path ran, then clears the selection.
    /// </summary>
    public void PurchaseSuccess()
    {
        if (_selectedIsToday)
        {
            GMData.Player.shop.Today.BuyComplete();
            Clk_Tap("Tap1");
        }
        if (isPurchaseFreeCard)
        {
            GMData.Player.shop.Card.BuyComplete();
        }

        _selectedShopData = null;
        _selectedCnt = 1;
        _selectedPerPrice = 0;
        _selectedIsToday = false;
    }

    /// <summary>
    /// Code 1 shows the not-enough-currency message. Code 2 and any other code fail silently. Every
    /// code clears the selection.
    /// </summary>
    void PurchaseFail(int code)
    {
        switch (code)
        {
            case 1:
                Popup.Manager.Open<string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_MONEY_NOT_ENOUGH_GEM"));
                break;
            case 2:
                break;

        }

        _selectedShopData = null;
        _selectedCnt = 1;
        _selectedPerPrice = 0;
        _selectedIsToday = false;
    }

    /// <summary>
    /// Opens a notice popup showing the UI_SHOP_PURCHASED2 text key.
    /// </summary>
    void NoticePopUp()
    {
        Popup.NoticeData t_p = new Popup.NoticeData();
        t_p.textData = "UI_SHOP_PURCHASED2";
        Popup.Manager.Open<Popup.NoticeData>(Popup.POPUP_TYPE.Notice, t_p);
    }


    /// <summary>
    /// Reused across recipe draws and cleared at the start of each recipe callback.
    /// </summary>
    List<TakeItemData> takeRecipeList = new List<TakeItemData>();

}
